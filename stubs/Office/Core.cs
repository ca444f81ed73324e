// Stand-in for Office's shared types (Microsoft.Office.Core): the enum values and the ribbon UI that DorveRo uses.
namespace Microsoft.Office.Core {
    public enum MsoDocProperties { msoPropertyTypeNumber = 1, msoPropertyTypeBoolean = 2, msoPropertyTypeDate = 3, msoPropertyTypeString = 4, msoPropertyTypeFloat = 5 }
    public enum MsoLanguageID { msoLanguageIDEnglishUS = 1033, msoLanguageIDGerman = 1031 }
    public enum MsoCTPDockPosition { msoCTPDockPositionLeft = 0, msoCTPDockPositionTop = 1, msoCTPDockPositionRight = 2, msoCTPDockPositionBottom = 3, msoCTPDockPositionFloating = 4 }
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }

    public interface IRibbonUI {
        void ActivateTab(string ControlID);
    }
}

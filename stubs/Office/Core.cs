// Stand-in for Office's shared types (Microsoft.Office.Core): the enum values and the ribbon UI that DorveRo uses.
namespace Microsoft.Office.Core {
    public enum MsoDocProperties { msoPropertyTypeString = 4 }
    public enum MsoLanguageID { msoLanguageIDEnglishUS = 1033 }
    public enum MsoCTPDockPosition { msoCTPDockPositionLeft = 0, msoCTPDockPositionRight = 2 }
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }

    public interface IRibbonUI {
        void ActivateTab(string ControlID);
    }
}

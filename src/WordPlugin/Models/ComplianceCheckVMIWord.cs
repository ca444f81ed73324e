/*
 * Handles a QA error's fix action in Word by jumping to the field the error refers to. FixIt finds
 * the job's field whose FieldId matches the error. It selects that field's first control in
 * document order through a new tree panel model, or publishes EmptyFieldSelectedMessage when there
 * is none, and then sets CloseTrigger.
 */
using System.Linq;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.UI;
using ElbeZo_Office_Plugin_Library.UI.QAWindow.View.Categories;
using ElbeZo_Office_Plugin_Library.UI.ViewModel;

namespace DorveRo.Models {
    public class ComplianceCheckVMIWord : ComplianceCheckVM {
        public ComplianceCheckVMIWord(int jobId, bool load, TreePanelViewModel treePanel) : base(jobId, load) {
            TreePanel = treePanel;
        }

        public override void FixIt(object sender) {
            string fieldID = ((Category.Error)sender).field_id;
            FieldBase fieldBase = null;
            var fields = FieldFactory.GetFields(JobID.ToString());

            if (fieldID != null) {
                // With no match, the default entry's Value is null, so fieldBase stays null and
                // nothing happens.
                fieldBase = fields.Where(x => x.Value.FieldId == fieldID).FirstOrDefault().Value;
            }

            if (fieldBase != null) {
                TreePanelModelWord model = new TreePanelModelWord(JobID.ToString());
                var controlList = model.GetSortedControls(fieldBase);
                // controlList is not null here because fieldBase is non-null. Index 0 is the
                // control that starts earliest in the document.
                if (controlList.Count > 0) {
                    model.SelectControl(controlList[0]);
                }
                else {
                    EventAggregator.ev.GetEvent<EmptyFieldSelectedMessage>().Publish(fieldBase);
                }

                CloseTrigger = true;
            }
        }

        public override void SwitchToLegacyQA() {
            Globals.ThisAddIn.SwitchToLegacyQA();
        }
    }
}

/*
 * Adapts the shared tree panel model to Word by passing each tree action to the add-in's global
 * instance. CurControlId holds the tree's current content control. Selecting a control, dropping a
 * field or clicking an empty node sets it, and RemoveContentControl deletes the document control
 * with that ID. Field controls are resolved through the add-in and ordered by their start position
 * in the document. That order gives both the sorted ID list and the display rows with page
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.DTO;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.UI;
using ElbeZo_Office_Plugin_Library.UI.EditPanel.ViewModel;
using ElbeZo_Office_Plugin_Library.UI.Model;
using ElbeZo_Office_Plugin_Library.UI.TreePanel.Model;
using ElbeZo_Office_Plugin_Library.UI.ViewModel;

namespace DorveRo.Models {
    public class TreePanelModelWord : TreePanelModel {
        public TreePanelModelWord(string jobId) : base(jobId) { }

        /// <summary>
        /// Moves the Word selection first, then records the ID, so a later removal acts on the
        /// selected control.
        /// </summary>
        public override void SelectControl(string id) {
            Globals.ThisAddIn.SelectControlWithID(id);
            CurControlId = id;
        }

        public override void ClearEditPanel() {
            Globals.ThisAddIn.ClearEditPanel();
        }

        public override List<string> GetSortedControls(FieldBase field) {
            if (field != null) {
                // Resolved controls are sorted by Range.Start, so the list follows document order.
                // For example, controls starting at 120 and 40 come out with the one at 40 first.
                // A null field gives null, not an empty list.
                return (from o in Globals.ThisAddIn.GetAllControlsByID(field.Controls.ToList()).OrderBy(o => o.Range.Start) select o.ID).ToList();
            }

            return null;
        }

        public override int GetTotalControls(FieldBase field) {
            var count = 0;

            if (field != null) {
                // Counts only the controls the add-in can resolve, so the result can be lower than
                // field.Controls.Count. A null field gives zero.
                count = Globals.ThisAddIn.GetAllControlsByID(field.Controls.ToList()).Count;
            }

            return count;
        }

        public override void PlaceDragged(VPObject obj) {
            /* 
             * We can only drop fields in the treepanel so that's all this should care about
             * */

            if (obj is FieldBase field) {
                // The add-in returns the new control's ID, which becomes the current control.
                // Other object types leave CurControlId unchanged.
                CurControlId = Globals.ThisAddIn.AddField(field);
            }
        }

        public override List<ControlDisplayData> GetControlsDisplayData(TreeNode<VPObject> treeNode) {
            List<ControlDisplayData> data = new List<ControlDisplayData>();
            // Looks up the node's field by ID within this job. A node without a matching field
            // yields an empty list.
            FieldBase fieldBase = FieldFactory.GetField(treeNode.Value.ID, JobId);

            if (fieldBase != null) {
                List<string> controlList = GetSortedControls(fieldBase);

                for (int j = 0; j < controlList.Count; j++) {
                    var controlId = controlList[j];
                    var contentControl = Globals.ThisAddIn.GetContentControlByID(controlId);

                    // Stops at the first ID that no longer resolves to a document control, so the
                    // rows after it are left out.
                    if (contentControl == null) {
                        break;
                    }

                    // Control events are suppressed only around the page lookup. The j passed to
                    // the row is the control's position in document order.
                    Globals.ThisAddIn.SkipControlEvents = true;
                    ControlDisplayData controlDisplay = new ControlDisplayData(contentControl.Title, j, (int)contentControl.Range.get_Information(WdInformation.wdActiveEndPageNumber));
                    Globals.ThisAddIn.SkipControlEvents = false;
                    data.Add(controlDisplay);
                }
            }

            return data;
        }

        public override void RemoveContentControl(VPObject obj) {
            FieldBase fieldBase = FieldFactory.GetField(((FieldBase)obj).ID, JobId);
            if (fieldBase != null) {
                // Scans the active document's controls for the one whose ID equals CurControlId;
                // obj only selects the field. Nothing is deleted when the field is unknown or no
                // control matches.
                foreach (ContentControl contentControl in Globals.ThisAddIn.Application.ActiveDocument.ContentControls) {
                    if (contentControl != null && !string.IsNullOrEmpty(contentControl.ID) &&
                        contentControl.ID == CurControlId) {
                        //Sometimes the control gets deleted by accident and that causes a crash so this little trick prevents that.
                        contentControl.LockContentControl = false;
                        contentControl.LockContents = false;
                        contentControl.Delete();
                        // After the delete, the ID is dropped from the field and the tree is reset
                        // with the field's remaining control count. The scan ends at the first
                        // match.
                        fieldBase.RemoveControl(CurControlId);
                        Globals.ThisAddIn.ResetTree(JobId, fieldBase.Controls.Count);
                        break;
                    }
                }
            }
        }

        public override void ClearTreeSelection(string jobId) {
            // Uses this model's JobId, not the jobId argument.
            Globals.ThisAddIn.ClearTreeSelection(JobId);
        }

        public override void SelectedEmptyNode(TreeNodeViewModel node) {
            // An empty node has no control. With the ID cleared, a later RemoveContentControl
            // matches nothing, because controls with empty IDs are skipped.
            CurControlId = "";
        }

        public override EditPanelVM GetEditPanelVM() {
            return Globals.ThisAddIn.GetActualDocumentDataEditPanelVM();
        }

        public override TreePanelViewModel GetTreePanelVM() {
            return Globals.ThisAddIn.GetActualDocumentDataTreePanelViewModel();
        }

        public override void UpdateFieldValue(string jobId) {
            // A null or empty job ID skips the update entirely.
            if (!string.IsNullOrEmpty(jobId)) {
                Globals.ThisAddIn.UpdateFieldValue(false, jobId);
            }
        }

        public override void UpdateFieldInstantly(FieldBase currField) {
            Globals.ThisAddIn.DoUpdateField(currField);
        }

        public override void ReloadQA() {
            Globals.ThisAddIn.CheckQA(true);
        }

        public override void PerformQAOnline() {
            Globals.ThisAddIn.SwitchToLegacyQA();
        }

        public override void EnableQAMode(bool enable) {
            // Only the ribbon's QA toggle state changes here.
            Globals.Ribbons.MainRibbon.btnQA.Checked = enable;
        }
    }
}

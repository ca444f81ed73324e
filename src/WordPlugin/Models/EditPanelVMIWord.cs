/*
 * Connects the shared edit panel to Word. QA sync, connectivity and loading status go to the
 * add-in and its ribbon. Text operations work on the content control whose ID the editor's current
 * field holds. ApplyStyleToSelection either replaces the control's text or inserts after the
 * selection with control events suppressed; the readers return the control's range text.
 */
using System;
using System.Linq;
using System.Windows;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.UI.EditPanel.ViewModel;

namespace DorveRo.Models {
    public class EditPanelVMIWord : EditPanelVM {


        public EditPanelVMIWord(string jobId) : base(jobId) {
  
        }

        public override void SyncQA() {
            Globals.ThisAddIn.CheckQA(true);
        }

        public override bool CheckConnectivity() {
            return Globals.Ribbons.MainRibbon.shared.Online;
        }

        public override void UpdateLoadingStatus(bool update, double secs) {
            Globals.Ribbons.MainRibbon.shared.UpdateLoadingStatus(update, secs);
            
        }

        public override bool ApplyStyleToSelection(string text, bool replace, string delimiter) {
            // Resolves the control from the editor's current field. If there is no such control,
            // nothing is written and false is returned.
            Microsoft.Office.Interop.Word.ContentControl controlObj = Globals.ThisAddIn.GetContentControlByID(EditorVM.EditorModel.CurField.CurrentContentControlId);

            if (controlObj == null) {
                return false;
            }

            try {
                if (replace) {
                    // Replace mode overwrites the whole control range without suppressing control
                    // events.
                    controlObj.Range.Text = text;
                }
                else {
                    Globals.ThisAddIn.SkipControlEvents = true;
                    try {
                        // No delimiter is added while the control is empty, so the first insertion
                        // has no leading separator.
                        delimiter = string.IsNullOrEmpty(controlObj.Range.Text) ? "" : delimiter;
                        controlObj.Application.Selection.Range.InsertAfter(delimiter + text);
                        // Moves the caret past the insertion. For a selection starting at 50,
                        // delimiter ", " and text "abc", it ends at 50 + 3 + 2 = 55.
                        var pos = controlObj.Application.Selection.Range.Start;
                        pos += (text.Length + delimiter.Length);
                        controlObj.Application.Selection.SetRange(pos, pos);
                    }
                    catch {
                        // A failed insert is retried with a single space only when the delimiter
                        // contains a line break; otherwise the failure is swallowed.
                        if (delimiter.Contains("\n")) {
                            delimiter = " ";
                            delimiter = string.IsNullOrEmpty(controlObj.Range.Text) ? "" : delimiter;
                            controlObj.Application.Selection.Range.InsertAfter(delimiter + text);
                            var pos = controlObj.Application.Selection.Range.Start;
                            pos += (text.Length + delimiter.Length);
                            controlObj.Application.Selection.SetRange(pos, pos);
                        }
                    }
                    // Control events are re-enabled here, or in the outer handler if the retry
                    // itself throws.
                    Globals.ThisAddIn.SkipControlEvents = false;
                }
            }
            catch (Exception e) {
                VPLogger.Error(e);
                Globals.ThisAddIn.SkipControlEvents = false;
            }
            
            // Proofing is switched on for the control's range when the field requests spell
            // checking. This also runs after a logged failure, and true is returned.
            if (EditorVM.EditorModel.CurField.SpellCheck) {
                controlObj.Range.NoProofing = 0;
            }

            return true;
        }

        public override void CopyCurrentRangeToClipboard() {
            // Null-conditional access leaves the clipboard untouched when the control or its range
            // is missing.
            var text = Globals.ThisAddIn.GetContentControlByID(EditorVM.EditorModel.CurField.CurrentContentControlId)?.Range?.Text;
            if (text != null) {
                Clipboard.SetText(text, TextDataFormat.Text);
            }

        }

        public override string GetCurrentContentText(string id) {
            try {
                // An empty ID falls back to the tree panel's current control. An unresolved
                // control or a logged exception gives an empty string.
                if (string.IsNullOrEmpty(id)) {
                    id = Globals.ThisAddIn.GetActualDocumentDataTreePanelViewModel().TreePanelModel.CurControlId;
                }

                var control = Globals.ThisAddIn.GetContentControlByID(id);

                if (control != null) {
                    return control.Range?.Text;
                }
            }
            catch (Exception e) {
                VPLogger.Error(e);
            }

            return "";

        }
    }
}

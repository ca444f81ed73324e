/*
 * A Word add-in that keeps one record per document it manages, each holding the document's job and
 * template IDs and its tree panel, edit panel and QA view model, plus a list of field wrappers
 * shared across all those documents that ties each field to its content controls. Startup makes a
 * handle-backed control for cross-thread calls, hooks Word's before-save event and registers a bus
 * client. A rendered report arrives as bytes and is written to disk before loading. SetupPanels
 * builds a document's panes and wires its content-control events, which copy control text into
 * fields. SkipControlEvents suppresses those handlers while the add-in writes control text itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.Synchronization;
using ElbeZo_Office_Plugin_Library.UI;
using ElbeZo_Office_Plugin_Library.UI.EditPanel.ViewModel;
using ElbeZo_Office_Plugin_Library.UI.Ribbon;
using ElbeZo_Office_Plugin_Library.UI.ViewModel;
using DorveRo.Common;
using DorveRo.Models;

namespace DorveRo
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Filled by SetupPanels. Every lookup uses LastOrDefault, so when a document or job has
        /// several records, the most recently added one wins.
        /// </summary>
        private readonly List<DocumentData> documents = new List<DocumentData>();
        /// <summary>
        /// Shared by all documents and jobs. GetWordField keeps at most one wrapper per pair of job
        /// ID and field ID.
        /// </summary>
        private readonly List<Field> wordFields = new List<Field>();

        /// <summary>Runs an action on the thread that started the add-in.</summary>
        public Control Dispatcher { get; private set; }

        /// <summary>True while the add-in saves a copy of a document itself.</summary>
        public bool SilentSave { get; set; }

        /// <summary>While true, content-control events are ignored.</summary>
        public bool SkipControlEvents { get; set; }

        /// <summary>
        /// The record whose Document is Word's active document, or null when that document has no
        /// record.
        /// </summary>
        private DocumentData ActualDocumentData => documents.LastOrDefault(d => d.Document == Application.ActiveDocument);

        /// <summary>
        /// Job IDs are compared as strings, so 42 must be passed as "42".
        /// </summary>
        private DocumentData JobDocumentData(string jobId) => documents.LastOrDefault(d => d.JobId == jobId);

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            // Creating the handle makes Invoke and BeginInvoke usable on this control. Without a
            // handle, WinForms cannot marshal calls to the startup thread.
            Dispatcher = new Control();
            Dispatcher.CreateControl();
            Application.DocumentBeforeSave += Application_DocumentBeforeSave;
            SyncStarter.Start(new WordClient());
        }

        /// <summary>
        /// Undoes Startup: unhooks the save handler and releases the dispatcher's handle.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Application.DocumentBeforeSave -= Application_DocumentBeforeSave;
            Dispatcher.Dispose();
        }

        /// <summary>
        /// A user's save passes through PrepareSubreport, which gets the ref cancel flag and so can
        /// stop the save. Saves made while SilentSave is true skip that step.
        /// </summary>
        private void Application_DocumentBeforeSave(Document doc, ref bool saveAsUI, ref bool cancel)
        {
            if (!SilentSave)
            {
                RenderDataSetLoaderMin.PrepareSubreport(doc, ref cancel);
            }
        }

        /// <summary>Word's user-interface language.</summary>
        public CultureInfo GetCurrentCulture()
        {
            // MsoLanguageID values are Windows locale IDs, so the cast yields a culture
            // identifier. For example, msoLanguageIDEnglishUS is 1033, which gives en-US.
            return new CultureInfo((int)Application.Language);
        }

        public MainRibbonShared GetMainRibbonShared()
        {
            return Globals.Ribbons.MainRibbon.shared;
        }

        /// <summary>Saves a rendered report under the root directory and opens it in Word with its panels.</summary>
        public void CreateAsposeVersionFromBytes(string jobId, byte[] document, string scenarioId, string templateId)
        {
            // The folder name is appended to RootDirectory by plain concatenation, not
            // Path.Combine, so RootDirectory must end with a separator.
            string folder = Settings.RootDirectory + "Reports";
            Directory.CreateDirectory(folder);
            // The GUID suffix keeps repeated renders of one job apart. Job "42" gives
            // "42_<guid>.docx", so an earlier file is never overwritten.
            string path = Path.Combine(folder, jobId + "_" + Guid.NewGuid() + ".docx");
            File.WriteAllBytes(path, document);

            Document doc = RenderDataSetLoaderMin.LoadRenderFile(path);
            DocumentHelper.SetProperties(doc, "ReportTemplateID", templateId);
            // All three IDs must be integer strings. Otherwise int.Parse throws FormatException,
            // and by then the file is already on disk.
            RenderDataSetLoaderMin.LoadRenderFileVariables(doc, int.Parse(jobId), int.Parse(scenarioId), int.Parse(templateId));
        }

        /// <summary>Gives a document its tree and edit panels and keeps the fields of its content controls.</summary>
        public void SetupPanels(Document doc, int jobId, int templateId, Window window)
        {
            // The integer IDs are stored as strings; 42 becomes "42". This is the form GetDocData
            // and JobDocumentData compare against.
            var data = new DocumentData(jobId.ToString(), templateId.ToString(), doc);
            data.TreePanelModel = new TreePanelModelWord(data.JobId);
            data.TreePanelViewModel = new TreePanelViewModel(data.TreePanelModel);
            data.EditPanelVM = new EditPanelVMIWord(data.JobId);
            data.EditorModel = data.EditPanelVM.EditorVM.EditorModel;
            data.ComplianceCheckVMIWord = new ComplianceCheckVMIWord(jobId, false, data.TreePanelViewModel);
            // Both panes are attached to the given window: the tree is docked left and the edit
            // panel right, and both are shown.
            data.LeftTaskPane = CustomTaskPanes.Add(new TreePanelView(data.TreePanelViewModel), "ElbeZo", window);
            data.LeftTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionLeft;
            data.RightTaskPane = CustomTaskPanes.Add(new EditPanelView(data.EditPanelVM), "ElbeZo", window);
            data.RightTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
            data.LeftTaskPane.Visible = data.RightTaskPane.Visible = true;
            // The record is added before the event handlers below are wired, so the lookups they
            // trigger can find it.
            documents.Add(data);

            // Each existing control's tag is looked up as a field ID among the job's fields.
            // Controls whose tag matches no field are skipped.
            foreach (ContentControl control in doc.ContentControls)
            {
                FieldBase field = FieldFactory.GetField(control.Tag, data.JobId);
                if (field != null)
                {
                    // The Contains check keeps the ID list free of duplicates when a field already
                    // lists this control.
                    if (!field.Controls.Contains(control.ID))
                    {
                        field.Controls.Add(control.ID);
                    }
                    GetWordField(field).AddControl(control);
                }
            }

            // Entering a control makes it the current control of both the record and the tree
            // model. This is what UpdateFieldValue later reads.
            doc.ContentControlOnEnter += control =>
            {
                if (!SkipControlEvents)
                {
                    data.CurContentControl = control;
                    data.TreePanelModel.CurControlId = control.ID;
                }
            };
            // On leaving a control, its text is copied into its field. The copy is skipped while
            // ValueUpdatedFromPanel is true, that is, after UpdateFieldValue(true) has already
            // copied the value.
            doc.ContentControlOnExit += (ContentControl control, ref bool cancel) =>
            {
                if (!SkipControlEvents && !data.ValueUpdatedFromPanel)
                {
                    SetFieldValue(control, data.JobId);
                }
            };
            doc.ContentControlBeforeDelete += (control, inUndoRedo) =>
            {
                if (!SkipControlEvents)
                {
                    // The wrappers searched span every job and document. ToList is needed because
                    // ForEach is a List<T> method.
                    wordFields.Where(f => f.Controls.Any(c => c.ID == control.ID)).ToList().ForEach(f => f.RemoveControl(control));
                }
            };

            data.UpdateMetaBookmarks(true);
        }

        /// <summary>
        /// Matches on both JobID and ID, so the same field ID in two jobs gets two wrappers. When
        /// no wrapper matches, one is created from the field and kept.
        /// </summary>
        private Field GetWordField(FieldBase field)
        {
            Field wordField = wordFields.FirstOrDefault(f => f.JobID == field.JobID && f.ID == field.ID);
            if (wordField == null)
            {
                wordField = new Field(field);
                wordFields.Add(wordField);
            }
            return wordField;
        }

        /// <summary>
        /// Both IDs must match as strings; the latest matching record is returned, or null when
        /// none matches.
        /// </summary>
        public DocumentData GetDocData(string jobId, string templateId)
        {
            return documents.LastOrDefault(d => d.JobId == jobId && d.TemplateId == templateId);
        }

        public Document GetDocumentByJobId(string jobId)
        {
            return JobDocumentData(jobId)?.Document;
        }

        public TreePanelViewModel GetActualDocumentDataTreePanelViewModel()
        {
            return ActualDocumentData?.TreePanelViewModel;
        }

        public EditPanelVM GetActualDocumentDataEditPanelVM()
        {
            return ActualDocumentData?.EditPanelVM;
        }

        public ContentControl GetContentControlByID(string id)
        {
            // Searches only the active document, with a linear scan. Gives null when no control
            // has this ID, and also when ActiveDocument is null.
            return Application.ActiveDocument?.ContentControls.Cast<ContentControl>().FirstOrDefault(c => c.ID == id);
        }

        public List<ContentControl> GetAllControlsByID(List<string> ids)
        {
            // IDs with no control in the active document are dropped and the order of the rest is
            // kept, so the result can be shorter than the input.
            return ids.Select(GetContentControlByID).Where(c => c != null).ToList();
        }

        public void SelectControlWithID(string id)
        {
            ContentControl control = GetContentControlByID(id);
            if (control != null)
            {
                // Selects the control's whole range. The current control is recorded only when the
                // active document has a record.
                Application.Selection.SetRange(control.Range.Start, control.Range.End);
                DocumentData data = ActualDocumentData;
                if (data != null)
                {
                    data.CurContentControl = control;
                }
            }
        }

        /// <summary>Puts a content control for the field at the selection and returns its ID.</summary>
        public string AddField(FieldBase field)
        {
            // ContentControls.Add takes its range as a ref object, so the selection's range is
            // boxed first.
            object range = Application.Selection.Range;
            ContentControl control = Application.ActiveDocument.ContentControls.Add(WdContentControlType.wdContentControlRichText, ref range);
            control.Title = field.FriendlyFieldName;
            // The tag holds the field ID; this is the key that SetupPanels, SetFieldValue and
            // SetControlText use to find the field again.
            control.Tag = field.ID;
            // With events suppressed, writing the field's value does not fire the enter and exit
            // handlers, which would otherwise copy the text back into the field.
            SkipControlEvents = true;
            control.Range.Text = field.Value;
            SkipControlEvents = false;
            field.Controls.Add(control.ID);
            GetWordField(field).AddControl(control);
            return control.ID;
        }

        /// <summary>Writes a value into each content control of a field in the job's document.</summary>
        public void SetControlText(string jobId, string table, string keyValue, string fieldName, string friendlyName, string value)
        {
            Document doc = GetDocumentByJobId(jobId);
            // The field is found by field name and key value within the job. Returns silently when
            // either the job's document or the field is missing.
            FieldBase field = FieldFactory.GetField(fieldName, keyValue, jobId);
            if (doc == null || field == null)
            {
                return;
            }
            // The finally block clears the suppression flag even when writing the text throws.
            SkipControlEvents = true;
            try
            {
                // Every control in the document tagged with the field's ID gets the same value.
                foreach (ContentControl control in doc.ContentControls.Cast<ContentControl>().Where(c => c.Tag == field.ID))
                {
                    control.Range.Text = value;
                }
            }
            finally
            {
                SkipControlEvents = false;
            }
        }

        public void DoUpdateField(FieldBase field)
        {
            // Passes the field's own job ID, table, key, names and value.
            SetControlText(field.JobID, field.Table, field.KeyId, field.FieldName, field.FriendlyFieldName, field.Value);
        }

        /// <summary>Puts the current content control's text into its field.</summary>
        public void UpdateFieldValue(bool fromPanel, string jobId)
        {
            DocumentData data = JobDocumentData(jobId);
            // Does nothing when the job has no record or no control has been entered. fromPanel is
            // stored after the copy, and the exit handler reads it to skip its own copy.
            if (data?.CurContentControl != null)
            {
                SetFieldValue(data.CurContentControl, jobId);
                data.ValueUpdatedFromPanel = fromPanel;
            }
        }

        /// <summary>
        /// Tags that match no field of the job are ignored. Otherwise the field's value becomes the
        /// control's whole text.
        /// </summary>
        private static void SetFieldValue(ContentControl control, string jobId)
        {
            FieldBase field = FieldFactory.GetField(control.Tag, jobId);
            if (field != null)
            {
                field.Value = control.Range.Text;
            }
        }

        public void ResetTree(string jobId, int controlCount)
        {
            // Does nothing when the job has no record.
            JobDocumentData(jobId)?.TreePanelViewModel.Reset(controlCount);
        }

        public void ClearTreeSelection(string jobId)
        {
            JobDocumentData(jobId)?.TreePanelViewModel.ClearSelection();
        }

        public void ClearEditPanel()
        {
            ActualDocumentData?.EditPanelVM.Clear();
        }

        public void CheckQA(bool sync)
        {
            ActualDocumentData?.ComplianceCheckVMIWord.RunCheck(sync);
        }

        public void SwitchToLegacyQA()
        {
            // Sets the legacy flag before rerunning the check with sync set to true. Does nothing
            // when the active document has no record.
            ComplianceCheckVMIWord qa = ActualDocumentData?.ComplianceCheckVMIWord;
            if (qa != null)
            {
                qa.LegacyQA = true;
                qa.RunCheck(true);
            }
        }

        /// <summary>The ribbon's data-activity group follows the bus connection.</summary>
        public void SetDataActivityToOffline(bool connected, bool showActivity)
        {
            MainRibbonShared shared = GetMainRibbonShared();
            shared.GrpDataActivity.Visible = showActivity;
            // The three buttons are enabled exactly when connected is true, and the group's
            // visibility follows showActivity on its own.
            shared.BtnQASent.Enabled = shared.BtnQAReceive.Enabled = shared.BtnUpdates.Enabled = connected;
        }

        /// <summary>
        /// Hooks ThisAddIn_Startup and ThisAddIn_Shutdown to the add-in's lifetime events.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
    }
}

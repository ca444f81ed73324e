/*
 * Plays the server through Host.Server: Render pushes a document over the bus, and Send pushes one
 * field value for job 8. The tests check the Word documents, fields, settings and ribbon that
 * result. The save tests create documents directly, give them job variables and call the stub's
 * SaveAs, which runs the add-in's DocumentBeforeSave handler before writing. Upload folders are
 * compared before and after. Host and its settings are shared, so a test that changes a setting
 * puts it back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DorveRo.Common;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.Synchronization;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace DorveRo.Tests {
    /// <summary>Jobs the server drives through the bus, and the document helpers they rest on.</summary>
    public class ServerJobTests {
        /// <summary>
        /// The bytes travel as UTF-8 and the job ID carries a Job: prefix; the new document is read
        /// back as the active one, since Documents.Add activates what it opens.
        /// </summary>
        private static Document Render(string jobId, string text) {
            Host.Server.RenderRangesUpdated(new UpdateRangeData { JobId = "Job:" + jobId, Document = Encoding.UTF8.GetBytes(text) });
            return Host.Word.ActiveDocument;
        }

        /// <summary>
        /// Each field gets its own control at the start of the text, made by AddField at the
        /// collapsed selection.
        /// </summary>
        private static string Place(FieldBase field) {
            Host.Word.Selection.SetRange(0, 0);
            return Host.AddIn.AddField(field);
        }

        /// <summary>
        /// Every value goes to job 8, the job that LiveValuesAreFormattedIntoTheirFieldsAndControls
        /// renders.
        /// </summary>
        private static void Send(string field, string dataType, object value) =>
            Host.Server.ValuesUpdated(new UpdateValueData { JobId = "Job:8", FieldName = field, DataType = dataType, Value = value });

        [Fact]
        public void RenderedReportOpensInWordWithItsPanels() {
            int open = Host.Word.Documents.Count();
            Document doc = Render("7", "Valuation report\f");

            Assert.Equal(open + 1, Host.Word.Documents.Count());
            // The rendered file is written under the add-in's root directory.
            Assert.StartsWith(Settings.RootDirectory, doc.FullName);
            DocumentData data = Host.AddIn.GetDocData("7", "0");
            Assert.Same(doc, data.Document);
            Assert.Same(data.TreePanelModel, data.TreePanelViewModel.TreePanelModel);
            Assert.Same(data.EditorModel, data.EditPanelVM.EditorVM.EditorModel);
            Assert.Same(data.TreePanelViewModel, data.ComplianceCheckVMIWord.TreePanel);
            // Both task panes show in the document's own window, and the view switches to print
            // layout.
            Assert.True(data.LeftTaskPane.Visible && data.RightTaskPane.Visible);
            Assert.Same(doc.ActiveWindow, data.LeftTaskPane.Window);
            Assert.Equal(WdViewType.wdPrintView, doc.ActiveWindow.View.Type);
            Assert.True(Host.Ribbon.btnShowHide.Visible);
        }

        [Fact]
        public void RenderedReportIsIgnoredWithoutRealTimeSync() {
            int open = Host.Word.Documents.Count();
            // Restored in finally, since later tests on the shared host rely on real-time sync
            // being on.
            Settings.SetSettingItem("rtsyncenabled", "false");
            try {
                Render("7", "Valuation report");
            }
            finally {
                Settings.SetSettingItem("rtsyncenabled", "true");
            }
            Assert.Equal(open, Host.Word.Documents.Count());
        }

        [Fact]
        public void LiveValuesAreFormattedIntoTheirFieldsAndControls() {
            // With en-GB the day comes before the month, currency takes a £ sign and decimals a
            // dot, as the expected values below show.
            Essential.CardNumberFormatModes["8"] = "en-GB";
            Document doc = Render("8", "Report of job 8");
            var words = Host.AddField("8", "PriceWords", "none");
            var price = Host.AddField("8", "Price", "0");
            // The words field receives Price spelled out whenever Price is set.
            price.AssociatedInWordsField = words;
            var valued = Host.AddField("8", "Valued", "-");
            var yield = Host.AddField("8", "Yield", "-");
            var vacant = Host.AddField("8", "Vacant", "-");
            // Every field gets a control, so each formatted value can be compared with its
            // control's text.
            var controls = new[] { words, price, valued, yield, vacant }.ToDictionary(f => f, f => Host.AddIn.GetContentControlByID(Place(f)));

            Send("Valued", "Date", "2026-03-01");
            Send("Yield", "Percentage", "0.125");
            Send("Price", "Currency", "1500");
            Send("Vacant", "CheckBox", "true");

            Assert.Equal("01/03/2026", valued.Value);
            Assert.Equal("12.5%", yield.Value);
            Assert.Equal("£1500", price.Value);
            Assert.Equal("Yes", vacant.Value);
            Assert.Equal("one thousand five hundred", words.Value);
            foreach (var pair in controls) {
                Assert.Equal(pair.Key.Value, pair.Value.Range.Text);
            }

            // A value that already carries the symbol does not get a second one.
            Send("Price", "Currency", "£1500");
            Assert.Equal("£1500", price.Value);

            // A null value and an unknown field name are dropped: no field value and no document
            // text changes.
            string text = doc.Content.Text;
            Send("Yield", "Percentage", null);
            Send("Unknown", "Text", "x");
            Assert.Equal("12.5%", yield.Value);
            Assert.Equal(text, doc.Content.Text);

            // StatusID is not treated as an ordinary field; it ends as a JobStatusChanged log line
            // carrying job and status.
            Send("StatusID", "Int", "3");
            Assert.EndsWith("JobStatusChanged 8 3", Host.LastLogLine);

            // The stub throws when writing into a locked control. The exception reaches the
            // caller, yet SkipControlEvents is false again afterwards.
            controls[valued].LockContents = true;
            Assert.ThrowsAny<COMException>(() => Send("Valued", "Date", "2026-03-02"));
            Assert.False(Host.AddIn.SkipControlEvents);
        }

        [Fact]
        public void DocumentVariablesAndPropertiesAreSetUpdatedAndRead() {
            object none = null;
            Document doc = Host.Word.Documents.Add(ref none);
            // A document that never got these properties reports both skip flags as true.
            Assert.True(DocumentHelper.GetSkipAllElbeZoEvents(doc));
            Assert.True(DocumentHelper.GetSkipContentControlEvents(doc));

            DocumentHelper.SetVariable(doc, "JobID", "5");
            DocumentHelper.SetVariable(doc, "Scenario", "1");
            // Setting an existing variable overwrites it, so two variables remain, not three.
            DocumentHelper.SetVariable(doc, "JobID", "6");
            Assert.Equal("6", DocumentHelper.GetVariable(doc, "JobID"));
            Assert.Equal(2, doc.Variables.Count);
            // A missing variable reads as null, while a missing property reads as empty.
            Assert.Null(DocumentHelper.GetVariable(doc, "Missing"));

            // SkipAllElbeZoEvents is set twice and updated in place, leaving two properties.
            DocumentHelper.SetProperties(doc, "SkipAllElbeZoEvents", "true");
            DocumentHelper.SetProperties(doc, "SkipContentControlEvents", "false");
            DocumentHelper.SetProperties(doc, "SkipAllElbeZoEvents", "false");
            Assert.False(DocumentHelper.GetSkipAllElbeZoEvents(doc));
            Assert.False(DocumentHelper.GetSkipContentControlEvents(doc));
            Assert.Equal("", DocumentHelper.ReadDocumentProperty(doc, "Missing"));
            Assert.Equal(new Dictionary<string, string> { ["SkipAllElbeZoEvents"] = "false", ["SkipContentControlEvents"] = "false" },
                DocumentHelper.GetCustomProperties(doc.CustomDocumentProperties));
        }

        private static Document Subreport(string jobId) {
            object none = null;
            Document doc = Host.Word.Documents.Add(ref none);
            if (jobId != null) {
                DocumentHelper.SetVariable(doc, "JobID", jobId);
                // Template 3 and scenario 4 become the 3_4_ prefix of the copy placed in the
                // server folder.
                DocumentHelper.SetVariable(doc, "ReportTemplateID", "3");
                DocumentHelper.SetVariable(doc, "ScenarioID", "4");
            }
            return doc;
        }

        private static string[] Uploads() {
            string folder = Settings.RootDirectory + "UploadDocuments";
            // Files in the upload folder, or none before it exists, so new uploads show up as the
            // difference.
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        [Fact]
        public void SavingASubreportUploadsACopyAndGoesOn() {
            Document doc = Subreport("12");
            string[] before = Uploads();
            string path = Path.GetTempFileName();
            // GetTempFileName creates the file; deleting it means any file found after SaveAs was
            // written by the save.
            File.Delete(path);

            doc.SaveAs(path);

            Assert.True(File.Exists(path));
            string copy = Uploads().Except(before).Single();
            // The copy also lands in the job's server folder, with the template and scenario IDs
            // in front of its name.
            Assert.True(File.Exists(Path.Combine(SyncStarter.ServerDirectory, "Job12", "3_4_" + Path.GetFileName(copy))));
        }

        [Fact]
        public void FailedUploadCancelsTheSave() {
            Directory.CreateDirectory(SyncStarter.ServerDirectory);
            // A plain file named Job13 occupies the path of the job's folder, so the upload fails.
            File.WriteAllText(Path.Combine(SyncStarter.ServerDirectory, "Job13"), "a file where the job's folder would be");
            Document doc = Subreport("13");
            string path = Path.GetTempFileName();
            File.Delete(path);

            doc.SaveAs(path);

            // The add-in cancelled through DocumentBeforeSave, so the stub wrote nothing.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void DocumentWithoutJobIsSavedUntouched() {
            // With no JobID variable, the save goes through without any upload.
            Document doc = Subreport(null);
            string[] before = Uploads();
            string path = Path.GetTempFileName();

            doc.SaveAs(path);

            Assert.True(File.Exists(path));
            Assert.Equal(before, Uploads());
        }

        [Fact]
        public void BusConnectionAndSentValuesShowInTheDataActivityGroup() {
            var shared = Host.Ribbon.shared;
            // Hidden first, so that only ValuesSent can make it visible again.
            shared.BtnQASent.Visible = false;

            // A lost connection shows the data activity group and disables sending; reconnecting
            // enables it again.
            Host.Server.ConnectionStateInfo(false);
            Assert.True(shared.GrpDataActivity.Visible);
            Assert.False(shared.BtnQASent.Enabled);
            Host.Server.ConnectionStateInfo(true);
            Assert.True(shared.BtnQASent.Enabled);

            Host.Server.ValuesSent(true);
            Assert.True(shared.BtnQASent.Visible);
        }
    }
}

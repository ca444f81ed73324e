/*
 * Drives the add-in's Word-side panel models against documents opened through Host. Most tests
 * place field controls with PlaceAt, which collapses the selection at a position and lets the tree
 * panel drop the field there. They then act through the tree, edit, QA or Field objects and check
 * both the document and the models. Selection moves go through the stub's Select, so they also
 * raise the enter and exit events the add-in listens to.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Common;
using DorveRo.Models;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.UI;
using ElbeZo_Office_Plugin_Library.UI.Model;
using ElbeZo_Office_Plugin_Library.UI.QAWindow.View.Categories;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace DorveRo.Tests {
    /// <summary>The Word side of the panels, on documents that the add-in set up.</summary>
    public class PanelTests {
        /// <summary>
        /// Returns the document data for the job under scenario 0, which SetupPanels prepared when
        /// the document opened.
        /// </summary>
        private static DocumentData Panels(string text, int jobId) {
            Host.OpenWithPanels(text, jobId);
            return Host.AddIn.GetDocData(jobId.ToString(), "0");
        }

        /// <summary>
        /// The new control's ID is read from CurControlId, so PlaceDragged has to leave the placed
        /// control current.
        /// </summary>
        private static string PlaceAt(DocumentData data, int position, FieldBase field) {
            Host.Word.Selection.SetRange(position, position);
            data.TreePanelModel.PlaceDragged(field);
            return data.TreePanelModel.CurControlId;
        }

        private static (int, int) Selected => (Host.Word.Selection.Range.Start, Host.Word.Selection.Range.End);

        [Fact]
        public void FieldTreePlacesListsCountsSelectsAndRemovesControls() {
            // The form feed at index 10 starts page two, so for the stub's page count a control at
            // 14 is on page 2 and one at 0 on page 1.
            DocumentData data = Panels("First page\fSecond page", 20);
            TreePanelModelWord tree = data.TreePanelModel;
            FieldBase owner = Host.AddField("20", "Owner", "Ann");
            // Placed in reverse order, so the asserts below show that sorting and the display
            // index follow position in the text, not placement order.
            string onPageTwo = PlaceAt(data, 14, owner);
            string onPageOne = PlaceAt(data, 0, owner);

            Assert.Equal(new[] { onPageOne, onPageTwo }, tree.GetSortedControls(owner));
            // Each tuple is title, index and page; the title is the FriendlyFieldName that Host
            // gave the field.
            Assert.Equal(new[] { ("Owner title", 0, 1), ("Owner title", 1, 2) },
                tree.GetControlsDisplayData(new TreeNode<VPObject>(owner)).Select(d => (d.Title, d.Index, d.Page)));
            Assert.Equal(2, tree.GetTotalControls(owner));

            // Selecting moves the Word selection onto the control's range, and the enter event
            // then makes it the current control.
            tree.SelectControl(onPageTwo);
            ContentControl control = Host.AddIn.GetContentControlByID(onPageTwo);
            Assert.Equal((control.Range.Start, control.Range.End), Selected);
            Assert.Same(control, data.CurContentControl);

            // The selected control on page two is the one removed, leaving the field, the document
            // and the view model with only the first.
            tree.RemoveContentControl(owner);
            Assert.Equal(new[] { onPageOne }, data.Document.ContentControls.Select(c => c.ID));
            Assert.Equal(new[] { onPageOne }, owner.Controls);
            Assert.Equal(1, data.TreePanelViewModel.ControlCount);
        }

        [Fact]
        public void EditPanelReplacesOrInsertsTextInTheCurrentControl() {
            // The text is seven characters long, so the control below is placed at its end.
            DocumentData data = Panels("Notes: ", 21);
            FieldBase notes = Host.AddField("21", "Notes", "old");
            string id = PlaceAt(data, 7, notes);
            ContentControl control = Host.AddIn.GetContentControlByID(id);
            EditPanelVMIWord panel = data.EditPanelVM;
            data.EditorModel.CurField = notes;
            notes.CurrentContentControlId = id;

            // Replace mode with empty text clears the control.
            Assert.True(panel.ApplyStyleToSelection("", true, "; "));
            Assert.Equal("", control.Range.Text);
            data.TreePanelModel.SelectControl(id);
            // In insert mode an empty control takes the text alone; once it holds text, the new
            // text follows the separator.
            Assert.True(panel.ApplyStyleToSelection("first", false, "; "));
            Assert.Equal("first", control.Range.Text);
            data.TreePanelModel.SelectControl(id);
            Assert.True(panel.ApplyStyleToSelection("second", false, "; "));
            Assert.Equal("first; second", control.Range.Text);
            Assert.Equal("first; second", panel.GetCurrentContentText(""));

            // With the current control ID matching no control, nothing is written and false comes
            // back.
            notes.CurrentContentControlId = "none";
            Assert.False(panel.ApplyStyleToSelection("x", true, "; "));
            Assert.False(panel.CheckConnectivity()); // offline, as the shipped settings say
        }

        [Fact]
        public void QaFixItSelectsTheFieldsFirstControlOrReportsAnEmptyField() {
            FieldBase area = Host.AddField("22", "Area", "120");
            FieldBase zoning = Host.AddField("22", "Zoning", "R1");
            // The new document is the active one, so Host.Word.Selection belongs to it. This
            // control exists before SetupPanels, and the setup links it to Area by its tag.
            Document doc = Host.OpenWithPanels("Summary and more", 22, d => {
                Host.Word.Selection.SetRange(0, 7);
                object summary = Host.Word.Selection.Range;
                d.ContentControls.Add(WdContentControlType.wdContentControlText, ref summary).Tag = "Area";
            });
            DocumentData data = Host.AddIn.GetDocData("22", "0");
            ContentControl first = doc.ContentControls.Single();
            Assert.Equal(new[] { first.ID }, area.Controls);
            // A second Area control at the end of the text, so FixIt has to choose between two.
            PlaceAt(data, 16, area);
            var empty = new List<FieldBase>();
            EventAggregator.ev.GetEvent<EmptyFieldSelectedMessage>().Subscribe(empty.Add);
            var qa = data.ComplianceCheckVMIWord;
            Host.Word.Selection.SetRange(10, 10);

            // field_id is matched against FieldId, which Host builds as F- plus the name; an ID
            // that matches no field leaves the window open and the selection unchanged.
            qa.FixIt(new Category.Error { field_id = "F-Unknown" });
            Assert.False(qa.CloseTrigger);
            Assert.Equal((10, 10), Selected);

            // The first control by position, the one from setup, is selected and the window is
            // asked to close.
            qa.FixIt(new Category.Error { field_id = "F-Area" });
            Assert.True(qa.CloseTrigger);
            Assert.Equal((first.Range.Start, first.Range.End), Selected);
            Assert.Empty(empty);

            // Zoning has no control, so it is published as an empty field instead.
            qa.FixIt(new Category.Error { field_id = "F-Zoning" });
            Assert.Equal(new[] { zoning }, empty);
        }

        [Fact]
        public void WordFieldKeepsHasContentAndPublishesItsCountForItsJob() {
            DocumentData data = Panels("Lease", 24);
            FieldBase tenant = Host.AddField("24", "Tenant", "Bob");
            ContentControl control = Host.AddIn.GetContentControlByID(PlaceAt(data, 0, tenant));
            var heard = new List<ControlInfo>();
            var otherJob = new List<ControlInfo>();
            // Subscriptions are filtered by job ID, so counts for job 24 must not reach the job 25
            // subscriber.
            EventAggregator.ev.GetEvent<ControlsChangeMessage>().Subscribe(heard.Add, "24");
            EventAggregator.ev.GetEvent<ControlsChangeMessage>().Subscribe(otherJob.Add, "25");
            var field = new Field(tenant);

            // After each change, the message carries the field name and its control count.
            field.AddControl(control);
            Assert.True(field.HasContent);
            Assert.Equal(("Tenant", 1), (heard.Last().ID, heard.Last().Count));
            field.RemoveControl(control);
            Assert.False(field.HasContent);
            Assert.Equal(("Tenant", 0), (heard.Last().ID, heard.Last().Count));
            Assert.Empty(otherJob);
        }

        [Fact]
        public void ControlEventsFollowTheSelectionUnlessSkipped() {
            DocumentData data = Panels("Address: ", 23);
            FieldBase street = Host.AddField("23", "Street", "Main St");
            var counts = new List<ControlInfo>();
            EventAggregator.ev.GetEvent<ControlsChangeMessage>().Subscribe(counts.Add, "23");
            ContentControl control = Host.AddIn.GetContentControlByID(PlaceAt(data, 9, street));

            // The stub raises the enter event here, but the add-in ignores it, so no control
            // becomes current.
            Host.AddIn.SkipControlEvents = true;
            Host.Word.Selection.SetRange(11, 11);
            Host.AddIn.SkipControlEvents = false;
            Assert.Null(data.CurContentControl);

            // The stub already counts the selection as inside the control and would raise nothing
            // on a second move to 11; leaving to 0 first makes the next move raise the enter
            // event.
            Host.Word.Selection.SetRange(0, 0);
            Host.Word.Selection.SetRange(11, 11);
            Assert.Same(control, data.CurContentControl);
            control.Range.Text = "High St";
            // Leaving the control raises its exit event before the field's value is checked.
            Host.Word.Selection.SetRange(0, 0);
            Assert.Equal("High St", street.Value);

            // Deleting raises the before-delete event, after which a count of zero is published
            // for the field.
            control.Delete();
            Assert.Equal(("Street", 0), (counts.Last().ID, counts.Last().Count));
        }
    }
}

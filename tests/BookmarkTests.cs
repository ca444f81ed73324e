/*
 * Checks how the add-in fills in the state of each conditional bookmark kept as JSON in a
 * document's MetaBookmarks variable. Each test registers fields for its own job and opens a report
 * with that variable and VPDel2 set before the panels. It then reads back every bookmark's s
 * entry. Update makes the job's document data recompute the states after a field value changes.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Common;
using ElbeZo_Office_Plugin_Library.Common;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Xunit;

namespace DorveRo.Tests {
    /// <summary>Conditional bookmarks of VPDel2 documents, on documents that the add-in set up.</summary>
    public class BookmarkTests {
        /// <summary>
        /// The preparation runs before SetupPanels, so the states are already worked out when the
        /// document comes back; with vpDel2 false, VPDel2 is never set.
        /// </summary>
        private static Document Report(int jobId, string metaBookmarks, bool vpDel2 = true) =>
            Host.OpenWithPanels("Report", jobId, doc => {
                if (vpDel2) DocumentHelper.SetProperties(doc, "VPDel2", "true");
                DocumentHelper.SetVariable(doc, "MetaBookmarks", metaBookmarks);
            });

        /// <summary>
        /// A bookmark without an s entry makes the dictionary lookup throw.
        /// </summary>
        private static Dictionary<string, string> States(Document doc) =>
            JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(DocumentHelper.GetVariable(doc, "MetaBookmarks"))
                .ToDictionary(b => b.Key, b => b.Value["s"]);

        private static void Update(int jobId) => Host.AddIn.GetDocData(jobId.ToString(), "0").UpdateMetaBookmarks(false);

        [Fact]
        public void BookmarkStatesFollowTheirFields() {
            Host.AddField("30", "Status", "Open");
            var price = Host.AddField("30", "Price", "1500");
            // Both condition syntaxes appear: underscores between field, operator and value, and
            // spaces with a quoted value; Newtonsoft accepts the single-quoted JSON.
            Document doc = Report(30, "{'Open':{'c':'Status_eq_Open'},'Dear':{'c':\"Price gt '1000'\"}}");
            Assert.Equal(new Dictionary<string, string> { ["Open"] = "True", ["Dear"] = "True" }, States(doc));

            // Only Dear depends on Price, so dropping it below 1000 flips that state alone.
            price.Value = "900";
            Update(30);
            Assert.Equal(new Dictionary<string, string> { ["Open"] = "True", ["Dear"] = "False" }, States(doc));
        }

        [Fact]
        public void ConditionsCompareTextNumbersInTheJobsFormatAndYesNo() {
            // In German format 1.500,50 reads as 1500.5, so Amount_eq_1500,5 holds and
            // Amount_eq_1500 does not.
            Essential.CardNumberFormatModes["31"] = "de-DE";
            Host.AddField("31", "Name", "Smith & Co");
            Host.AddField("31", "Amount", "1.500,50");
            Host.AddField("31", "Vacant", "Yes");
            Host.AddField("31", "Note", "corner lot");
            var expected = new Dictionary<string, string> {
                ["Name eq 'Smith & Co'"] = "True", ["Name_eq_Jones"] = "False", ["Name_neq_Jones"] = "True", ["Name neq 'Smith & Co'"] = "False",
                ["Amount_eq_1500,5"] = "True", ["Amount_eq_1500"] = "False",
                ["Vacant_eq_True"] = "True", ["Vacant_eq_No"] = "False", ["Vacant_neq_No"] = "True",
                ["Note_ctn_corner"] = "True", ["Note like 'lot'"] = "True", ["Note_nctn_corner"] = "False", ["Note_notlike_park"] = "True",
                ["Amount_lt_2000"] = "True", ["Amount_lte_1500,5"] = "True", ["Amount_gt_1500,5"] = "False", ["Amount_gte_1500,5"] = "True",
                ["Amount_is_1"] = "False", ["Note_neq"] = "True",
            };
            Document doc = Report(31, JsonConvert.SerializeObject(expected.Keys.ToDictionary(c => c, c => new Dictionary<string, string> { ["c"] = c })));

            Assert.Equal(expected, States(doc));
        }

        [Fact]
        public void RowBookmarkFollowsOnlyItsRowAndOtherDocumentsAreLeftAlone() {
            var first = Host.AddField("32", "Rent", "100", keyId: "1");
            var second = Host.AddField("32", "Rent", "200", keyId: "2");
            // keyid 2 ties the bookmark to the second Rent row, so only its value counts: 200
            // passes 150, and changing the first row does nothing.
            Document doc = Report(32, "{'VPRptDel_2':{'c':'Rent_gt_150','keyid':'2'}}");
            Assert.Equal("True", States(doc)["VPRptDel_2"]);

            first.Value = "50";
            Update(32);
            Assert.Equal("True", States(doc)["VPRptDel_2"]);
            second.Value = "120";
            Update(32);
            Assert.Equal("False", States(doc)["VPRptDel_2"]);

            const string plain = "{'Dear':{'c':'Rent_gt_150'}}";
            // Without VPDel2 the variable comes back character for character, single quotes
            // included, so the add-in left it unrewritten.
            Document other = Report(33, plain, vpDel2: false);
            Update(33);
            Assert.Equal(plain, DocumentHelper.GetVariable(other, "MetaBookmarks"));
        }
    }
}

/*
 * Holds the per-document state of the Word add-in for one job: the document, its task panes, view
 * models and the current content control. For documents whose VPDel2 property reads "true", it
 * also evaluates conditional bookmarks. UpdateMetaBookmarks(true) loads the MetaBookmarks variable
 * from the document and binds each bookmark to the field named in its condition. Each call then
 * re-checks the bookmarks whose field value changed, writes each result as the bookmark's "s"
 * entry and saves the map back to the document variable. CheckBookmarks relies on that first run,
 * since bookmarkFields is filled only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Newtonsoft.Json;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.UI.ViewModel;
using DorveRo.Models;

namespace DorveRo.Common {
    public class DocumentData {
        public string JobId { get; set; }
        public string TemplateId { get; set; }
        public TreePanelModelWord TreePanelModel { get; set; }
        public TreePanelViewModel TreePanelViewModel { get; set; }
        public EditorModel EditorModel { get; set; }
        public ComplianceCheckVMIWord ComplianceCheckVMIWord { get; set; }
        public Microsoft.Office.Interop.Word.Document Document { get; }
        public CustomTaskPane LeftTaskPane { get; set; }
        public CustomTaskPane RightTaskPane { get; set; }
        public EditPanelVMIWord EditPanelVM { get; set; }
        public ContentControl CurContentControl { get; set; }
        //to prevent race conditions between edit panel events and content control events
        public bool ValueUpdatedFromPanel { get; set; }
        /// <summary>
        /// Number format mode passed to ConvertToDouble for numeric comparisons. Only the
        /// three-argument constructor sets it.
        /// </summary>
        private string  cardNumberFormatMode ;
        /// <summary>
        /// Maps a bookmark name to its entries: "c" is the condition and "s" the last result.
        /// "keyid" is read for bookmarks whose names start with VPRptDel.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> MetaBookmarks;
        /// <summary>
        /// Readonly and set only in the three-argument constructor. While it is false, bookmark
        /// evaluation does nothing.
        /// </summary>
        private readonly bool VPDel2 = false;

        /// <summary>
        /// Evaluates the conditions of bound bookmarks only, against the fields' current values.
        /// Bookmarks without a bound field are never visited.
        /// </summary>
        private void CheckBookmarks(bool firstRun = false) {
            if (!VPDel2) {
                return;
            }
            // Keys are copied to an array because entries are reassigned inside the loop, which
            // would invalidate a live enumeration of Keys.
            foreach (string key in bookmarkFields.Keys.ToArray()) {
                var pair = bookmarkFields[key];
                var field = pair.Item1;
                // A bookmark is evaluated on the first run, or when its field's value differs from
                // the one last seen. For VPRptDel bookmarks, the field's KeyId must also equal the
                // bookmark's "keyid".
                if (
                    (key.StartsWith("VPRptDel")
                        ? MetaBookmarks[key]["keyid"] == field.KeyId && pair.Item2 != field.Value
                        : pair.Item2 != field.Value) || firstRun
                ) {
                    // The seen value is updated before the condition is parsed. A condition that
                    // cannot be parsed is therefore not retried until the value changes again.
                    bookmarkFields[key] = new Tuple<FieldBase, string>(field, field.Value);
                    string[] condition = new string[3];
                    // There are two condition syntaxes. One is underscore-separated
                    // "field_op_value"; the other is space-separated "field op value", with an
                    // optionally single-quoted value.
                    var index = MetaBookmarks[key]["c"].IndexOf('_');
                    if (index > -1) {
                        condition = MetaBookmarks[key]["c"].Split('_');
                        // Resizing to three pads "Status_eq" with an empty value and drops parts
                        // past the third. For example, "Status_eq_A_B" compares against "A" only.
                        Array.Resize(ref condition, 3);
                        if (condition[2] == null) {
                            condition[2] = "";
                        }
                    }
                    else {
                        var cond = MetaBookmarks[key]["c"];
                        index = cond.IndexOf(' ');
                        // A condition with fewer than two spaces is skipped and keeps its previous
                        // "s" value.
                        if (index < 0) {
                            continue;
                        }
                        condition[0] = cond.Substring(0, index);
                        cond = cond.Substring(index + 1);
                        index = cond.IndexOf(" ");
                        if (index < 0) {
                            continue;
                        }
                        condition[1] = cond.Substring(0, index);
                        // Worked example: "Amount gt 100" gives field "Amount", operator "gt" and
                        // value "100". "Name eq 'A B'" has its first and last characters stripped,
                        // giving value "A B".
                        condition[2] = cond.Substring(index + 1).Trim();
                        if (condition[2].StartsWith("'") && condition[2].Length > 1) {
                            condition[2] = condition[2].Substring(1, condition[2].Length - 2);
                        }
                    }

                    // result starts false, which is also the outcome for an unrecognised operator.
                    var fValue = field.Value;
                    var comp = condition[1];
                    var cValue = condition[2];
                    var result = false;

                    switch (comp) {
                        case "eq":
                            // eq tries text equality first. It then compares as doubles when the
                            // condition value is numeric, and treats Yes/True and No/False as
                            // boolean tests of the field value. Any other value falls back to
                            // plain text equality.
                            if (fValue.ConvertToString() == cValue.ConvertToString()) {
                                result = true;
                            }
                            else if (cValue.IsNumeric()) {
                                if (fValue.ConvertToDouble(cardNumberFormatMode) == cValue.ConvertToDouble(cardNumberFormatMode)) {
                                    result = true;
                                }
                            }
                            else {
                                switch (Convert.ToString(cValue)) {
                                    case "Yes":
                                    case "True":
                                        if (fValue.ConvertToBoolean()) {
                                            result = true;
                                        }

                                        break;
                                    case "No":
                                    case "False":
                                        if (!fValue.ConvertToBoolean()) {
                                            result = true;
                                        }

                                        break;
                                    default:
                                        if (Convert.ToString(fValue) == Convert.ToString(cValue)) {
                                            result = true;
                                        }

                                        break;
                                }
                            }

                            break;
                        case "neq":
                            // neq counts any text difference as true. Its numeric and boolean
                            // branches are reached only when the converted texts are equal.
                            if (fValue.ConvertToString() != cValue.ConvertToString()) {
                                result = true;
                            }
                            else if (cValue.IsNumeric()) {
                                if (fValue.ConvertToDouble(cardNumberFormatMode) != cValue.ConvertToDouble(cardNumberFormatMode)) {
                                    result = true;
                                }
                            }
                            else {
                                switch (Convert.ToString(cValue)) {
                                    case "Yes":
                                    case "True":
                                        if (!fValue.ConvertToBoolean()) {
                                            result = true;
                                        }

                                        break;
                                    case "No":
                                    case "False":
                                        if (fValue.ConvertToBoolean()) {
                                            result = true;
                                        }

                                        break;
                                    default:
                                        if (Convert.ToString(fValue) != Convert.ToString(cValue)) {
                                            result = true;
                                        }

                                        break;
                                }
                            }

                            break;
                        case "ctn":
                        case "like":
                            // The ctn/like and nctn/notlike operators are case-sensitive substring
                            // tests. An empty condition value is contained in every text.
                            if (Convert.ToString(fValue).Contains(Convert.ToString(cValue))) {
                                result = true;
                            }

                            break;
                        case "nctn":
                        case "notlike":
                            if (!Convert.ToString(fValue).Contains(Convert.ToString(cValue))) {
                                result = true;
                            }

                            break;
                        case "lt":
                            // The ordering operators compare both sides as doubles using the job's
                            // number format mode.
                            if (fValue.ConvertToDouble(cardNumberFormatMode) < cValue.ConvertToDouble(cardNumberFormatMode)) {
                                result = true;
                            }

                            break;
                        case "lte":
                            if (fValue.ConvertToDouble(cardNumberFormatMode) <= cValue.ConvertToDouble(cardNumberFormatMode)) {
                                result = true;
                            }

                            break;
                        case "gt":
                            if (fValue.ConvertToDouble(cardNumberFormatMode) > cValue.ConvertToDouble(cardNumberFormatMode)) {
                                result = true;
                            }

                            break;
                        case "gte":
                            if (fValue.ConvertToDouble(cardNumberFormatMode) >= cValue.ConvertToDouble(cardNumberFormatMode)) {
                                result = true;
                            }

                            break;
                        default:
                            //do nothing since we have the default value
                            break;
                    }

                    // Stored as "True" or "False", the text of bool.ToString().
                    MetaBookmarks[key]["s"] = result.ToString();
                }
            }
        }

        /// <summary>
        /// Maps each bookmark name to its bound field and the field value seen at the last
        /// evaluation. Entries are added only on a first run of UpdateMetaBookmarks.
        /// </summary>
        Dictionary<string, Tuple<FieldBase, string>> bookmarkFields = new Dictionary<string, Tuple<FieldBase, string>>();
        /// <summary>
        /// This constructor sets neither TemplateId, the number format mode nor VPDel2, so bookmark
        /// evaluation stays off for such instances.
        /// </summary>
        public DocumentData(Microsoft.Office.Interop.Word.Document doc, string jobId) {
            Document = doc;
            JobId = jobId;
        }

        
        public DocumentData(string jobId, string templateId, Microsoft.Office.Interop.Word.Document document) {
            JobId = jobId;
            TemplateId = templateId;
            Document = document;
            cardNumberFormatMode = Essential.GetCardNumberFormatMode(jobId);
            // Evaluation is enabled only when the document property VPDel2 reads "true" in any
            // letter case.
            if (DocumentHelper.ReadDocumentProperty(document, "VPDel2").ToLower() == "true") {
                VPDel2 = true;
            }
        }

        /// <summary>
        /// Re-evaluates the conditional bookmarks of a VPDel2 document and keeps their states ("s") in the
        /// document variable "MetaBookmarks"; the first run reads the bookmarks and their fields from it.
        /// </summary>
        public void UpdateMetaBookmarks(bool firstRun) {
            if (!VPDel2) {
                return;
            }
            if (firstRun) {
                // A missing variable is read as "{}", giving an empty map. The bindings are
                // rebuilt from scratch.
                MetaBookmarks = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(DocumentHelper.GetVariable(Document, "MetaBookmarks") ?? "{}");
                bookmarkFields.Clear();
                foreach (var bookmark in MetaBookmarks) {
                    var condition = bookmark.Value["c"];
                    // The field name is the condition text before its first separator, chosen as
                    // in CheckBookmarks. "Amount_gt_100" and "Amount gt 100" both give "Amount".
                    var fieldName = condition.Split(condition.IndexOf('_') > -1 ? '_' : ' ')[0];
                    // VPRptDel bookmarks look up the field under their "keyid"; others pass null.
                    // A bookmark whose field is not found gets no binding and is never evaluated.
                    var field = FieldFactory.GetField(fieldName, bookmark.Key.StartsWith("VPRptDel") ? bookmark.Value["keyid"] : null, JobId);
                    if (field != null) {
                        // Recording the current value means later calls re-evaluate only bookmarks
                        // whose field value has changed.
                        bookmarkFields[bookmark.Key] = new Tuple<FieldBase, string>(field, field.Value);
                    }
                }
            }
            CheckBookmarks(firstRun);
            // The map is written back on every call while VPDel2 is on, even when no state
            // changed.
            DocumentHelper.SetVariable(Document, "MetaBookmarks", JsonConvert.SerializeObject(MetaBookmarks));
        }

        /// <summary>
        /// Maps "SalesEvidence" to "TblSales" and "LeaseEvidence" to "Leases". Any other name is
        /// returned unchanged.
        /// </summary>
        private string GetRepeatBlockTable(string tableName) {
            switch (tableName) {
                    case "SalesEvidence":
                        tableName = "TblSales";
                        break;
                    case "LeaseEvidence":
                        tableName = "Leases";
                        break;
            }
            return tableName;
        }
    }
}

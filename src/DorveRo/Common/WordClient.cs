/*
 * Handles real-time sync messages for the Word add-in. A field value update is formatted by its
 * data type, stored on the model field, written into the matching document control, echoed to any
 * associated in-words field, and then the document's meta bookmarks are refreshed. A "StatusID"
 * update is instead passed to the ribbon as a job status change. Rendered range updates rebuild
 * the document from received bytes, while sends and connection changes only drive the loading
 * indicator and online state. Both update handlers return at once unless the "rtsyncenabled"
 * setting parses as true.
 */
using System;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.Synchronization;

namespace DorveRo.Common
{
    internal class WordClient : BusClient
    {
        public override void ValuesUpdated(UpdateValueData data)
        {
            VPLogger.Info(string.Format("SignalR Hub: \"Word\" received {0} bytes of field data", data.Size));

            if (!bool.Parse(Settings.GetConfigValue("rtsyncenabled"))) { return; }

            // When the field name matches this '#'-separated list, the loading-status update below
            // is skipped.
            bool isDraftSync = data.FieldName.CheckList("DCValueAdoptedPSM#WeightedAVGLTA#WeightedAVGLTI#IncludeNLA");

            if (data.Value == null) { return; }

            // The job id is the text after the first colon, so "x:42" gives "42"; an id with no
            // colon throws here.
            string jobId = data.JobId.Split(':')[1];

            if (data.FieldName != "StatusID")
            {
                string CardNumberFormatMode = Essential.GetCardNumberFormatMode(jobId);
                string field = data.FieldName;
                string keyValue = data.KeyValue;
                if (data.DataType == "CheckBox")
                {
                    // Checkbox values are converted to their yes/no form before formatting, so
                    // FormatValue sees that form rather than the raw value.
                    data.Value = Utils.ConvertToYesNoBoolean(data.Value.ToString());
                }
                string value = FormatValue(data.DataType, data.Value, CardNumberFormatMode);

                if (!isDraftSync)
                {
                    Globals.Ribbons.MainRibbon.shared.UpdateLoadingStatus(false, 0.5);
                }

                FieldBase modelField = FieldFactory.GetField(field, keyValue, jobId);

                // A field the factory cannot resolve stops processing before any control text or
                // bookmark is touched.
                if (modelField is null)
                    return;

                modelField.Value = value;

                Globals.ThisAddIn.SetControlText(jobId, data.TableName, keyValue, field, data.FriendlyFieldName, value);
                
                // Failures while producing the in-words text are logged rather than thrown, so the
                // bookmark refresh still runs.
                try
                {
                    if (!(modelField.AssociatedInWordsField is null))
                    {
                        // The value is converted to words using the job id as a number, so this
                        // needs a numeric id.
                        modelField.AssociatedInWordsField.Value = modelField.Value.ToWords(Convert.ToInt32(jobId));
                        Globals.ThisAddIn.SetControlText(modelField.AssociatedInWordsField.JobID, modelField.AssociatedInWordsField.Table, modelField.AssociatedInWordsField.KeyId, modelField.AssociatedInWordsField.FieldName, modelField.AssociatedInWordsField.FriendlyFieldName, modelField.AssociatedInWordsField.Value);
                    }
                }
                catch (Exception ex)
                {
                    VPLogger.Error(ex);
                }

                string templateId = DocumentHelper.ReadDocumentProperty(Globals.ThisAddIn.GetDocumentByJobId(jobId), "ReportTemplateID");

                var docData = Globals.ThisAddIn.GetDocData(jobId, templateId);

                docData.UpdateMetaBookmarks(false);
            }
            else 
            {
                var shared = Globals.ThisAddIn.GetMainRibbonShared();
                // The dynamic cast defers binding of int.Parse to run time, so the status value
                // must arrive as a numeric string.
                shared.JobStatusChanged(jobId, int.Parse((dynamic)data.Value));
            }
        }

        public override void RenderRangesUpdated(UpdateRangeData data)
        {
            if (!bool.Parse(Settings.GetConfigValue("rtsyncenabled"))) { return; }

            string jobId = data.JobId.Split(':')[1];

            Globals.Ribbons.MainRibbon.shared.UpdateLoadingStatus(false, 1d);

            Globals.ThisAddIn.CreateAsposeVersionFromBytes(jobId, data.Document, "0", "0");
        }

        public override void ValuesSent(bool waiting)
        {
            Globals.Ribbons.MainRibbon.shared.UpdateLoadingStatus(true, 0.5);
        }

        private static string FormatValue(string dataType, dynamic value, string CardNumberFormatMode)
        {
            // Because at dynamic execution time the value may be an int, or anything else, ToStrings
            // are safer than casts; the Convert.ToDateTime and the ToNormalPercentage calls will do their
            // own work of interpreting the result
            string formattedValue = value.ToString();
            switch (dataType)
            {
                case "Date":
                    DateTime dateValue = Convert.ToDateTime(value.ToString());
                    // Only the date part is kept, so any time of day is dropped before formatting
                    // with the document date format.
                    formattedValue = dateValue.Date.ToString(Settings.DocDateFormat);
                    break;
                case "Percentage":
                    formattedValue = formattedValue.ToNormalPercentage();
                    break;
                case "Currency":
                    var symbol = Essential.GetCurrencySymbol(CardNumberFormatMode);
                    // The symbol is added only if it is missing: with symbol "$", "100" becomes
                    // "$100" and "$100" stays as it is.
                    if (!formattedValue.StartsWith(symbol))
                    {
                        formattedValue = formattedValue.Insert(0, symbol);
                    }
                    break;
            }
            return formattedValue;
        }

        public override void ConnectionStateInfo(bool connected)
        {
            Globals.ThisAddIn.SetDataActivityToOffline(connected, true);
        }
    }
}

using System.IO;
using System.Linq;
using DorveRo;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.Synchronization;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorveRo.Tests {
    /// <summary>One Word stand-in with DorveRo started in it, shared by all tests (Globals can be set once).</summary>
    static class Host {
        public static readonly Application Word = new Application();
        /// <summary>
        /// Static fields start in textual order, so the add-in is started before Globals.Ribbons is
        /// read below.
        /// </summary>
        public static readonly ThisAddIn AddIn = (ThisAddIn)AddInBase.Start(typeof(ThisAddIn).Assembly, Word);
        public static readonly MainRibbon Ribbon = Globals.Ribbons.MainRibbon;
        /// <summary>The client that the add-in registered with the bus: calling it plays the server.</summary>
        public static readonly BusClient Server = SyncStarter.Client;

        /// <summary>
        /// Reads the whole log file; throws if the log is empty.
        /// </summary>
        public static string LastLogLine => File.ReadLines(VPLogger.LogFile).Last();

        public static FieldBase AddField(string jobId, string name, string value, string keyId = null) {
            // A row field gets an ID of name#keyId, e.g. Rent with keyId 2 gives Rent#2, so rows
            // of one field name stay apart.
            var field = new FieldBase { ID = keyId == null ? name : name + "#" + keyId, JobID = jobId, FieldId = "F-" + name, FieldName = name, FriendlyFieldName = name + " title", KeyId = keyId, Value = value };
            FieldFactory.Add(field);
            return field;
        }

        /// <summary>A document opened from text, prepared, then given its panels by the add-in.</summary>
        public static Document OpenWithPanels(string text, int jobId, System.Action<Document> prepare = null) {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            object file = path;
            Document doc = Word.Documents.Add(ref file);
            // Runs before SetupPanels, so the add-in sees the variables, properties and controls
            // set here.
            prepare?.Invoke(doc);
            AddIn.SetupPanels(doc, jobId, 0, doc.ActiveWindow);
            return doc;
        }
    }
}

// Stand-in for the maker's library (ElbeZo_Office_Plugin_Library.Synchronization): the real-time bus and the
// ElbeZo server are not here. The registered client is what a host or test calls to play the server, and an
// upload stores the file in a server folder under the root directory.
using System;
using System.IO;
using System.Text;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.UI.Ribbon;

namespace ElbeZo_Office_Plugin_Library.Synchronization {
    public class UpdateValueData {
        public string JobId { get; set; }
        public string TableName { get; set; }
        public string KeyValue { get; set; }
        public string FieldName { get; set; }
        public string FriendlyFieldName { get; set; }
        public string DataType { get; set; }
        public dynamic Value { get; set; }
        public int Size => Encoding.UTF8.GetByteCount(((object)Value)?.ToString() ?? "");
    }

    public class UpdateRangeData {
        public string JobId { get; set; }
        public byte[] Document { get; set; }
    }

    /// <summary>What the bus delivers to the add-in.</summary>
    public abstract class BusClient {
        public abstract void ValuesUpdated(UpdateValueData data);
        public abstract void RenderRangesUpdated(UpdateRangeData data);
        public abstract void ValuesSent(bool waiting);
        public abstract void ConnectionStateInfo(bool connected);
    }

    public static class SyncStarter {
        public static string ServerDirectory => Settings.RootDirectory + "Server";
        public static BusClient Client { get; private set; }

        public static void Start(BusClient client) {
            Client = client;
            VPLogger.Info("Bus client registered: " + client.GetType().Name);
        }

        /// <summary>Stores a subreport with the server; false when it could not.</summary>
        public static bool UploadSubreport(int jobId, int reportTemplateId, int scenarioId, string filePath) {
            try {
                var folder = Path.Combine(ServerDirectory, "Job" + jobId);
                Directory.CreateDirectory(folder);
                File.Copy(filePath, Path.Combine(folder, $"{reportTemplateId}_{scenarioId}_{Path.GetFileName(filePath)}"));
                return true;
            }
            catch (Exception e) {
                VPLogger.Error(e);
                return false;
            }
        }
    }

    public static class BackgroundUpdate {
        public static MainRibbonShared Ribbon { get; set; }
    }
}

namespace ElbeZo_Office_Plugin_Library.Properties {
    public static class Resources {
        public static System.Drawing.Image Show => new System.Drawing.Bitmap(32, 32); // blank placeholder
        public static string TextConstructingLeftRightPanels => "Constructing the panels...";
    }
}

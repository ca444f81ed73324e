// Stand-in for the maker's library (ElbeZo_Office_Plugin_Library.UI.*): the event aggregator works; the panel
// view models and views are plain, with the members DorveRo overrides or calls; the ribbon's shared handlers only log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.DTO;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.UI.EditPanel.ViewModel;
using ElbeZo_Office_Plugin_Library.UI.Model;
using ElbeZo_Office_Plugin_Library.UI.TreePanel.Model;
using ElbeZo_Office_Plugin_Library.UI.ViewModel;

namespace ElbeZo_Office_Plugin_Library.UI {
    public class EventAggregator {
        public static readonly EventAggregator ev = new EventAggregator();
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        public T GetEvent<T>() where T : new() {
            lock (events) {
                if (!events.TryGetValue(typeof(T), out var e)) events[typeof(T)] = e = new T();
                return (T)e;
            }
        }
    }

    /// <summary>An event of one payload; a subscriber for a job hears only that job's messages.</summary>
    public class PubSubEvent<TPayload> {
        private readonly List<(Action<TPayload> Action, string JobId)> subscribers = new List<(Action<TPayload>, string)>();

        public void Subscribe(Action<TPayload> action, string jobId = null) {
            lock (subscribers) subscribers.Add((action, jobId));
        }

        public void Publish(TPayload payload, string jobId = null) {
            List<(Action<TPayload> Action, string JobId)> targets;
            lock (subscribers) targets = subscribers.Where(s => s.JobId == null || s.JobId == jobId).ToList();
            foreach (var s in targets) s.Action(payload);
        }
    }

    public class ControlInfo {
        public ControlInfo(string id, int count) { ID = id; Count = count; }
        public string ID { get; }
        public int Count { get; }
    }

    public class ControlsChangeMessage : PubSubEvent<ControlInfo> { }
    public class EmptyFieldSelectedMessage : PubSubEvent<FieldBase> { }

    public class TreePanelView : UserControl {
        public TreePanelView(TreePanelViewModel viewModel) { ViewModel = viewModel; }
        public TreePanelViewModel ViewModel { get; }
    }

    public class EditPanelView : UserControl {
        public EditPanelView(EditPanelVM viewModel) { ViewModel = viewModel; }
        public EditPanelVM ViewModel { get; }
    }
}

namespace ElbeZo_Office_Plugin_Library.DTO {
    public class ControlDisplayData {
        public ControlDisplayData(string title, int index, int page) { Title = title; Index = index; Page = page; }
        public string Title { get; }
        public int Index { get; }
        public int Page { get; }
    }
}

namespace ElbeZo_Office_Plugin_Library.UI.Model {
    public class TreeNode<T> {
        public TreeNode(T value) { Value = value; }
        public T Value { get; }
    }
}

namespace ElbeZo_Office_Plugin_Library.UI.TreePanel.Model {
    /// <summary>What the field tree asks of the host application.</summary>
    public abstract class TreePanelModel {
        protected TreePanelModel(string jobId) { JobId = jobId; }
        public string JobId { get; }
        public string CurControlId { get; set; }

        public abstract void SelectControl(string id);
        public abstract void ClearEditPanel();
        public abstract List<string> GetSortedControls(FieldBase field);
        public abstract int GetTotalControls(FieldBase field);
        public abstract void PlaceDragged(VPObject obj);
        public abstract List<ControlDisplayData> GetControlsDisplayData(TreeNode<VPObject> treeNode);
        public abstract void RemoveContentControl(VPObject obj);
        public abstract void ClearTreeSelection(string jobId);
        public abstract void SelectedEmptyNode(TreeNodeViewModel node);
        public abstract EditPanelVM GetEditPanelVM();
        public abstract TreePanelViewModel GetTreePanelVM();
        public abstract void UpdateFieldValue(string jobId);
        public abstract void UpdateFieldInstantly(FieldBase currField);
        public abstract void ReloadQA();
        public abstract void PerformQAOnline();
        public abstract void EnableQAMode(bool enable);
    }
}

namespace ElbeZo_Office_Plugin_Library.UI.ViewModel {
    public class TreeNodeViewModel { }

    public class TreePanelViewModel {
        public TreePanelViewModel(TreePanelModel model) { TreePanelModel = model; }
        public TreePanelModel TreePanelModel { get; }
        public int ControlCount { get; private set; }
        public void Reset(int controlCount) => ControlCount = controlCount;
        public void ClearSelection() => TreePanelModel.CurControlId = "";
    }

    public class EditorModel {
        public FieldBase CurField { get; set; }
    }

    public abstract class ComplianceCheckVM {
        protected ComplianceCheckVM(int jobId, bool load) {
            JobID = jobId;
            if (load) RunCheck(false);
        }

        public int JobID { get; }
        public TreePanelViewModel TreePanel { get; set; }
        public bool CloseTrigger { get; set; }
        public bool LegacyQA { get; set; }
        public void RunCheck(bool sync) => VPLogger.Info($"QA check of job {JobID}" + (sync ? " (synchronised)" : ""));
        public abstract void FixIt(object sender);
        public abstract void SwitchToLegacyQA();
    }
}

namespace ElbeZo_Office_Plugin_Library.UI.EditPanel.ViewModel {
    public class EditorViewModel {
        public EditorModel EditorModel { get; } = new EditorModel();
    }

    /// <summary>What the edit panel asks of the host application.</summary>
    public abstract class EditPanelVM {
        protected EditPanelVM(string jobId) { }
        public EditorViewModel EditorVM { get; } = new EditorViewModel();
        public void Clear() => EditorVM.EditorModel.CurField = null;

        public abstract void SyncQA();
        public abstract bool CheckConnectivity();
        public abstract void UpdateLoadingStatus(bool update, double secs);
        public abstract bool ApplyStyleToSelection(string text, bool replace, string delimiter);
        public abstract void CopyCurrentRangeToClipboard();
        public abstract string GetCurrentContentText(string id);
    }
}

namespace ElbeZo_Office_Plugin_Library.UI.QAWindow.View.Categories {
    public class Category {
        public class Error {
            public string field_id { get; set; }
        }
    }
}

namespace ElbeZo_Office_Plugin_Library.UI.Ribbon {
    /// <summary>The ribbon's state and command handlers; the handlers only log.</summary>
    public class MainRibbonShared {
        public MainRibbonShared(AddInBase addIn) { }

        public bool Online { get; set; }
        public RibbonGroup GrpMain { get; set; }
        public RibbonGroup GrpJobs { get; set; }
        public RibbonGroup Group1 { get; set; }
        public RibbonGroup View { get; set; }
        public RibbonGroup GrpDataActivity { get; set; }
        public RibbonBox JobsBox1 { get; set; }
        public RibbonDropDown CboJobs { get; set; }
        public RibbonDropDown CboScenarios { get; set; }
        public RibbonDropDown CboOffice { get; set; }
        public RibbonDropDown CboValuers { get; set; }
        public RibbonDropDown CboTemplate { get; set; }
        public RibbonButton BtnGetJobs { get; set; }
        public RibbonButton BtnCredentials { get; set; }
        public RibbonButton BtnAbout { get; set; }
        public RibbonButton BtnGenerateReport { get; set; }
        public RibbonButton BtnShowHide { get; set; }
        public RibbonButton BtnOnline { get; set; }
        public RibbonToggleButton BtnQA { get; set; }
        public RibbonButton BtnQASent { get; set; }
        public RibbonButton BtnQAReceive { get; set; }
        public RibbonButton BtnUpdates { get; set; }
        public RibbonMenu MenuStatus { get; set; }
        public RibbonFactory Factory { get; set; }

        public void CheckInternetConnection() => Online = Essential.IsNetworkConnected();
        public void OnReady() => VPLogger.Info("Ribbon ready");
        public void RenameLabels() => VPLogger.Info("RenameLabels");

        /// <summary>Shows the sending (update) or receiving arrow of the data-activity group.</summary>
        public void UpdateLoadingStatus(bool update, double secs) => (update ? BtnQASent : BtnQAReceive).Visible = true;
        public void JobStatusChanged(string jobId, int status) => VPLogger.Info($"JobStatusChanged {jobId} {status}");

        public void BtnCredentials_Click() => VPLogger.Info(nameof(BtnCredentials_Click));
        public void CboJobs_SelectionChanged() => VPLogger.Info(nameof(CboJobs_SelectionChanged));
        public void BtnGetJobs_Click() => VPLogger.Info(nameof(BtnGetJobs_Click));
        public void CboOffice_SelectionChanged() => VPLogger.Info(nameof(CboOffice_SelectionChanged));
        public void CboValuers_SelectionChanged() => VPLogger.Info(nameof(CboValuers_SelectionChanged));
        public void BtnAbout_Click() => VPLogger.Info(nameof(BtnAbout_Click));
        public void GenerateReportClick() => VPLogger.Info(nameof(GenerateReportClick));
        public void CboTemplate_SelectionChanged() => VPLogger.Info(nameof(CboTemplate_SelectionChanged));
        public void CboScenarios_SelectionChanged() => VPLogger.Info(nameof(CboScenarios_SelectionChanged));
        public void BtnQA_Click() => VPLogger.Info(nameof(BtnQA_Click));
        public void BtnShowHide_Click() => VPLogger.Info(nameof(BtnShowHide_Click));
        public void BtnOnline_Click() => VPLogger.Info(nameof(BtnOnline_Click));
        public void BtnUpdates_Click() => VPLogger.Info(nameof(BtnUpdates_Click));
    }
}

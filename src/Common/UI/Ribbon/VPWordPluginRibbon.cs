/*
 * Puts a tab on the Word document ribbon and sends every control event to a MainRibbonShared
 * object, which holds the behaviour. When the ribbon loads, it creates that object, registers it
 * with BackgroundUpdate, hands it every control through FillControls and calls OnReady. It then
 * sets the UI culture, renames the labels and chooses the online state. Every handler dereferences
 * shared, so each one relies on the Load event having run first.
 */
using ElbeZo_Office_Plugin_Library.Common;
using ElbeZo_Office_Plugin_Library.Synchronization;
using ElbeZo_Office_Plugin_Library.UI.Ribbon;
using System.Globalization;
using System;
using System.Windows.Forms;

namespace DorveRo
{
    public partial class MainRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        public MainRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            // InitializeComponent creates every control through this.Factory, which the base
            // constructor set up from the factory passed to it.
            InitializeComponent();
        }

        /// <summary>
        /// Loads the ribbon and setups basic user interface's settings
        /// </summary>
        private void MainRibbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
            //Grab Ribbon CLass
            shared = new MainRibbonShared(Globals.ThisAddIn);
            // BackgroundUpdate gets the shared object before the controls are filled in.
            BackgroundUpdate.Ribbon = shared;
            shared.CheckInternetConnection();
            // Must follow the creation of shared because it assigns into it. It runs before
            // OnReady, so shared already holds the controls when OnReady is called.
            FillControls();
            shared.OnReady();

            try
            {
                // The culture is set before RenameLabels, so any culture-dependent lookup that
                // RenameLabels makes sees the add-in's culture.
                CultureInfo.DefaultThreadCurrentUICulture = Globals.ThisAddIn.GetCurrentCulture();
                shared.RenameLabels();
                // OfflineMode wins over the network check: when it is true, Online is false even
                // on a live connection. Otherwise Online follows IsNetworkConnected. A value that
                // Convert.ToBoolean cannot parse throws and goes to the catch, which skips the
                // Online assignment.
                if (Convert.ToBoolean(Settings.GetSettingItem("OfflineMode")))
                    shared.Online = false;
                else
                    if (ElbeZo_Office_Plugin_Library.Common.Essential.IsNetworkConnected())
                        shared.Online = true;
                    else
                        shared.Online = false;
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the ribbon still loads. Any steps after
                // the failing one in the try block are skipped.
                VPLogger.Error(ex);
            }
        }

        /// <summary>
        /// Handles clicks on the credentials button
        /// </summary>
        private void BtnCredentials_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // This handler and the ones below only forward to the method of the same purpose on
            // shared.
            shared.BtnCredentials_Click();
        }
        private void CboJobs_SelectionChanged(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.CboJobs_SelectionChanged();
        }
        private void BtnGetJobs_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.BtnGetJobs_Click();
        }
        private void CboOffice_SelectionChanged(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.CboOffice_SelectionChanged();
        }
        private void CboValuers_SelectionChanged(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.CboValuers_SelectionChanged();
        }
        private void BtnAbout_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.BtnAbout_Click();
        }

        private void BtnGenerateReport_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.GenerateReportClick();
        }

        private void CboTemplate_SelectionChanged(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.CboTemplate_SelectionChanged();
        }

        private void CboScenarios_SelectionChanged(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.CboScenarios_SelectionChanged();
        }

        private void BtnQA_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.BtnQA_Click();
        }

        private void BtnShowHide_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.BtnShowHide_Click();
        }

        public void BtnOnline_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.BtnOnline_Click();
        }
        /// <summary>
        /// Copies each designer field into the matching property of shared so that it can read and
        /// change the controls. Factory is passed as well, so shared can create ribbon items, for
        /// example for the dynamic MenuStatus menu.
        /// </summary>
        public void FillControls()
        {
            shared.GrpMain = this.grpMain;
            shared.CboJobs = this.cboJobs;
            shared.CboScenarios = this.cboScenarios;
            shared.BtnGetJobs = this.btnGetJobs;
            shared.GrpJobs = this.grpJobs;

            shared.CboOffice = this.cboOffice;
            shared.CboValuers = this.cboValuers;
            shared.JobsBox1 = this.box1;
            shared.Group1 = this.group1;

            shared.BtnCredentials = this.btnCredentials;
            shared.BtnAbout = this.btnAbout;
            shared.BtnGenerateReport = this.btnGenerateReport;
            shared.CboTemplate = this.cboTemplate;
            shared.BtnShowHide = this.btnShowHide;
            shared.View = this.grpView;
            shared.BtnOnline = this.btnOnline;

            shared.BtnQA = this.btnQA;
            shared.GrpDataActivity = this.grpDataActivity;

            shared.BtnQASent = this.btnQASent;
            shared.BtnQAReceive = this.btnQAReceive;

            shared.Factory = this.Factory;
            shared.MenuStatus = this.MenuStatus;
            shared.BtnUpdates = this.BtnUpdates;
        }

        private void BtnUpdates_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            shared.BtnUpdates_Click();
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose and only if one was assigned;
            // the base class is always disposed afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, suspends layout while it nests boxes in groups and groups in the
        /// tab, sets labels, images and handlers, then resumes layout. SizeString sets a
        /// drop-down's width from the sample text. Scenario, template, report, QA and status start
        /// disabled. The data-activity group, the upload and download indicators and the panels
        /// button start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainRibbon));
            this.VPRibbon = this.Factory.CreateRibbonTab();
            this.grpMain = this.Factory.CreateRibbonGroup();
            this.box4 = this.Factory.CreateRibbonBox();
            this.grpJobs = this.Factory.CreateRibbonGroup();
            this.box1 = this.Factory.CreateRibbonBox();
            this.cboOffice = this.Factory.CreateRibbonDropDown();
            this.cboValuers = this.Factory.CreateRibbonDropDown();
            this.separator4 = this.Factory.CreateRibbonSeparator();
            this.box2 = this.Factory.CreateRibbonBox();
            this.cboJobs = this.Factory.CreateRibbonDropDown();
            this.cboScenarios = this.Factory.CreateRibbonDropDown();
            this.cboTemplate = this.Factory.CreateRibbonDropDown();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.grpView = this.Factory.CreateRibbonGroup();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.grpDataActivity = this.Factory.CreateRibbonGroup();
            this.box3 = this.Factory.CreateRibbonBox();
            this.btnGetJobs = this.Factory.CreateRibbonButton();
            this.btnGenerateReport = this.Factory.CreateRibbonButton();
            this.btnQA = this.Factory.CreateRibbonToggleButton();
            this.MenuStatus = this.Factory.CreateRibbonMenu();
            this.btnShowHide = this.Factory.CreateRibbonButton();
            this.btnOnline = this.Factory.CreateRibbonButton();
            this.btnCredentials = this.Factory.CreateRibbonButton();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.btnQASent = this.Factory.CreateRibbonButton();
            this.btnQAReceive = this.Factory.CreateRibbonButton();
            this.BtnUpdates = this.Factory.CreateRibbonButton();
            this.VPRibbon.SuspendLayout();
            this.grpMain.SuspendLayout();
            this.box4.SuspendLayout();
            this.grpJobs.SuspendLayout();
            this.box1.SuspendLayout();
            this.box2.SuspendLayout();
            this.grpView.SuspendLayout();
            this.group1.SuspendLayout();
            this.grpDataActivity.SuspendLayout();
            this.box3.SuspendLayout();
            this.SuspendLayout();
            // 
            // VPRibbon
            // 
            this.VPRibbon.Groups.Add(this.grpMain);
            this.VPRibbon.Groups.Add(this.grpJobs);
            this.VPRibbon.Groups.Add(this.grpView);
            this.VPRibbon.Groups.Add(this.group1);
            this.VPRibbon.Groups.Add(this.grpDataActivity);
            this.VPRibbon.Label = "ElbeZo";
            this.VPRibbon.Name = "VPRibbon";
            // 
            // grpMain
            // 
            this.grpMain.Items.Add(this.box4);
            this.grpMain.Label = "Synchronisation";
            this.grpMain.Name = "grpMain";
            // 
            // box4
            // 
            this.box4.Items.Add(this.btnGetJobs);
            this.box4.Name = "box4";
            // 
            // grpJobs
            // 
            this.grpJobs.Items.Add(this.box1);
            this.grpJobs.Items.Add(this.separator4);
            this.grpJobs.Items.Add(this.box2);
            this.grpJobs.Items.Add(this.separator1);
            this.grpJobs.Items.Add(this.btnGenerateReport);
            this.grpJobs.Items.Add(this.btnQA);
            this.grpJobs.Items.Add(this.MenuStatus);
            this.grpJobs.Label = "Jobs";
            this.grpJobs.Name = "grpJobs";
            // 
            // box1
            // 
            this.box1.BoxStyle = Microsoft.Office.Tools.Ribbon.RibbonBoxStyle.Vertical;
            this.box1.Items.Add(this.cboOffice);
            this.box1.Items.Add(this.cboValuers);
            this.box1.Name = "box1";
            // 
            // cboOffice
            // 
            this.cboOffice.Label = "Offices";
            this.cboOffice.Name = "cboOffice";
            this.cboOffice.SizeString = "wwwwwwwwwwww";
            this.cboOffice.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CboOffice_SelectionChanged);
            // 
            // cboValuers
            // 
            this.cboValuers.Label = "Valuers";
            this.cboValuers.Name = "cboValuers";
            this.cboValuers.SizeString = "wwwwwwwwwwww";
            this.cboValuers.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CboValuers_SelectionChanged);
            // 
            // separator4
            // 
            this.separator4.Name = "separator4";
            // 
            // box2
            // 
            this.box2.BoxStyle = Microsoft.Office.Tools.Ribbon.RibbonBoxStyle.Vertical;
            this.box2.Items.Add(this.cboJobs);
            this.box2.Items.Add(this.cboScenarios);
            this.box2.Items.Add(this.cboTemplate);
            this.box2.Name = "box2";
            // 
            // cboJobs
            // 
            this.cboJobs.Label = "         Job";
            this.cboJobs.Name = "cboJobs";
            this.cboJobs.SizeString = "wwwwwwwwwwwwwwwwwww";
            this.cboJobs.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CboJobs_SelectionChanged);
            // 
            // cboScenarios
            // 
            this.cboScenarios.Enabled = false;
            this.cboScenarios.Label = "Scenario";
            this.cboScenarios.Name = "cboScenarios";
            this.cboScenarios.SizeString = "wwwwwwwwwwwwwwwwwww";
            this.cboScenarios.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CboScenarios_SelectionChanged);
            // 
            // cboTemplate
            // 
            this.cboTemplate.Enabled = false;
            this.cboTemplate.Label = "Template";
            this.cboTemplate.Name = "cboTemplate";
            this.cboTemplate.SizeString = "wwwwwwwwwwwwwwwwwww";
            this.cboTemplate.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CboTemplate_SelectionChanged);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // grpView
            // 
            this.grpView.Items.Add(this.btnShowHide);
            this.grpView.Label = "View";
            this.grpView.Name = "grpView";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnOnline);
            this.group1.Items.Add(this.btnCredentials);
            this.group1.Items.Add(this.btnAbout);
            this.group1.Label = "Settings";
            this.group1.Name = "group1";
            // 
            // grpDataActivity
            // 
            this.grpDataActivity.Items.Add(this.box3);
            this.grpDataActivity.Label = "Data Activity";
            this.grpDataActivity.Name = "grpDataActivity";
            this.grpDataActivity.Visible = false;
            // 
            // box3
            // 
            this.box3.Items.Add(this.btnQASent);
            this.box3.Items.Add(this.btnQAReceive);
            this.box3.Items.Add(this.BtnUpdates);
            this.box3.Name = "box3";
            // 
            // btnGetJobs
            // 
            this.btnGetJobs.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnGetJobs.Image = ((System.Drawing.Image)(resources.GetObject("btnGetJobs.Image")));
            this.btnGetJobs.Label = "Refresh";
            this.btnGetJobs.Name = "btnGetJobs";
            this.btnGetJobs.ShowImage = true;
            this.btnGetJobs.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnGetJobs_Click);
            // 
            // btnGenerateReport
            // 
            this.btnGenerateReport.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnGenerateReport.Enabled = false;
            this.btnGenerateReport.Image = ((System.Drawing.Image)(resources.GetObject("btnGenerateReport.Image")));
            this.btnGenerateReport.Label = "Generate Report";
            this.btnGenerateReport.Name = "btnGenerateReport";
            this.btnGenerateReport.ShowImage = true;
            this.btnGenerateReport.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnGenerateReport_Click);
            // 
            // btnQA
            // 
            this.btnQA.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnQA.Enabled = false;
            this.btnQA.Image = global::DorveRo.Properties.Resources.QA;
            this.btnQA.Label = "QA";
            this.btnQA.Name = "btnQA";
            this.btnQA.ShowImage = true;
            this.btnQA.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnQA_Click);
            // 
            // MenuStatus
            // 
            this.MenuStatus.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.MenuStatus.Dynamic = true;
            this.MenuStatus.Enabled = false;
            this.MenuStatus.Image = global::DorveRo.Properties.Resources.status;
            this.MenuStatus.Label = "Status";
            this.MenuStatus.Name = "MenuStatus";
            this.MenuStatus.ShowImage = true;
            // 
            // btnShowHide
            // 
            this.btnShowHide.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnShowHide.Image = ((System.Drawing.Image)(resources.GetObject("btnShowHide.Image")));
            this.btnShowHide.Label = "Panels";
            this.btnShowHide.Name = "btnShowHide";
            this.btnShowHide.ShowImage = true;
            this.btnShowHide.Visible = false;
            this.btnShowHide.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnShowHide_Click);
            // 
            // btnOnline
            // 
            this.btnOnline.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnOnline.Image = ((System.Drawing.Image)(resources.GetObject("btnOnline.Image")));
            this.btnOnline.Label = "Online";
            this.btnOnline.Name = "btnOnline";
            this.btnOnline.ShowImage = true;
            this.btnOnline.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnOnline_Click);
            // 
            // btnCredentials
            // 
            this.btnCredentials.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCredentials.Image = ((System.Drawing.Image)(resources.GetObject("btnCredentials.Image")));
            this.btnCredentials.Label = "Credentials";
            this.btnCredentials.Name = "btnCredentials";
            this.btnCredentials.ShowImage = true;
            this.btnCredentials.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnCredentials_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAbout.Image = ((System.Drawing.Image)(resources.GetObject("btnAbout.Image")));
            this.btnAbout.Label = "About";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ShowImage = true;
            this.btnAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnAbout_Click);
            // 
            // btnQASent
            // 
            this.btnQASent.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnQASent.Image = global::DorveRo.Properties.Resources.Loading_0;
            this.btnQASent.Label = "⬆";
            this.btnQASent.Name = "btnQASent";
            this.btnQASent.ShowImage = true;
            this.btnQASent.Visible = false;
            // 
            // btnQAReceive
            // 
            this.btnQAReceive.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnQAReceive.Image = global::DorveRo.Properties.Resources.Loading_0;
            this.btnQAReceive.Label = "⬇";
            this.btnQAReceive.Name = "btnQAReceive";
            this.btnQAReceive.ShowImage = true;
            this.btnQAReceive.Visible = false;
            // 
            // BtnUpdates
            // 
            this.BtnUpdates.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.BtnUpdates.Image = ((System.Drawing.Image)(resources.GetObject("BtnUpdates.Image")));
            this.BtnUpdates.Label = "Pending";
            this.BtnUpdates.Name = "BtnUpdates";
            this.BtnUpdates.ShowImage = true;
            this.BtnUpdates.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnUpdates_Click);
            // 
            // MainRibbon
            // 
            this.Name = "MainRibbon";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.VPRibbon);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.MainRibbon_Load);
            this.VPRibbon.ResumeLayout(false);
            this.VPRibbon.PerformLayout();
            this.grpMain.ResumeLayout(false);
            this.grpMain.PerformLayout();
            this.box4.ResumeLayout(false);
            this.box4.PerformLayout();
            this.grpJobs.ResumeLayout(false);
            this.grpJobs.PerformLayout();
            this.box1.ResumeLayout(false);
            this.box1.PerformLayout();
            this.box2.ResumeLayout(false);
            this.box2.PerformLayout();
            this.grpView.ResumeLayout(false);
            this.grpView.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.grpDataActivity.ResumeLayout(false);
            this.grpDataActivity.PerformLayout();
            this.box3.ResumeLayout(false);
            this.box3.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set in MainRibbon_Load and null until that event runs.
        /// </summary>
        internal MainRibbonShared shared;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab VPRibbon;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpMain;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox box4;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpJobs;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox box1;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown cboOffice;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown cboValuers;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator4;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox box2;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown cboJobs;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown cboScenarios;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown cboTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpView;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        /// <summary>
        /// Hidden at start; only shared, which receives it in FillControls, can show it.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpDataActivity;
        internal Microsoft.Office.Tools.Ribbon.RibbonBox box3;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnGetJobs;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnGenerateReport;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnQA;
        /// <summary>
        /// Marked Dynamic so its items can change at runtime.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu MenuStatus;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnShowHide;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnOnline;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCredentials;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnQASent;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnQAReceive;
        /// <summary>
        /// Wired to BtnUpdates_Click and passed to shared, like the other buttons.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BtnUpdates;
    }
}

/*
 * Prepares rendered Word documents for the add-in and sends subreports back. LoadRenderFile
 * creates a new document from a file and marks it IsReOpenDoc=false. LoadRenderFileVariables then
 * converts older formats, shows the ribbon tab, builds the side panels on the add-in's dispatcher,
 * and steps the active window through header and main-document views while toggling
 * SkipAllElbeZoEvents. PrepareSubreport reads the job, template and scenario IDs from document
 * variables, saves a copy under a GUID name through AutoSave, uploads it, and sets cancel when the
 * upload fails. SilentSave is raised only around that save and is cleared again at the end of
 * loading.
 */
using System;
using Microsoft.Office.Interop.Word;
using ElbeZo_Office_Plugin_Library.Common;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Text;
using System.Xml;
using System.Windows;
using System.IO;
using ElbeZo_Office_Plugin_Library.Synchronization;

using ElbeZo_Office_Plugin_Library.Properties;

namespace DorveRo.Common
{
    public static class RenderDataSetLoaderMin
    {

        /// <summary>
        /// Documents with CompatibilityMode below 15 are converted. Any error while activating or
        /// converting is ignored, so loading continues.
        /// </summary>
        public static void LoadRenderFileVariables(Document currentWordDoc, int jobId, int scenarioId, int reportTemplateId)
        {
            Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type = WdViewType.wdPrintView;
            try
            {
                if (currentWordDoc != null)
                {
                    currentWordDoc.Activate();
                    if (currentWordDoc.CompatibilityMode < 15)
                    {
                        currentWordDoc.Convert();
                    }
                }
            }
            catch (Exception)
            {

            }


            MainRibbon ribbon = Globals.Ribbons.MainRibbon;
            ribbon.Tabs[0].RibbonUI.ActivateTab("VPRibbon");
            ribbon.btnShowHide.Visible = true;
            ribbon.btnShowHide.Image = Resources.Show;
            Globals.ThisAddIn.Application.StatusBar = Resources.TextConstructingLeftRightPanels;

            // Dispatcher.Invoke runs the panel setup on the dispatcher's thread and waits for it
            // to finish before the view changes below.
            Globals.ThisAddIn.Dispatcher.Invoke(() =>
            {
                Globals.ThisAddIn.SetupPanels(currentWordDoc, jobId, reportTemplateId, currentWordDoc.ActiveWindow);


            });

            //Disable: Skip ElbeZo Events
            DocumentHelper.SetProperties(currentWordDoc, "SkipAllElbeZoEvents", "false");

            // The property is written false, then true, and false again after the view changes
            // below, so its stored value ends as false.
            DocumentHelper.SetProperties(currentWordDoc, "SkipAllElbeZoEvents", "true");

            // If the window is split, the second pane is closed so that later calls act on a
            // single pane.
            if (Globals.ThisAddIn.Application.ActiveWindow.View.SplitSpecial != WdSpecialPane.wdPaneNone)
            {
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Close();
            }
            if (Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type == WdViewType.wdNormalView || Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type == WdViewType.wdOutlineView)
            {
                Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type = WdViewType.wdPrintView;
            }
            // The page header is visited and the view then returns to the main document, each step
            // only in print view. After each seek, print view is set again on the pane or, when
            // the window is split, on the whole window.
            if (Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type == WdViewType.wdPrintView)
                Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.SeekView = WdSeekView.wdSeekCurrentPageHeader;

            if (Globals.ThisAddIn.Application.ActiveWindow.View.SplitSpecial == WdSpecialPane.wdPaneNone)
            {
                Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type = WdViewType.wdPrintView;
            }
            else
            {
                Globals.ThisAddIn.Application.ActiveWindow.View.Type = WdViewType.wdPrintView;
            }

            if (Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type == WdViewType.wdPrintView)
                Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.SeekView = WdSeekView.wdSeekMainDocument;

            if (Globals.ThisAddIn.Application.ActiveWindow.View.SplitSpecial == WdSpecialPane.wdPaneNone)
            {
                Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Type = WdViewType.wdPrintView;
            }
            else
            {
                Globals.ThisAddIn.Application.ActiveWindow.View.Type = WdViewType.wdPrintView;
            }

            //Disable: Skip ElbeZo Events
            DocumentHelper.SetProperties(currentWordDoc, "SkipAllElbeZoEvents", "false");

            Globals.ThisAddIn.SilentSave = false;
        }

        /// <summary>
        /// Documents.Add treats the path as a template, so the result is a new unsaved document
        /// based on the file, not the file itself opened.
        /// </summary>
        public static Document LoadRenderFile(string renderFilePath)
        {
            object FilePath = renderFilePath;
            Document newDoc;

            newDoc = Globals.ThisAddIn.Application.Documents.Add(ref FilePath);
            DocumentHelper.SetProperties(newDoc, "IsReOpenDoc", "false");
            return newDoc;
        }

        /// <summary>
        /// Reads the IDs from variables named exactly ReportTemplateID, JobID and ScenarioID; any
        /// that is missing stays 0. With JobID 0 the method returns without touching cancel.
        /// Otherwise cancel becomes true when UploadSubreport returns false. An exception is
        /// published and leaves cancel as passed in.
        /// </summary>
        public static void PrepareSubreport(Document currentWordDoc, ref bool cancel)
        {
            try
            {
                int jobId = 0;
                int reportTemplateId = 0;
                int scenarioId = 0;

                foreach (Variable var in currentWordDoc.Variables)
                {
                    switch (var.Name)
                    {
                        case "ReportTemplateID":
                            reportTemplateId = Utils.ConvertToInt(var.Value);
                            break;
                        case "JobID":
                            jobId = Utils.ConvertToInt(var.Value);
                            break;
                        case "ScenarioID":
                            scenarioId = Utils.ConvertToInt(var.Value);
                            break;
                    }
                }
                if (jobId == 0) return;
                // SilentSave is set only while the copy is being saved.
                Globals.ThisAddIn.SilentSave = true;
                var newFilePath = AutoSave(currentWordDoc, "UploadDocuments");
                Globals.ThisAddIn.SilentSave = false;
                cancel = !SyncStarter.UploadSubreport(jobId, reportTemplateId, scenarioId, newFilePath);
            }
            catch (Exception ex)
            {
                ExceptionPublisher.PublishEx(ex);
            }
        }

        /// <summary>
        /// Builds the folder by plain string concatenation, so RootDirectory must end with a
        /// separator for folder to become a subfolder; with root R\ and folder UploadDocuments the
        /// copy goes to R\UploadDocuments\&lt;guid&gt;.docx. A fresh GUID per call keeps names from
        /// colliding. Errors are published, not thrown, and an error before the path is built
        /// returns an empty string.
        /// </summary>
        public static string AutoSave(Document currentDocument, string folder)
        {
            string docFolderPath = ElbeZo_Office_Plugin_Library.Common.Settings.RootDirectory + folder;
            if (!Directory.Exists(docFolderPath))
            {
                Directory.CreateDirectory(docFolderPath);
            }

            string fullPath = "";

            try
            {
                //Save a copy in the directory
                if (!Directory.Exists(docFolderPath))
                {
                    Directory.CreateDirectory(docFolderPath);
                }
                string fileName = Guid.NewGuid().ToString();
                docFolderPath = Path.Combine(docFolderPath, fileName);
                fullPath = docFolderPath + ".docx";
                currentDocument.SaveAs(fullPath);
            }
            catch (Exception ex)
            {
                ExceptionPublisher.PublishEx(ex);
            }
            return fullPath;
        }

    }
}

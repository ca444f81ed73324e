/*
 * Checks that the running host has started the add-in with Word and one ribbon, that the ribbon
 * loads its tab, groups, images and offline state, and that ribbon controls reach their shared
 * handlers. The tests read the shared Host objects instead of building their own.
 */
using System.Linq;
using ElbeZo_Office_Plugin_Library.Synchronization;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace DorveRo.Tests {
    public class StartTests {
        [Fact]
        public void RuntimeStartsTheAddInWithWordAndItsRibbon() {
            Assert.Same(Host.AddIn, Globals.ThisAddIn);
            Assert.Same(Host.Word, Globals.ThisAddIn.Application);
            // Single() throws unless the add-in holds exactly one ribbon, so this line also checks
            // the ribbon count.
            Assert.Same(Host.AddIn.Ribbons.Single(), Host.Ribbon);
            Assert.Same(Host.Ribbon, Globals.Ribbons.MainRibbon);
            Assert.NotNull(Globals.Ribbons.MainRibbon.shared);
            Assert.IsType<Common.WordClient>(SyncStarter.Client);
        }

        [Fact]
        public void RibbonLoadsItsTabImagesAndOfflineState() {
            MainRibbon ribbon = Host.Ribbon;
            RibbonTab tab = ribbon.Tabs.Single();
            Assert.Equal("ElbeZo", tab.Label);
            // The group labels must match in this order.
            Assert.Equal(new[] { "Synchronisation", "Jobs", "View", "Settings", "Data Activity" }, tab.Groups.Select(g => g.Label));
            Assert.NotNull(ribbon.btnGetJobs.Image);
            Assert.NotNull(ribbon.btnQA.Image);
            Assert.Same(ribbon.btnQA, ribbon.shared.BtnQA);
            Assert.False(ribbon.shared.Online); // the shipped settings have OfflineMode true
        }

        [Fact]
        public void EachKindOfControlReachesItsSharedHandler() {
            MainRibbon ribbon = Host.Ribbon;
            // Each action is checked straight away, before the next action changes the last log
            // line.
            ribbon.btnGetJobs.PerformClick();
            Assert.EndsWith("BtnGetJobs_Click", Host.LastLogLine);
            ribbon.btnQA.PerformClick();
            Assert.EndsWith("BtnQA_Click", Host.LastLogLine);
            ribbon.cboTemplate.PerformSelectionChanged();
            Assert.EndsWith("CboTemplate_SelectionChanged", Host.LastLogLine);
        }
    }
}

// Stand-in for the VSTO ribbon (Microsoft.Office.Tools.Ribbon): the controls that the ribbon designer creates,
// and Perform* methods through which a host plays the user's clicks.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon {
    /// <summary>
    /// Controls are plain property holders kept in lists, and their events fire only when a host
    /// calls a Perform method; a toggle button flips Checked before its Click handlers run. Each
    /// RibbonBase adds itself to its factory's list as it is built, so GetRibbon and
    /// AddInBase.Ribbons find ribbons in construction order.
    /// </summary>
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; }
    }

    public class RibbonUIEventArgs : EventArgs {
        public RibbonUIEventArgs(IRibbonUI ribbonUI) { RibbonUI = ribbonUI; }
        public IRibbonUI RibbonUI { get; }
    }

    public enum RibbonBoxStyle { Horizontal, Vertical }

    public abstract class RibbonComponent {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public IRibbonUI RibbonUI { get; internal set; }
        // Layout is Office's business: nothing to do here.
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public abstract class RibbonControl : RibbonComponent {
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public RibbonControlSize ControlSize { get; set; }
    }

    public class RibbonTab : RibbonComponent {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonBox : RibbonControl {
        public RibbonBoxStyle BoxStyle { get; set; }
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonSeparator : RibbonControl { }

    public class RibbonMenu : RibbonControl {
        public bool Dynamic { get; set; }
    }

    public class RibbonButton : RibbonControl {
        public event RibbonControlEventHandler Click;
        public virtual void PerformClick() => Click?.Invoke(this, new RibbonControlEventArgs(this));
    }

    public class RibbonToggleButton : RibbonButton {
        public bool Checked { get; set; }
        public override void PerformClick() {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public class RibbonDropDown : RibbonControl {
        public string SizeString { get; set; }
        public event RibbonControlEventHandler SelectionChanged;
        public void PerformSelectionChanged() => SelectionChanged?.Invoke(this, new RibbonControlEventArgs(this));
    }

    public class RibbonFactory {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();
        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonBox CreateRibbonBox() => new RibbonBox();
        public RibbonDropDown CreateRibbonDropDown() => new RibbonDropDown();
        public RibbonSeparator CreateRibbonSeparator() => new RibbonSeparator();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonToggleButton CreateRibbonToggleButton() => new RibbonToggleButton();
        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();
    }

    public abstract class RibbonBase : Component {
        protected RibbonBase(RibbonFactory factory) {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public event RibbonUIEventHandler Load;
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }

        /// <summary>Office shows the ribbon: each tab gets the ribbon UI, then Load is raised.</summary>
        internal void OnLoad(IRibbonUI ribbonUI) {
            foreach (var tab in Tabs) tab.RibbonUI = ribbonUI;
            Load?.Invoke(this, new RibbonUIEventArgs(ribbonUI));
        }
    }

    public abstract class RibbonCollectionBase {
        private readonly RibbonFactory factory;
        protected RibbonCollectionBase(RibbonFactory factory) { this.factory = factory; }
        protected T GetRibbon<T>() where T : RibbonBase => factory.Ribbons.OfType<T>().FirstOrDefault();
    }

    /// <summary>The ribbon as Office shows it: the tab that is active.</summary>
    public class RibbonUI : IRibbonUI {
        public string ActiveTab { get; private set; }
        /// <summary>
        /// Here ActivateTab only stores the ID in ActiveTab; in Office it switches the displayed
        /// ribbon to that tab.
        /// </summary>
        public void ActivateTab(string ControlID) => ActiveTab = ControlID;
    }
}

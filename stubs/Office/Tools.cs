// Stand-in for the VSTO runtime (Microsoft.Office.Tools, Microsoft.Office.Tools.Word): it loads an add-in as
// Office does, on a UI thread of its own with a message loop: the add-in's Initialize, the RibbonBase classes
// of its assembly and their Load, then Startup; Stop raises Shutdown and ends that thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools {
    /// <summary>
    /// Start blocks its caller until the add-in thread has finished loading, then returns the
    /// add-in or rethrows the failure wrapped in a TargetInvocationException. The ribbons are
    /// shared through the ApplicationFactory, whose RibbonFactory each constructed RibbonBase
    /// joins. Stop runs synchronously on the add-in's thread, so Shutdown handlers finish before it
    /// returns.
    /// </summary>
    public abstract class AddInBase {
        private readonly IServiceProvider host;
        private readonly Word.ApplicationFactory factory;
        private SynchronizationContext ui;

        protected AddInBase(Word.ApplicationFactory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier) {
            this.factory = factory;
            host = serviceProvider;
        }

        /// <summary>The ribbons that the host loaded for the add-in.</summary>
        public IReadOnlyList<RibbonBase> Ribbons => factory.GetRibbonFactory().Ribbons;

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() => OnStartup();
        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
        protected T GetHostItem<T>(Type type, string primaryCookie) => (T)host.GetService(type);

        /// <summary>Loads the add-in of an assembly into a host application, as Office does at its start.</summary>
        public static AddInBase Start(Assembly assembly, Interop.Word.Application host) {
            AddInBase addIn = null;
            Exception failure = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() => {
                try {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    var type = assembly.GetTypes().Single(t => t.IsSubclassOf(typeof(AddInBase)));
                    addIn = (AddInBase)Activator.CreateInstance(type, new Word.ApplicationFactory(), host);
                    addIn.ui = SynchronizationContext.Current;
                    addIn.Initialize();
                    foreach (var ribbonType in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(RibbonBase)) && !t.IsAbstract)) {
                        Activator.CreateInstance(ribbonType);
                    }
                    var ribbonUI = new RibbonUI();
                    foreach (var ribbon in addIn.Ribbons) {
                        ribbon.OnLoad(ribbonUI);
                    }
                    addIn.FinishInitialization();
                }
                catch (Exception e) {
                    failure = e;
                }
                ready.Set();
                if (failure == null) System.Windows.Forms.Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            if (failure != null) throw new TargetInvocationException(failure);
            return addIn;
        }

        /// <summary>Unloads the add-in, as Office does when it closes.</summary>
        public void Stop() => ui.Send(_ => {
            OnShutdown();
            System.Windows.Forms.Application.ExitThread();
        }, null);
    }

    public class CustomTaskPane {
        internal CustomTaskPane(UserControl control, string title, object window) {
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; }
        public string Title { get; }
        public object Window { get; }
        public bool Visible { get; set; }
        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;
    }

    public class CustomTaskPaneCollection : List<CustomTaskPane> {
        public CustomTaskPane Add(UserControl control, string title, object window) {
            var pane = new CustomTaskPane(control, title, window);
            Add(pane);
            return pane;
        }
    }
}

namespace Microsoft.Office.Tools.Word {
    public class ApplicationFactory {
        private readonly RibbonFactory ribbons = new RibbonFactory();
        public RibbonFactory GetRibbonFactory() => ribbons;
    }
}

// Stand-in for Microsoft Word's object model (Microsoft.Office.Interop.Word); Word does not run here.
// A document is in-memory text; its content controls and the selection are ranges over it, and an edit
// moves the ranges after it. Only the members that DorveRo calls, plus what a host needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word {
    /// <summary>
    /// Each document is one string plus a list of tracked ranges. Replace rewrites the string and
    /// shifts every other tracked range, so content controls and the selection move with edits.
    /// Ranges from Content or Selection.Range are untracked snapshots. Enter and exit events fire
    /// only from Select, and SaveAs writes the bare text.
    /// </summary>
    public enum WdInformation { wdActiveEndPageNumber = 3 }
    public enum WdViewType { wdNormalView = 1, wdOutlineView = 2, wdPrintView = 3 }
    public enum WdSeekView { wdSeekMainDocument = 0, wdSeekCurrentPageHeader = 9 }
    public enum WdSpecialPane { wdPaneNone = 0 }
    public enum WdContentControlType { wdContentControlRichText = 0, wdContentControlText = 1 }

    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void DocumentEvents2_ContentControlOnEnterEventHandler(ContentControl ContentControl);
    public delegate void DocumentEvents2_ContentControlOnExitEventHandler(ContentControl ContentControl, ref bool Cancel);
    public delegate void DocumentEvents2_ContentControlBeforeDeleteEventHandler(ContentControl OldContentControl, bool InUndoRedo);

    public class Application : IServiceProvider {
        public Application() { Documents = new Documents(this); }
        public Documents Documents { get; }
        public Document ActiveDocument { get; internal set; }
        public Window ActiveWindow => ActiveDocument?.ActiveWindow;
        public Selection Selection => ActiveDocument?.Selection;
        public string StatusBar { get; set; }
        public MsoLanguageID Language { get; set; } = MsoLanguageID.msoLanguageIDEnglishUS;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;

        internal bool BeforeSave(Document doc) {
            bool saveAsUI = false, cancel = false;
            DocumentBeforeSave?.Invoke(doc, ref saveAsUI, ref cancel);
            return !cancel;
        }

        object IServiceProvider.GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }

    public class Documents : IEnumerable<Document> {
        private readonly Application app;
        private readonly List<Document> open = new List<Document>();
        internal Documents(Application app) { this.app = app; }

        /// <summary>A new document; with a file's path, it holds that file's text.</summary>
        public Document Add(ref object Template) {
            var path = Template as string;
            // Word makes an unsaved document based on the template; this stub loads the file's
            // text as the content and takes its path as FullName.
            var doc = new Document(app, path == null ? "" : File.ReadAllText(path)) { FullName = path };
            open.Add(doc);
            doc.Activate();
            return doc;
        }

        public IEnumerator<Document> GetEnumerator() => open.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface _Document {
        Variables Variables { get; }
        object CustomDocumentProperties { get; }
    }

    public class Document : _Document {
        internal string Text;
        internal readonly List<Range> Ranges = new List<Range>();
        private ContentControl entered;

        internal Document(Application app, string text) {
            Application = app;
            Text = text;
            ContentControls = new ContentControls(this);
            Selection = new Selection(this);
            ActiveWindow = new Window();
        }

        public Application Application { get; }
        public string FullName { get; internal set; }
        public Variables Variables { get; } = new Variables();
        public object CustomDocumentProperties { get; } = new DocumentProperties();
        public ContentControls ContentControls { get; }
        public Selection Selection { get; }
        public Window ActiveWindow { get; }
        public Range Content => new Range(this, 0, Text.Length);
        public int CompatibilityMode { get; private set; } = 15;

        public event DocumentEvents2_ContentControlOnEnterEventHandler ContentControlOnEnter;
        public event DocumentEvents2_ContentControlOnExitEventHandler ContentControlOnExit;
        public event DocumentEvents2_ContentControlBeforeDeleteEventHandler ContentControlBeforeDelete;

        public void Activate() => Application.ActiveDocument = this;
        public void Convert() => CompatibilityMode = 15;

        /// <summary>Word asks its DocumentBeforeSave handlers first; unless one cancels, the text is written.</summary>
        public void SaveAs(object FileName) {
            if (Application.BeforeSave(this)) {
                File.WriteAllText((string)FileName, Text);
                FullName = (string)FileName;
            }
        }

        /// <summary>Replaces [start, end) with text: the edited range ends after the new text, later ranges move.</summary>
        internal void Replace(int start, int end, string text, Range edited) {
            if (ContentControls.Any(c => c.LockContents && c.Range == edited))
                throw new System.Runtime.InteropServices.COMException("The contents of this content control are locked.");
            Text = Text.Substring(0, start) + text + Text.Substring(end);
            foreach (var r in Ranges.Where(r => r != edited)) {
                bool empty = r.Start == r.End;
                r.Start = Map(r.Start, true, empty, start, end, text.Length);
                r.End = Map(r.End, false, empty, start, end, text.Length);
            }
            edited.End = start + text.Length;
        }

        private static int Map(int q, bool isStart, bool empty, int a, int b, int length) {
            if (q < a || (q == a && a < b)) return q;
            if (q > b || (q == b && a < b)) return q + length - (b - a);
            if (a == b) return isStart && empty ? q : q + length; // text typed at q: an empty range takes it in
            return isStart ? a : a + length;
        }

        /// <summary>Moves the selection; leaving or entering a content control raises its events.</summary>
        internal void Select(int start, int end) {
            Selection.Range_.Start = start;
            Selection.Range_.End = end;
            var now = ContentControls.FirstOrDefault(c => c.Range.Start <= start && end <= c.Range.End);
            if (now == entered) return;
            bool cancel = false;
            // Any Cancel a handler sets is ignored here, and the selection still leaves the
            // control; in Word, Cancel set to true keeps it inside.
            if (entered != null) ContentControlOnExit?.Invoke(entered, ref cancel);
            entered = now;
            if (now != null) ContentControlOnEnter?.Invoke(now);
        }

        internal void Delete(ContentControl control) {
            ContentControlBeforeDelete?.Invoke(control, false);
            ContentControls.Remove(control);
            Ranges.Remove(control.Range);
            if (entered == control) entered = null;
        }
    }

    public class Range {
        private readonly Document doc;
        internal Range(Document doc, int start, int end) { this.doc = doc; Start = start; End = end; }

        public int Start { get; internal set; }
        public int End { get; internal set; }
        public int NoProofing { get; set; }
        public string Text { get => doc.Text.Substring(Start, End - Start); set => doc.Replace(Start, End, value ?? "", this); }
        public void InsertAfter(string Text) => doc.Replace(End, End, Text, this);
        /// <summary>
        /// Type is ignored, and the page is one plus the form feeds before End, where Word reports
        /// the page from its layout.
        /// </summary>
        public object get_Information(WdInformation Type) => 1 + doc.Text.Take(End).Count(c => c == '\f');
    }

    public class Selection {
        private readonly Document doc;
        internal readonly Range Range_;
        internal Selection(Document doc) { this.doc = doc; Range_ = new Range(doc, 0, 0); doc.Ranges.Add(Range_); }

        /// <summary>
        /// This snapshot is not added to the tracked ranges, so unlike a Word range it does not
        /// move when text before it changes.
        /// </summary>
        public Range Range => new Range(doc, Range_.Start, Range_.End);
        public void SetRange(int Start, int End) => doc.Select(Start, End);
    }

    public class ContentControl {
        private static int lastId = 1000;
        private readonly Document doc;
        internal ContentControl(Document doc, Range range) { this.doc = doc; Range = range; }

        public string ID { get; } = (++lastId).ToString();
        public Range Range { get; }
        public string Title { get; set; }
        public string Tag { get; set; }
        public bool LockContentControl { get; set; }
        public bool LockContents { get; set; }
        public Application Application => doc.Application;
        /// <summary>
        /// LockContentControl is not checked here, while Word will not delete a control that has it
        /// set.
        /// </summary>
        public void Delete(bool DeleteContents = false) {
            if (DeleteContents) Range.Text = "";
            doc.Delete(this);
        }
    }

    public class ContentControls : IEnumerable<ContentControl> {
        private readonly Document doc;
        private readonly List<ContentControl> controls = new List<ContentControl>();
        internal ContentControls(Document doc) { this.doc = doc; }

        public int Count => controls.Count;
        /// <summary>
        /// Type is ignored and not kept on the control.
        /// </summary>
        public ContentControl Add(WdContentControlType Type, ref object Range) {
            var at = (Range)Range;
            var range = new Range(doc, at.Start, at.End);
            doc.Ranges.Add(range);
            var control = new ContentControl(doc, range);
            controls.Add(control);
            return control;
        }
        internal void Remove(ContentControl control) => controls.Remove(control);
        public IEnumerator<ContentControl> GetEnumerator() => controls.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Variable {
        public string Name { get; internal set; }
        public string Value { get; set; }
    }

    public class Variables : IEnumerable<Variable> {
        private readonly List<Variable> variables = new List<Variable>();
        public int Count => variables.Count;
        public Variable Add(string Name, object Value) {
            var v = new Variable { Name = Name, Value = Value?.ToString() };
            variables.Add(v);
            return v;
        }
        public IEnumerator<Variable> GetEnumerator() => variables.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Custom document properties: Office hands them out late-bound, so callers use reflection.</summary>
    public class DocumentProperties {
        private readonly List<DocumentProperty> properties = new List<DocumentProperty>();
        public int Count => properties.Count;
        public DocumentProperty this[int Index] => properties[Index - 1];
        public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value) {
            var p = new DocumentProperty { Name = Name, Value = Value };
            properties.Add(p);
            return p;
        }
    }

    public class DocumentProperty {
        public string Name { get; internal set; }
        public object Value { get; set; }
    }

    public class Window {
        public Window() { ActivePane = new Pane(View); }
        public View View { get; } = new View();
        public Pane ActivePane { get; }
        public Pane[] Panes => new[] { null, ActivePane }; // Word counts panes from 1
    }

    public class Pane {
        internal Pane(View view) { View = view; }
        public View View { get; }
        public void Close() => View.SplitSpecial = WdSpecialPane.wdPaneNone;
    }

    public class View {
        public WdViewType Type { get; set; } = WdViewType.wdNormalView;
        public WdSeekView SeekView { get; set; }
        public WdSpecialPane SplitSpecial { get; internal set; }
    }
}

// Stand-in for the maker's library (ElbeZo_Office_Plugin_Library.Model): a report field of a job.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ElbeZo_Office_Plugin_Library.UI;

namespace ElbeZo_Office_Plugin_Library.Model {
    public class VPObject {
        public string ID { get; set; }
    }

    public class FieldBase : VPObject {
        public FieldBase() {
            Controls.CollectionChanged += ControlsChanged;
        }

        public FieldBase(FieldBase other) : this() {
            ID = other.ID;
            JobID = other.JobID;
            FieldId = other.FieldId;
            Table = other.Table;
            FieldName = other.FieldName;
            FriendlyFieldName = other.FriendlyFieldName;
            KeyId = other.KeyId;
            Value = other.Value;
            AssociatedInWordsField = other.AssociatedInWordsField;
        }

        public string JobID { get; set; }
        public string FieldId { get; set; }
        public string Table { get; set; }
        public string FieldName { get; set; }
        public string FriendlyFieldName { get; set; }
        public string KeyId { get; set; }
        public string Value { get; set; }
        public bool HasContent { get; set; }
        public bool SpellCheck { get; set; }
        public string CurrentContentControlId { get; set; }
        public FieldBase AssociatedInWordsField { get; set; }
        /// <summary>The IDs of the field's content controls.</summary>
        public ObservableCollection<string> Controls { get; } = new ObservableCollection<string>();

        public void RemoveControl(string id) => Controls.Remove(id);

        public virtual void ControlsChanged(object sender, NotifyCollectionChangedEventArgs args) {
            EventAggregator.ev.GetEvent<ControlsChangeMessage>().Publish(new ControlInfo(ID, Controls.Count), JobID);
        }
    }
}

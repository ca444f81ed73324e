/*
 * Keeps the Word content controls attached to one field and reports every change to them. Adding
 * or removing goes through the observable collection, whose change handler publishes the field ID
 * and control count for the field's job. HasContent tracks whether any control remains.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Office.Interop.Word;
using ElbeZo_Office_Plugin_Library.Model;
using ElbeZo_Office_Plugin_Library.UI;

namespace DorveRo.Models {
    public class Field : FieldBase {
        public ObservableCollection<ContentControl> Controls { get; }

        public Field(FieldBase fieldBase) : base(fieldBase) {
            Controls = new ObservableCollection<ContentControl>();
            Controls.CollectionChanged += ControlsChanged;
        }

        public void AddControl(ContentControl control) {
            Controls.Add(control);
            // The collection event has already been published by the time HasContent is set.
            HasContent = true;
        }

        public void RemoveControl(ContentControl control) {
            // The match is by ID, not by reference. If nothing matches, Remove(null) changes
            // nothing. SingleOrDefault throws if two entries share the ID.
            Controls.Remove(Controls.SingleOrDefault(i => i.ID == control.ID));

            if (Controls.Count == 0) {
                HasContent = false;
            }
        }

        public override void ControlsChanged(object sender, NotifyCollectionChangedEventArgs args) {
            EventAggregator.ev.GetEvent<ControlsChangeMessage>().Publish(new ControlInfo(ID, Controls.Count), JobID);
        }
    }
}

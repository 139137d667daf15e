/*
 * Holds one pen template of a binding group: a display name, the name given to pens made from it,
 * and the data-source binding. Name, PenName and Binding edits are handed to UndoHelper together
 * with a setter lambda, and each lambda raises PropertyChanged and marks the template dirty.
 * Saving writes the name, pen name, binding and the validity computed at save time. A loaded
 * template has no owner until Owner is assigned, and until then IsValid returns the stored flag.
 * The validation service is reached through the owner group's own owner, so both links must be set
 * for a live check.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// A pen binding template of a binding group: the name of the pen it makes and its data
    /// source. At runtime pens are added from these templates.
    /// </summary>
    [Serializable]
    public sealed class BindingForPen : ISerializable, ICloneable, IDirtyState, INotifyPropertyChanged
    {
        /// <summary>
        /// Not written by GetObjectData, so each construction, including deserialization, produces
        /// a fresh Guid.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private string _name;
        private string _penName;
        private PenSourceInfo _binding;
        /// <summary>
        /// Only set by the deserialization constructor, so a template built in code reports false
        /// until it passes through save and load.
        /// </summary>
        private bool _validated;
        [NonSerialized]
        private BindingGroup _owner;
        [NonSerialized]
        private bool _isDirty;

        public BindingForPen(BindingGroup owner, PenSourceInfo binding)
        {
            _owner = owner;
            _binding = binding;
            // With no binding the name falls back to a resource string, otherwise it is the
            // binding's text; the pen name starts equal to it.
            _name = binding == null ? Strings.BindingForPen_Name : binding.ToString();
            _penName = _name;
            // A newly built template counts as unsaved.
            _isDirty = true;
        }

        /// <summary>
        /// Called by the formatter; _owner stays null and _isDirty false because neither is stored.
        /// </summary>
        public BindingForPen(SerializationInfo info, StreamingContext context)
        {
            _name = info.GetString("Name");
            _penName = info.GetString("PenName");
            _binding = (PenSourceInfo)info.GetValue("Binding", typeof(PenSourceInfo));
            _validated = info.GetBoolean("Validated");
        }

        /// <summary>
        /// Written with the result of the validation where the template was saved, so a remote
        /// client that cannot check the binding itself shows that result.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", _name);
            info.AddValue("PenName", _penName);
            info.AddValue("Binding", _binding);
            // Writes IsValid rather than _validated, so a live validation result replaces the
            // stored one whenever a service is reachable at save time.
            info.AddValue("Validated", IsValid);
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Identifies the binding while it is loaded (a new one each load; not saved).</summary>
        [Browsable(false)]
        public Guid Id
        {
            get { return _id; }
        }

        [LCategory("Category_Basic"), LDisplayName("BindingForPen_Name"), LDescription("BindingForPen_Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Skipping equal values keeps a no-op assignment from raising PropertyChanged or
                // marking the template dirty.
                if (_name == value)
                    return;
                UndoHelper.SetUndoProperty("Name", Strings.BindingForPen_Name, this, _name, value, v => { _name = v; NotifyPropertyChanged("Name"); });
            }
        }

        [LCategory("Category_Basic"), LDisplayName("BindingForPen_PenName"), LDescription("BindingForPen_PenName")]
        public string PenName
        {
            get { return _penName; }
            set
            {
                if (_penName == value)
                    return;
                UndoHelper.SetUndoProperty("PenName", Strings.BindingForPen_PenName, this, _penName, value, v => { _penName = v; NotifyPropertyChanged("PenName"); });
            }
        }

        [LCategory("Category_Basic"), LDisplayName("BindingForPen_Binding"), LDescription("BindingForPen_Binding")]
        [Editor(typeof(UITypeEditors.PenSourceInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PenSourceInfo Binding
        {
            get { return _binding; }
            set
            {
                // There is no equality check here, so assigning the current binding again still
                // goes through UndoHelper.
                UndoHelper.SetUndoProperty("Binding", Strings.BindingForPen_Binding, this, _binding, value, v => { _binding = v; NotifyPropertyChanged("Binding"); });
            }
        }

        [Browsable(false)]
        public string FullName
        {
            get { return _name; }
        }

        [Browsable(false)]
        public BindingGroup Owner
        {
            get { return _owner; }
            // Assigning the owner neither raises PropertyChanged nor marks the template dirty.
            set { _owner = value; }
        }

        /// <summary>
        /// The binding checked by the chart's validation service (the local project, or the
        /// stored result on a remote client).
        /// </summary>
        [Browsable(false)]
        public bool IsValid
        {
            get
            {
                // Example: with Owner set but Owner.Owner not an IServiceProvider, provider is
                // null, service is null, and the stored _validated value is returned.
                var provider = _owner == null ? null : _owner.Owner as IServiceProvider;
                var service = provider == null ? null : provider.GetService(typeof(IBindingSourceValidationService)) as IBindingSourceValidationService;
                return service == null ? _validated : service.IsValid(this);
            }
        }

        /// <summary>
        /// The validation result stored with the template.
        /// </summary>
        [Browsable(false)]
        public bool Validated
        {
            get { return _validated; }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public object Clone()
        {
            // The clone keeps the same Id and Owner as the source.
            var clone = (BindingForPen)MemberwiseClone();
            // Handlers are dropped so the clone's changes do not reach the source's subscribers.
            clone.PropertyChanged = null;
            // The binding is copied through its own Clone so editing one template's binding leaves
            // the other's unchanged.
            clone._binding = _binding == null ? null : (PenSourceInfo)_binding.Clone();
            clone._isDirty = true;
            return clone;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // The dirty flag is set before handlers run, so a handler that reads IsDirty sees
            // true.
            _isDirty = true;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

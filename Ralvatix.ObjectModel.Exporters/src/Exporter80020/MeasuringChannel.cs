/*
 * Holds one exported channel: the located attribute and history group whose values are read, its
 * code and description, and how samples are fitted to intervals. It saves through either the
 * runtime serializer or the custom serializer, which use separate formats, and neither one saves
 * the MeasuringPoint back-reference. Setters reject changes while the owning point is read-only
 * and ignore unchanged values; any other change raises PropertyChanged and marks the channel
 * dirty. Bindings are resolved against Context, the exporter object reached through point,
 * consumer and model, so a detached channel has no context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    /// <summary>
    /// A measuring channel of a measuring point: the history pen (an attribute and its history settings
    /// group) whose values the exporter writes, with the channel's code and description.
    /// </summary>
    [Serializable]
    public sealed class MeasuringChannel : ISerializable, ICustomSerializable, INotifyPropertyChanged, IDirtyState, ICloneable, IReadOnlyState,
        IClipboardBoundObject
    {
        private const int Version = 1;

        private AttributeDescriptorLocator _locator;
        private string _historyGroupName;
        private string _code;
        private string _description;
        private PointInIntervalIfMany _pointInIntervalIfMany;
        /// <summary>
        /// A new channel defaults to Previuos for intervals with no sample, and
        /// PointInIntervalIfMany starts at the zero value of its enum.
        /// </summary>
        private PointInIntervalIfNone _pointInIntervalIfNone = PointInIntervalIfNone.Previuos;
        private bool _isDirty;

        public MeasuringChannel()
        {
        }

        public MeasuringChannel(SerializationInfo info, StreamingContext context)
        {
            // All six entries are read by name, and the names must match those that GetObjectData
            // writes.
            _locator = info.GetValue<AttributeDescriptorLocator>("Locator");
            _historyGroupName = info.GetValue<string>("HistoryGroupName");
            _code = info.GetValue<string>("Code");
            _description = info.GetValue<string>("Description");
            _pointInIntervalIfMany = info.GetValue<PointInIntervalIfMany>("PointInIntervalIfMany");
            _pointInIntervalIfNone = info.GetValue<PointInIntervalIfNone>("PointInIntervalIfNone");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Locator", _locator);
            info.AddValue("HistoryGroupName", _historyGroupName);
            info.AddValue("Code", _code);
            info.AddValue("Description", _description);
            info.AddValue("PointInIntervalIfMany", _pointInIntervalIfMany);
            info.AddValue("PointInIntervalIfNone", _pointInIntervalIfNone);
        }

        #region ICustomSerializable
        public void Serialize(ICustomSerializer serializer)
        {
            // Write order must match Deserialize exactly.
            serializer.Write(Version);
            serializer.Write(_locator);
            serializer.Write(_historyGroupName);
            serializer.Write(_code);
            serializer.Write(_description);
            // Enums are stored as their int values, so renumbering either enum changes what saved
            // data means.
            serializer.Write((int)_pointInIntervalIfMany);
            serializer.Write((int)_pointInIntervalIfNone);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // The stored version is compared with Version before any field is read.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            _locator = deserializer.ReadRegisteregObject<AttributeDescriptorLocator>();
            _historyGroupName = deserializer.ReadString();
            _code = deserializer.ReadString();
            _description = deserializer.ReadString();
            _pointInIntervalIfMany = (PointInIntervalIfMany)deserializer.ReadInt32();
            _pointInIntervalIfNone = (PointInIntervalIfNone)deserializer.ReadInt32();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Measuring point of the channel.
        /// </summary>
        [Browsable(false)]
        public MeasuringPoint MeasuringPoint { get; set; }

        /// <summary>
        /// Locator of the attribute whose history the channel exports.
        /// </summary>
        [Browsable(false)]
        public AttributeDescriptorLocator Locator
        {
            get { return _locator; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // The static Equals handles null on either side, so clearing a locator that is
                // already unset does nothing.
                if (Equals(_locator, value))
                    return;
                _locator = value;
                OnPropertyChanged(nameof(Locator));
                // BindingName is derived from the locator, so its change is raised too; both
                // notifications set the dirty flag.
                OnPropertyChanged(nameof(BindingName));
            }
        }

        [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringChannel_BindingName)),
            LDescription(nameof(Strings.Property_MeasuringChannel_BindingName_Description))]
        public string BindingName
        {
            // Shows the locator's hint path relative to the exporter. An unbound channel shows an
            // empty string, and a detached channel passes a null context.
            get { return _locator == null ? string.Empty : _locator.GetHintPath(Context); }
        }

        /// <summary>
        /// Shows whether the binding is set and found from the exporter.
        /// </summary>
        [Browsable(false)]
        public Image IsBindingValid
        {
            get
            {
                // There are three states: no binding, a binding found from Context, or a binding
                // that is not found.
                if (_locator == null)
                    return LocatorAdapter.EmptyLocator;
                return _locator.CheckValid(Context) ? LocatorAdapter.ValidLocator : LocatorAdapter.InvalidLocator;
            }
        }

        [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringChannel_HistoryGroup)),
            LDescription(nameof(Strings.Property_MeasuringChannel_HistoryGroup_Description))]
        public string HistoryGroupName
        {
            get { return _historyGroupName; }
            set
            {
                // Read-only is checked before the equality test, so even assigning the current
                // value is rejected on a read-only channel.
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_historyGroupName == value)
                    return;
                _historyGroupName = value;
                OnPropertyChanged(nameof(HistoryGroupName));
            }
        }

        [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringChannel_Code)),
            LDescription(nameof(Strings.Property_MeasuringChannel_Code_Description))]
        public string Code
        {
            get { return _code; }
            set
            {
                // Code and Description are written as the code and desc attributes of the exported
                // measuringchannel element.
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_code == value)
                    return;
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringChannel_Description)),
            LDescription(nameof(Strings.Property_MeasuringChannel_Description_Description))]
        public string Description
        {
            get { return _description; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_description == value)
                    return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringChannel_PointInIntervalIfMany)),
            LDescription(nameof(Strings.Property_MeasuringChannel_PointInIntervalIfMany_Description))]
        public PointInIntervalIfMany PointInIntervalIfMany
        {
            get { return _pointInIntervalIfMany; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_pointInIntervalIfMany == value)
                    return;
                _pointInIntervalIfMany = value;
                OnPropertyChanged(nameof(PointInIntervalIfMany));
            }
        }

        [LCategory(nameof(Strings.Exporter_Basic)), LDisplayName(nameof(Strings.Property_MeasuringChannel_PointInIntervalIfNone)),
            LDescription(nameof(Strings.Property_MeasuringChannel_PointInIntervalIfNone_Description))]
        public PointInIntervalIfNone PointInIntervalIfNone
        {
            get { return _pointInIntervalIfNone; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (_pointInIntervalIfNone == value)
                    return;
                _pointInIntervalIfNone = value;
                OnPropertyChanged(nameof(PointInIntervalIfNone));
            }
        }

        /// <summary>
        /// The exporter object the binding is resolved from, when the channel is in a model.
        /// </summary>
        private object Context
        {
            get
            {
                // Any missing link in the chain gives null, which BindingName, IsBindingValid and
                // the settings builder pass on as the context.
                if (MeasuringPoint == null || MeasuringPoint.Consumer == null || MeasuringPoint.Consumer.Exporter == null)
                    return null;
                return MeasuringPoint.Consumer.Exporter.Owner;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Removes the channel from its measuring point.
        /// </summary>
        public void Delete()
        {
            // A detached channel is left as it is.
            if (MeasuringPoint != null)
                MeasuringPoint.MeasuringChannels.Remove(this);
        }

        /// <summary>
        /// The channel's binding as the pen selection dialog edits it.
        /// </summary>
        public HistoryItemSettingsBuilder CreateHistoryItemSettingsBuilder()
        {
            var builder = new HistoryItemSettingsBuilder
            {
                HistoryGroup = _historyGroupName,
                PointInIntervalIfMany = _pointInIntervalIfMany,
                PointInIntervalIfNone = _pointInIntervalIfNone,
                Context = Context
            };
            // The builder takes no empty binding: a channel without one gives a builder without one.
            if (_locator != null)
                builder.Locator = _locator;
            return builder;
        }
        #endregion

        #region IClipboardBoundObject
        public void OnDeserialization(object sender)
        {
            // A channel holds no children to bind back after it is pasted.
        }
        #endregion

        #region ICloneable
        public object Clone()
        {
            // The shallow copy shares the locator object with the original. The Locator setter
            // replaces the reference, so assigning a binding to one channel does not change the
            // other.
            var result = (MeasuringChannel)MemberwiseClone();
            // The copy belongs to no point until it is added to one, and notifies no subscriber of
            // the original.
            result.PropertyChanged = null;
            result.IsReadOnlyChanged = null;
            result.MeasuringPoint = null;
            // The clone starts clean whatever the state of the original.
            result._isDirty = false;
            return result;
        }
        #endregion

        #region IDirtyState
        [Browsable(false)]
        public bool IsDirty
        {
            // Only this channel's own changes count; it holds nothing below it to track.
            get { return _isDirty; }
            set { _isDirty = value; }
        }
        #endregion

        #region IReadOnlyState
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        /// <summary>
        /// A channel with no measuring point is never read-only.
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            // Read-only state follows the measuring point.
            get { return MeasuringPoint != null && MeasuringPoint.IsReadOnly; }
        }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            // No single property is locked; locking comes only from IsReadOnly.
            return false;
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null test and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
            // The flag is set even when no one is listening.
            _isDirty = true;
        }
        #endregion
    }
}

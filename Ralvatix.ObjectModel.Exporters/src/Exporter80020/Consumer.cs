/*
 * Holds one consumer's name, INN and its measuring-point collection, which it owns and hands
 * itself to as owner. It has two persistence paths: .NET `ISerializable` with named values, where
 * the collection is re-linked in `OnDeserialization` after the whole graph is built, and a custom
 * versioned stream. Property setters refuse changes while the owning exporter is read-only,
 * validate the value, and on a real change raise `PropertyChanged` and mark the object dirty.
 * `IsDirty` combines the object's own flag with the collection's flag. `Clone` yields a detached
 * copy with its own point collection and no subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.Exporters.VerificationService;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    [Serializable]
    public sealed class Consumer : ISerializable, IDeserializationCallback, ICustomSerializable, INotifyPropertyChanged, IDirtyState, ICloneable, IReadOnlyState
    {
        /// <summary>
        /// Written first in the custom stream and compared with the read value through
        /// `Constraints.CheckVersion` before any other field is read.
        /// </summary>
        private const int Version = 1;

        string _name;
        string _inn;
        MeasuringPointCollection _measuringPoints;

        bool _isDirty;

        [Browsable(false)]
        public Exporter80020Model Exporter { get; set; }

        /// <summary>
        /// `Exporter` stays null here, so `IsReadOnly` is false until an exporter is assigned.
        /// </summary>
        public Consumer()
        {
            _measuringPoints = new MeasuringPointCollection(this, new List<MeasuringPoint>());
        }

        /// <summary>
        /// `Exporter` is not restored and `_isDirty` starts false.
        /// </summary>
        public Consumer(SerializationInfo info, StreamingContext context)
        {
            _name  = info.GetValue<string> ("Name");
            _inn   = info.GetValue <string>("INN");

            // Data without a "MeasuringPoints" entry loads with an empty collection.
            _measuringPoints = new MeasuringPointCollection(this, info.GetValueOrDefault("MeasuringPoints", new List<MeasuringPoint>()));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue ("Name",                 _name);
            info.AddValue ("INN",                  _inn);
            // Stored as a plain `List`, the same type the deserialization constructor reads back.
            info.AddValue ("MeasuringPoints",      new List<MeasuringPoint>(_measuringPoints));
        }

        public void OnDeserialization(object sender)
        {
            // Runs only after the entire object graph has been deserialized, so the points are
            // fully built when `UpdateOwner` is called.
            _measuringPoints.UpdateOwner();
        }

        public void Serialize(ICustomSerializer serializer)
        {
            // The write order (version, name, INN, points) must match the read order in
            // `Deserialize`.
            serializer.Write(Version);

            serializer.Write(_name);
            serializer.Write(_inn);

            serializer.WriteCollection(_measuringPoints);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            _name  = deserializer.ReadString();
            _inn   = deserializer.ReadString();

            // Points are read into a temporary list, then wrapped with this consumer as owner.
            var measuringPoints = new List<MeasuringPoint>();
            deserializer.ReadCollection(measuringPoints);

            _measuringPoints = new MeasuringPointCollection(this, measuringPoints);
        }

        [LCategory("Exporter_Basic")]
        [LDisplayName("Property_Consumer_Name")]
        [LDescription("Property_Consumer_Name_Description")]
        public string Name
{
            get { return _name; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // Checks run in order: read-only, then non-empty, then a length of 1 to 250, so a
                // 251-character name throws.
                Constraints.CheckNotNullOrEmpty(value, Strings.Property_Consumer_Name);
                Constraints.CheckBounds(value.Length, 1, 250, Strings.Property_Consumer_Name);

                // The equality test comes after validation, so assigning the current value still
                // throws when read-only, but it raises no event.
                if (_name == value) return;
                _name = value;

                OnPropertyChanged(nameof(Name));
            }
        }

        [LCategory("Exporter_Basic")]
        [LDisplayName("Property_Consumer_INN")]
        [LDescription("Property_Consumer_INN_Description")]
        public string INN
        {
            get { return _inn; }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                Constraints.CheckNotNullOrEmpty(value, Strings.Property_Consumer_INN);

                // The message names the exporter's owner and the current `Name`; with `Exporter`
                // unset, the first format argument is null.
                if (!ExporterVerificationHelper.VerifyInn(value))
                    throw new ArgumentException(string.Format(Strings.Exporter80020_ConsumerInnNotValid,
                                                              Exporter?.Owner.Name, Name),
                                                              Strings.Property_Consumer_INN);

                if (_inn == value) return;
                _inn = value;

                OnPropertyChanged(nameof(INN));
            }
        }

        [Browsable(false)]
        public MeasuringPointCollection MeasuringPoints { get { return _measuringPoints; } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// `_isDirty` is set even when there are no subscribers.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            _isDirty = true;
        }

        [Browsable(false)]
        public bool IsDirty
        {
            get
            {
                return _isDirty || MeasuringPoints.IsDirty;
            }
            set
            {
                // Setting true marks only this object's flag, while setting false also clears the
                // collection's flag.
                _isDirty = value;
                if (!value) MeasuringPoints.IsDirty = false;
            }
        }

        public object Clone()
        {
            // `MemberwiseClone` copies the `Exporter` reference, so the clone shares its read-only
            // state.
            var clone = (Consumer)MemberwiseClone();

            clone.PropertyChanged  = null;
            clone.IsReadOnlyChanged = null;

            // The deep-cloned points get the clone as owner, leaving the original's collection
            // untouched.
            clone._measuringPoints = new MeasuringPointCollection(clone, _measuringPoints.DeepClone());

            // Clearing both flags makes a fresh clone start clean.
            clone.IsDirty = false;

            return clone;
        }

        public event PropertyChangedEventHandler IsReadOnlyChanged;

        [Browsable(false)]
        public bool IsReadOnly => Exporter != null && Exporter.IsReadOnly;

        /// <summary>
        /// No individual property reports itself read-only; only the whole-object `IsReadOnly`
        /// applies.
        /// </summary>
        public bool GetPropertyReadOnlyState(string propertyName)
        {
            return false;
        }
    }
}

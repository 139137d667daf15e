/*
 * Root model of the exporter: a consumer collection owned by the model and attached to an
 * `Exporter80020Object` through `Owner`. It persists the consumers through .NET serialization or a
 * custom versioned stream. After either binary or clipboard deserialization it calls `UpdateOwner`
 * on the collection. Its dirty state merges its own flag with the collection's, and clearing it
 * propagates down to the collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    [Serializable]
    public sealed class Exporter80020Model :
                                                ISerializable,
                                                IDeserializationCallback,
                                                ICustomSerializable,
                                                ICloneable,
                                                INotifyPropertyChanged,
                                                IDirtyState,
                                                IReadOnlyState,
                                                IClipboardBoundObject
    {
        private const int Version = 1;

        ConsumerCollection _consumers;

        bool _isDirty;

        [Browsable(false)]
        public string Name => Owner != null ? Owner.Name : string.Empty;
        [Browsable(false)]
        public Exporter80020Object Owner { get; set; }

        /// <summary>
        /// Both events start with an empty handler, so they are non-null after construction;
        /// `Clone` sets them to null on the copy.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event PropertyChangedEventHandler IsReadOnlyChanged = delegate { };

        public Exporter80020Model()
        {
            _consumers = new ConsumerCollection(this, new List<Consumer>());
            IsReadOnly = false;
        }

        /// <summary>
        /// Neither `Owner` nor `IsReadOnly` is restored here; `IsReadOnly` keeps its default of
        /// false.
        /// </summary>
        public Exporter80020Model(SerializationInfo info, StreamingContext context)
        {
            _consumers = new ConsumerCollection(this, info.GetValueOrDefault("Consumers", new List<Consumer>()));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Consumers", new List<Consumer>(_consumers));
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            _consumers.UpdateOwner();
        }

        /// <summary>
        /// Explicit implementation lets the clipboard callback coexist with the same-named
        /// `IDeserializationCallback` method; both do the same re-linking.
        /// </summary>
        void IClipboardBoundObject.OnDeserialization(object sender)
        {
            _consumers.UpdateOwner();
        }

        public void Serialize(ICustomSerializer serializer)
        {
            // The version must be written before the collection, mirroring the read order in
            // `Deserialize`.
            serializer.Write(Version);
            
            serializer.WriteCollection(_consumers);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            
            var consumers = new List<Consumer>();
            deserializer.ReadCollection(consumers);
            // The freshly read consumers are wrapped with this model as owner.
            _consumers = new ConsumerCollection(this, consumers);
        }

        public object Clone()
        {
            // The copy shares `Owner` and `IsReadOnly`, and unlike `Consumer.Clone`, `_isDirty` is
            // copied unchanged rather than reset.
            var clone = (Exporter80020Model)MemberwiseClone();

            clone.PropertyChanged   = null;
            clone.IsReadOnlyChanged = null;

            // Consumers are deep-cloned into a new collection owned by the clone, so edits to the
            // copy leave the original's consumers alone.
            clone._consumers = new ConsumerCollection(clone, _consumers.DeepClone());

            return clone;
        }

        [Browsable(false)]
        public bool IsDirty
        {
            get
            {
                return _isDirty || _consumers.IsDirty;
            }
            set
            {
                _isDirty = value;
                // Clearing also resets the collection's flag, while setting true marks only the
                // model itself.
                if (!_isDirty)
                {
                    _consumers.IsDirty = false;
                }
            }
        }

        [Browsable(false)]
        public bool IsReadOnly { get; private set; }

        [Browsable(false)]
        public ConsumerCollection Consumers => _consumers;

        /// <summary>
        /// Every property is reported as writable individually.
        /// </summary>
        public bool GetPropertyReadOnlyState(string propertyName) => false;
    }
}

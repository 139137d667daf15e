using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Base of the web-service model items without a name: keeps the owner, the dirty flag and the
    /// change notifications, takes read-only state and undo policy from the owner, and writes its
    /// own version number in the custom stream.
    /// </summary>
    [Serializable]
    public abstract class WebNamelessItemBase : INamelessModelItem, ISerializable, IDeserializationCallback, ICustomSerializable, ICloneable
    {
        private const int Version = 1;

        [NonSerialized]
        protected INamelessModelItem m_Owner;

        [NonSerialized]
        protected bool m_IsDirty;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        protected WebNamelessItemBase()
        { }

        protected WebNamelessItemBase(INamelessModelItem owner)
        {
            m_Owner = owner;
        }

        protected WebNamelessItemBase(SerializationInfo info, StreamingContext context)
        { }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        { }

        protected WebNamelessItemBase(ICustomDeserializer deserializer)
        {
            DeserializeImpl(deserializer);
        }

        public virtual void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(Version);
        }

        public virtual void Deserialize(ICustomDeserializer deserializer)
        {
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        public virtual void OnDeserialization(object sender)
        { }

        /// <summary>
        /// The owner is set by the owning collection or object; it is not serialized.
        /// </summary>
        [Browsable(false)]
        public virtual INamelessModelItem Owner
        {
            get { return m_Owner; }
            protected internal set { m_Owner = value; }
        }

        [Browsable(false)]
        public virtual UndoPolicy UndoPolicy
        {
            get { return m_Owner != null ? m_Owner.UndoPolicy : null; }
        }

        [Browsable(false)]
        public virtual bool IsDirty
        {
            get { return m_IsDirty; }
            set { m_IsDirty = value; }
        }

        [Browsable(false)]
        public virtual bool IsReadOnly
        {
            get { return m_Owner != null && m_Owner.IsReadOnly; }
        }

        public virtual bool GetPropertyReadOnlyState(string propertyName)
        {
            return IsReadOnly;
        }

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            m_IsDirty = true;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyIsReadOnlyChanged()
        {
            var handler = IsReadOnlyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("IsReadOnly"));
        }

        /// <summary>
        /// Undo text of a property change: the object's kind and the property's display name.
        /// </summary>
        protected static string FormatProperty(string objectName, string propertyName)
        {
            return string.Format("{0}.{1}", objectName, propertyName);
        }

        /// <summary>
        /// Shallow copy with no event handlers linked.
        /// </summary>
        public virtual object Clone()
        {
            var ret = (WebNamelessItemBase)MemberwiseClone();
            ret.PropertyChanged = null;
            ret.IsReadOnlyChanged = null;
            return ret;
        }
    }
}

/*
 * Stores the item's name on top of WebNamelessItemBase and reads its owner as an IModelItemOwner.
 * The name is saved in two ways: as "Name_Value" in standard serialization, and in the custom
 * stream after the base data as this class's version number followed by the name. FullName joins
 * the owner's full name and this name with a dot.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Base of the named web-service model items: adds the name, the full name under the owner and
    /// the owner as an <see cref="IModelItemOwner"/>.
    /// </summary>
    [Serializable]
    public abstract class WebItemBase : WebNamelessItemBase, IModelItem
    {
        /// <summary>
        /// The custom stream carries this number, and DeserializeImpl checks it against the one
        /// read back through Constraints.CheckVersion.
        /// </summary>
        private const int Version = 1;

        protected string m_Name;

        protected WebItemBase()
        { }

        protected WebItemBase(INamelessModelItem owner, string name)
            : base(owner)
        {
            m_Name = name;
        }

        protected WebItemBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData.
            m_Name = info.GetString("Name_Value");
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Name_Value", m_Name);
        }

        protected WebItemBase(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The base constructor has already read its version, so the next values are this
            // class's version and then the name, in the order Serialize writes them.
            DeserializeImpl(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_Name);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_Name = deserializer.ReadString();
        }

        [Browsable(false)]
        public new virtual IModelItemOwner Owner
        {
            // An owner that is not an IModelItemOwner reads as null here, so FullName is then just
            // Name.
            get { return m_Owner as IModelItemOwner; }
            protected internal set { m_Owner = value; }
        }

        [Browsable(false)]
        public virtual string Name
        {
            get { return m_Name; }
            set
            {
                // Assigning the current value raises no event and does not set the dirty flag.
                if (value == m_Name)
                    return;
                m_Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Browsable(false)]
        public virtual string FullName
        {
            // Example: owner full name "Group1" and Name "Tag" give "Group1.Tag". A null or empty
            // owner full name gives "Tag".
            get { return Owner != null && !string.IsNullOrEmpty(Owner.FullName) ? Owner.FullName + "." + Name : Name; }
        }

        [Browsable(false)]
        public virtual bool IsVisibleName
        {
            get { return true; }
        }
    }
}

/*
 * Abstract base for web items that own child items, adding a version stamp to custom serialization
 * and default child hooks that do nothing. Serialize writes the base data and then Version.
 * Reading goes through either the deserializer constructor or Deserialize, which read the base
 * data first and then check the stored Int32 against Version, so writer and reader must keep this
 * order. Derived owners override the naming and child-change methods to supply real behaviour.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    [Serializable]
    public abstract class WebItemOwnerBase : WebItemBase, IModelItemOwner, IChildNameProvider
    {
        /// <summary>
        /// Written as an Int32 right after the base data; on read the stored number is passed with
        /// this value to Constraints.CheckVersion.
        /// </summary>
        private const int Version = 1;

        protected WebItemOwnerBase()
        { }

        protected WebItemOwnerBase(IModelItemOwner owner, string name)
            : base(owner, name)
        { }

        protected WebItemOwnerBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        protected WebItemOwnerBase(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Runs after the base constructor has read its part of the stream, so the next Int32
            // is this class's version stamp.
            DeserializeImpl(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            DeserializeImpl(deserializer);
        }

        private void DeserializeImpl(ICustomDeserializer deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        /// <summary>
        /// Default returns an empty string instead of a generated name, and ContainsChildItemName
        /// below reports every name as free.
        /// </summary>
        public virtual string CreateChildItemName<T>(string baseName) where T : IModelItem
        {
            return string.Empty;
        }

        public virtual bool ContainsChildItemName<T>(string name) where T : IModelItem
        {
            return false;
        }

        /// <summary>
        /// These hooks let derived owners react to child property and collection changes; here they
        /// do nothing.
        /// </summary>
        protected internal virtual void OnChildItemPropertyChanged<T>(T item, PropertyChangedEventArgs args) where T : IModelItem { }

        protected internal virtual void OnChildItemsCollectionChanging<T>(T item, CollectionChangeAction action) where T : IModelItem { }

        protected internal virtual void OnChildItemsCollectionChanged<T>(T item, CollectionChangeAction action) where T : IModelItem
        { }
    }
}

/*
 * Describes a tag that stays read-only: IsReadOnly is fixed at true, the TagBinder setter throws,
 * and GetPropertyReadOnlyState reports TagBinder as locked. The runtime SerializationInfo path
 * only delegates to TagDescriptor. In the custom format, Serialize writes the base data and then
 * an Int32 version, which the private deserializing constructor reads back in the same order. Load
 * rebuilds an instance from an ICustomDeserializer through that constructor.
 */
using System;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using SPerm = System.Security.Permissions;
using System.Runtime.Serialization;

namespace Ralvatix.Connectors.SQLConnector
{
    [Serializable]
    internal sealed class SQLSystemTagDescriptor : TagDescriptor
    {
        #region Constants
        /// <summary>
        /// Written after the base data and compared by CheckVersion against the value read back
        /// from a stream.
        /// </summary>
        private const int Version = 1; 
        #endregion

        #region Creator
        public SQLSystemTagDescriptor(string name, TagDescriptorType type)
            : base(name, type)
        {
        }
        #endregion

        #region Constructors
        private SQLSystemTagDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);
        }
        private SQLSystemTagDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Read only after base(deserializer) has consumed the base fields, matching the order
            // Serialize writes them.
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);
        }
        #endregion
        
        #region Serializing
        [SPerm.SecurityPermission(SPerm.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion

        #region Properties
        public override TagBinder TagBinder 
        {
            get { return base.TagBinder; }
            // Every assignment throws, so the binder stays whatever TagDescriptor holds.
            set { throw new InvalidOperationException(Strings.NotSupported_ReadOnly); }
        }
        public override string Name
        {
            get { return base.Name; }
            set
            {
                // Assigning the current name returns early, and "System" skips the read-only
                // check; no branch writes base.Name, so the name never changes here.
                if (base.Name.Equals(value))
                    return;
                if (value != "System")
                    Constraints.CheckNotIsReadOnly(IsReadOnly, "Name");
            }
        }
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Deserializing
        public static object Load(ICustomDeserializer deserializer)
        {
            return new SQLSystemTagDescriptor(deserializer);
        }
        #endregion

        #region Methods
        public override bool GetPropertyReadOnlyState(string name)
        {
            // Only "TagBinder" is forced read-only here; every other name, e.g. "Name", falls
            // through to the base rule.
            if (name.Equals("TagBinder"))
                return true;
            return base.GetPropertyReadOnlyState(name);
        } 
        #endregion

        #region ICustomSerializable Members

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // Must stay after base.Serialize, since the deserializing constructor reads the
            // version last.
            serializer.Write(Version);
        }

        #endregion
    }
}

/*
 * Describes an SQL tag whose name is fixed once created: assigning a different name throws, while
 * reassigning the same name does nothing. The custom format is the base TagDescriptor data plus a
 * trailing Int32 version, which the protected deserializing constructor reads back and checks;
 * Load wraps that constructor as a factory. The class is unsealed and its constructors are
 * protected, so subclasses can reuse both deserialization paths.
 */
using System;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Connectors.SQLConnector.Resources;
using SPerm = System.Security.Permissions;
using System.Runtime.Serialization;

namespace Ralvatix.Connectors.SQLConnector
{
    [Serializable]
    internal class SQLTagDescriptor : TagDescriptor
    {

        #region Constants

        private const int Version = 1;

        #endregion

        #region Creator

        public SQLTagDescriptor(string name,TagDescriptorType type)
            : base(name, type)
        {
        }

        #endregion

        #region Constructors

        protected SQLTagDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);
        }

        protected SQLTagDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Read after the base fields, in the order Serialize writes them; CheckVersion
            // compares it against Version.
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
        public override string Name
        {
            get { return base.Name; }
            set
            {
                // String != compares by value, so setting "Pump1" on a tag named "Pump1" is a
                // no-op, while "Pump2" throws ArgumentException.
                if (value != base.Name)
                    throw new ArgumentException(Strings.NotSupported_ReadOnly, "Name");
            }
        }
        #endregion

        #region Methods

        #region Deserializing

        public static object Load(ICustomDeserializer deserializer)
        {
            return new SQLTagDescriptor(deserializer);
        }

        #endregion

        #endregion

        #region ICustomSerializable Members

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }

        #endregion
    }
}

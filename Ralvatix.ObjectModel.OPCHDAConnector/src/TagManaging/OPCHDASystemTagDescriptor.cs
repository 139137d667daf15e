/*
 * Describes a system tag whose custom serialization writes the base fields first and then a
 * version number, and reads them back in the same order.
 */
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TagManaging;
using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.OPCHDAConnector.TagManaging
{
    [Serializable]
    sealed class OPCHDASystemTagDescriptor : TagDescriptor
    {
        internal OPCHDASystemTagDescriptor(string name, TagDescriptorType type) : base(name, type)
        { }

        public OPCHDASystemTagDescriptor(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region serialize
        const int Version = 1;

        private OPCHDASystemTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
        {
            // The version is read only after the base constructor has consumed its fields,
            // matching the order Serialize writes them.
            Constraints.CheckVersion(deserializer.ReadInt32(), OPCHDASystemTagDescriptor.Version);
        }

        public override string Name
        {
            get { return base.Name; }
            set
            {
                // The check gets true only when the new value differs from the current name.
                Constraints.CheckNotIsReadOnly(value != base.Name, "Name");
                base.Name = value;
            }
        }

        public static new object Load(ICustomDeserializer deserializer)
        {
            // Hides the base Load so this type is built through the private constructor.
            return new OPCHDASystemTagDescriptor(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }
        #endregion
    }
}

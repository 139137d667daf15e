/*
 * A tag descriptor whose name cannot be changed to a different value once it exists. In the custom
 * format it writes only a version integer after the base data. Load and the deserializer
 * constructor read the same sequence back: base fields first, then that version.
 */
using System;

using System.Runtime.Serialization;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.OPCAEConnector.TagManaging
{
    [Serializable]
    internal sealed class OPCAESystemTagDescriptor : TagDescriptor
    {
        const int Version = 1;

        internal OPCAESystemTagDescriptor(string name, TagDescriptorType type)
            : base(name, type)
        {

        }

        public OPCAESystemTagDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public OPCAESystemTagDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // This reads the integer that Serialize writes after the base fields and checks it
            // against the current Version of 1.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The condition is true only when the new value differs. Reassigning the current
                // name therefore passes, and any real rename goes through the read-only check.
                Constraints.CheckNotIsReadOnly(value != base.Name, "Name");
                base.Name = value;
            }
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new OPCAESystemTagDescriptor(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }
    }
}

/*
 * Source-setup tag descriptor on the same pattern: the TagDescriptor base holds the state, the
 * subtype appends a version Int32 in its custom Serialize and checks it when rebuilt through Load,
 * and standard .NET serialization goes straight to the base.
 */
using System;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    [Serializable]
    [ValidParent(typeof(TaggedObject))]
    internal class ExporterSourceSetupTagDescriptor : TagDescriptor
    {
        #region CONSTANTS

        /// <summary>
        /// Paired with the stored value by Constraints.CheckVersion during custom loading.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region CONSTRUCTORS

        public ExporterSourceSetupTagDescriptor(string name, TagDescriptorType type)
            : base(name, type)
        { }

        public ExporterSourceSetupTagDescriptor(string name, string description, TagDescriptorType type, TagBinder binder)
            : base(name, description, type, binder)
        { }

        protected ExporterSourceSetupTagDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        
        #endregion

        #region ILightweightSerializable Members

        private ExporterSourceSetupTagDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // base(deserializer) runs first and consumes the base data, so the Int32 read here is
            // the trailing version.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }


        /// <summary>
        /// Public entry for the custom deserializer, since the constructor that reads the stream is
        /// private.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new ExporterSourceSetupTagDescriptor(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write((int)Version);
        }

        #endregion
    }
}

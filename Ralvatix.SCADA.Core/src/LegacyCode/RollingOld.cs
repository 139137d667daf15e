/*
 * Reads records of an older rolling-table format from the custom deserializer and consumes their
 * fields in stream order, so that whatever is read next starts at the right position. The values
 * themselves are discarded. Create runs the deserializing constructor and then the
 * post-deserialization hook. That constructor reads a version, then an optional RollingDataStorage
 * record, which in turn reads an optional RollingPrimitiveLinkToRolling record and then a fixed
 * run of fields. On the write side, RollingOld writes its base table data followed by the number
 * 2, and each nested class writes only the number 2.
 */
using System;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.Tools.CustomSerialize;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;

namespace Ralvatix.SCADA.Core.LegacyCode
{
    [Serializable]
    public class RollingOld : Table
    {
        public RollingOld()
            : base(false)
        {
        }

        public RollingOld(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public RollingOld(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // This version number follows the base table data. Only version 1 carries a payload;
            // any other value reads nothing more.
            var version = deserializer.ReadInt32();
            if (version == 1)
            {
                // A boolean presence flag comes before the nested storage record; when it is
                // false, no bytes of that record follow.
                var isNotNull = deserializer.ReadBoolean();
                if (isNotNull)
                {
                    var rollingDataStorage = new RollingDataStorage();
                    // ReadObject fills the instance from the stream; the instance is then dropped,
                    // so this step only advances past the record.
                    CustomSerializerHelper.ReadObject(deserializer, rollingDataStorage);
                }
            }
        }

        [Serializable]
        internal class RollingDataStorage : ISerializable, ICustomSerializable
        {
            public RollingDataStorage()
            {
            }

            public RollingDataStorage(SerializationInfo info, StreamingContext context)
            {
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
            }

            public virtual void Serialize(ICustomSerializer serializer)
            {
                serializer.Write(2);
            }

            public virtual void Deserialize(ICustomDeserializer deserializer)
            {
                var version = deserializer.ReadInt32();
                if (version == 1)
                {
                    // An optional link record comes first, guarded by its own presence flag.
                    if (deserializer.ReadBoolean())
                    {
                        var rollingPrimitiveLinkToRolling = new RollingPrimitiveLinkToRolling();
                        CustomSerializerHelper.ReadObject(deserializer, rollingPrimitiveLinkToRolling);
                    }
                    // These six reads must stay in exactly this order and with these types,
                    // because each one consumes bytes from the shared stream.
                    var index = deserializer.ReadInt32();
                    var fileble = deserializer.ReadBoolean();
                    var limit = deserializer.ReadInt32();
                    var period = CustomSerializerHelper.ReadTimeSpan(deserializer);
                    var rulerColor = CustomSerializerHelper.ReadColor(deserializer);
                    var rulerBrushColor = CustomSerializerHelper.ReadColor(deserializer);
                }
            }
        }


        public static object Create(ICustomDeserializer deserializer)
        {
            var ret = new RollingOld(deserializer);
            // Passing null as the sender runs the same hook that the standard serializer calls
            // once an object graph is complete.
            ret.OnDeserialization(null);
            return ret;
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // The number 2 does not match the version-1 check in the constructor, so a record
            // written here reads back with no payload after the base data.
            serializer.Write(2 /*version*/);
        }

        /// <summary>
        /// Left empty because reading happens in the deserializing constructor that Create calls.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
        }

        [Serializable]
        internal class RollingPrimitiveLinkToRolling : ISerializable, ICustomSerializable
        {
            public RollingPrimitiveLinkToRolling()
            {
            }

            protected RollingPrimitiveLinkToRolling(SerializationInfo info, StreamingContext context)
            {
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
            }

            public virtual void Serialize(ICustomSerializer serializer)
            {
                serializer.Write(2 /*version*/);
            }

            public virtual void Deserialize(ICustomDeserializer deserializer)
            {
                var version = deserializer.ReadInt32();
                if (version == 1)
                {
                    var hasLink = deserializer.ReadBoolean();
                    // The registered object is read only to move the stream past it, and the
                    // result is not kept.
                    if (hasLink)
                        deserializer.ReadRegisteregObject<ICustomSerializable>();
                }
            }
        }
    }
}

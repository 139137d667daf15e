/*
 * Reads the old tabular-trend table format and its column types from the custom deserializer and
 * discards every value read. Create builds the table through the protected deserializing
 * constructor, which reads the base table data, then a version, then three series settings, and
 * then calls the post-deserialization hook. Each column class first reads its base column data and
 * then a version. The recorder column follows that with a nested RecorderPenLink record, made of
 * an optional registered object and two strings. Each Serialize method writes its base data, if it
 * has any, followed by the number 2, which the version-1 checks do not accept.
 */
using System;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.Tools.CustomSerialize;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.Tools;

namespace Ralvatix.SCADA.Core.LegacyCode
{
    [Serializable]
    public class TabularTrendOld : Table
    {
        public TabularTrendOld()
        {
        }

        public TabularTrendOld(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [Serializable]
        internal class RecorderPenLink : ISerializable, ICustomSerializable
        {
            public RecorderPenLink()
            {
            }

            public RecorderPenLink(SerializationInfo info, StreamingContext context)
            {
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
            {
            }

            public virtual void Serialize(ICustomSerializer serializer)
            {
                serializer.Write(2);
            }

            public virtual void Deserialize(ICustomDeserializer deserializer)
            {
                // Only version 1 has a payload; for any other value this method reads nothing
                // more.
                var version = deserializer.ReadInt32();
                if (version == 1)
                {
                    // A presence flag guards the registered object, which is read and not kept.
                    if (deserializer.ReadBoolean())
                        deserializer.ReadRegisteregObject<ICustomSerializable>();
                    // Two strings follow the optional object. They must be read in this order to
                    // stay aligned with the stream.
                    var nodePath = deserializer.ReadString();
                    var field = deserializer.ReadString();
                }
            }
        }

        [Serializable]
        public class TabularTrendRecorderColumn : TableColumn
        {
            public TabularTrendRecorderColumn()
            {
            }

            public TabularTrendRecorderColumn(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            public override void Serialize(ICustomSerializer serializer)
            {
                base.Serialize(serializer);
                serializer.Write(2 /*version*/);
            }

            public override void Deserialize(ICustomDeserializer deserializer)
            {
                // The base column data is read first, so the version number is positioned right
                // after it.
                base.Deserialize(deserializer);
                var version = deserializer.ReadInt32();
                if (version == 1)
                {
                    var recorderLink = new RecorderPenLink();
                    // ReadObject fills the link from the stream, and the link is then dropped, so
                    // the effect is to skip the nested record.
                    CustomSerializerHelper.ReadObject(deserializer, recorderLink);
                }
            }
        }

        [Serializable]
        public class TabularTrendTimeColumn : TableColumn
        {
            public TabularTrendTimeColumn()
            {
            }

            public TabularTrendTimeColumn(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            public override void Serialize(ICustomSerializer serializer)
            {
                base.Serialize(serializer);
                serializer.Write(2 /*version*/);
            }

            public override void Deserialize(ICustomDeserializer deserializer)
            {
                base.Deserialize(deserializer);
                // The version is read after the base column data. A value of 1 adds a single int,
                // and any other value adds nothing.
                var version = deserializer.ReadInt32();
                if (version == 1)
                {
                    var timeUnit = deserializer.ReadInt32(); //4
                }
            }
        }

        protected TabularTrendOld(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Read right after the base table data. Version 1 adds three fields, 16 bytes
            // according to the size notes below: an int, a long and an int.
            var version = deserializer.ReadInt32();
            if (version == 1)
            {
                var seriesPeriod = deserializer.ReadInt32(); //4
                var stepStart = deserializer.ReadInt64(); //8
                var timeUnitSeries = deserializer.ReadInt32(); //4
            }
        }

        public static object Create(ICustomDeserializer deserializer)
        {
            var ret = new TabularTrendOld(deserializer);
            // Passing null as the sender runs the post-deserialization hook as the standard
            // serializer would once loading finishes.
            ret.OnDeserialization(null);
            return ret;
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // Writes 2 after the base data, and the constructor's version-1 check skips that
            // value.
            serializer.Write(2 /*version*/);
        }

        /// <summary>
        /// Left empty because the fields are read in the deserializing constructor used by Create.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
        }
    }
}

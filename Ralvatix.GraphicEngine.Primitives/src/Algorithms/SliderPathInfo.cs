/*
 * Identifies the primitive a slider is tied to by a Guid and a name. It has no change events, and
 * its setters store any value as given. Clone is a plain memberwise copy, which is complete
 * because the fields are a value type and an immutable string. Serialize writes version 1, the
 * Guid and the name, and Deserialize reads them back in that order, throwing
 * NotImplementedException on any other version.
 */
using System;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
    [Serializable]
    public class SliderPathInfo: ICloneable, ICustomSerializable
    {
        private Guid _id;

        private string _primitiveName;

        public Guid ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string PrimitiveName
        {
            get
            {
                return _primitiveName;
            }
            set
            {
                _primitiveName = value;
            }
        }

        public SliderPathInfo()
        {
        }

        public SliderPathInfo(Guid id, string primitiveName)
        {
            _id = id;
            _primitiveName = primitiveName;
        }

        #region ICloneable Members

        public object Clone()
        {
            SliderPathInfo info = (SliderPathInfo) MemberwiseClone();
            return info;
        }

        #endregion

        #region ICustomSerializable Members

        public void Serialize(ICustomSerializer serializer)
        {
            // версионирование
            serializer.Write((int) 1);

            CustomSerializerHelper.WriteGuid(serializer, _id);

            serializer.Write(_primitiveName);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            int version = deserializer.ReadInt32();

            if (version == 1)
            {
                _id = CustomSerializerHelper.ReadGuid(deserializer);
                _primitiveName = deserializer.ReadString();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        /// <summary>
        /// The text form is the primitive name alone, which is null when built with the
        /// parameterless constructor and never assigned.
        /// </summary>
        public override string ToString()
        {
            return this.PrimitiveName;
        }
    }

}

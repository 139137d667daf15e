/*
 * Holds one value-and-id pair sent with a view crossing and carries it in two forms. Through
 * ICustomSerializable it is written as a version number, a Guid and a string. As text,
 * FormatToString writes one entry and ParseParameters reads a list of them back. In the text form
 * each entry starts with a newline and has a tab between value and id, so concatenated
 * FormatToString outputs make a list that ParseParameters can split.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    /// <summary>
    /// Отправляемый параметр вида.
    /// </summary>
    public class CrossingViewParam : ICustomSerializable
    {
        /// <summary>
        /// Serialize writes this number first. Deserialize reads the stored number and passes it,
        /// together with this one, to Constraints.CheckVersion before it reads any field.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// Создает экземпляр класса <see cref="CrossingViewParam"/>.
        /// </summary>
        public CrossingViewParam()
        {
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="CrossingViewParam"/>.
        /// </summary>
        public CrossingViewParam(string value, Guid paramId)
        {
            Value = value;
            ParamId = paramId;
        }
        
        /// <summary>
        /// Значение параметра.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Идентификатор параметра.
        /// </summary>
        public Guid ParamId { get; set; }

        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            // Deserialize must read the fields in this same order: version, then Guid, then
            // string.
            serializer.Write(Version);
            CustomSerializerHelper.WriteGuid(serializer,ParamId);
            serializer.Write(Value);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            ParamId = CustomSerializerHelper.ReadGuid(deserializer);
            Value = deserializer.ReadString();
        }

        public string FormatToString()
        {
            // Example: value "42" gives a newline, then "42", a tab and the Guid in its default
            // dashed form. Because of the leading newline, outputs can be appended one after
            // another and still parse as a list.
            return string.Format("\n{0}\t{1}", Value, ParamId);
        }

        public static IList<CrossingViewParam> ParseParameters(string valueParameters)
        {
            var parameters = new List<CrossingViewParam>();
            if(!string.IsNullOrEmpty(valueParameters))
            {
                // Text that begins with a newline splits into an empty first piece, which the
                // empty check below skips.
                var splitArray = valueParameters.Split('\n');
                foreach (var parameter in splitArray)
                {
                    CrossingViewParam viewParameter;
                    // Lines that start with "emptyparameters", in any letter case, are skipped, as
                    // are lines TryParse rejects. Null or empty input gives an empty list, never
                    // null.
                    if (!string.IsNullOrEmpty(parameter) && 
                        !parameter.ToLower().StartsWith("emptyparameters") &&
                        TryParse(parameter, out viewParameter))
                    {
                        parameters.Add(viewParameter);
                    }
                }
            }

            return parameters;
        }

        public static bool TryParse(string parameter, out CrossingViewParam viewParameter)
        {
            if (string.IsNullOrEmpty(parameter))
            {
                viewParameter = null;
                return false;
            }
            // A line without a tab or with a non-Guid id returns false, as does null or empty input.
            var splitArray = parameter.Split('\t');
            Guid paramId;
            if (splitArray.Length < 2 || !Guid.TryParse(splitArray[1], out paramId))
            {
                viewParameter = null;
                return false;
            }
            // The value is the text before the first tab and may be empty. Anything after the
            // second tab is ignored.
            viewParameter = new CrossingViewParam { Value = splitArray[0], ParamId = paramId };
            return true;
        }
    }

}

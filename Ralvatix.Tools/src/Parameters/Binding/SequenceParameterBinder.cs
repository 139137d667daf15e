using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Parameters.Binding
{
    /// <summary>
    /// Binds to a text built from a format in which each #name# stands for the value of the
    /// runtime parameter of that name.
    /// </summary>
    [Serializable]
    public sealed class SequenceParameterBinder : ObjectBinder, ICustomSerializable
    {
        private const int Version = 1;
        private const char ParameterMark = '#';

        private readonly string m_format;

        [NonSerialized]
        private readonly List<KeyValuePair<object, BoundValue>> m_savedValues = new List<KeyValuePair<object, BoundValue>>();

        public SequenceParameterBinder(Locator locator, ExchangeStrategy exchangeStrategy, string format)
            : base(locator, exchangeStrategy)
        {
            m_format = format ?? string.Empty;
        }

        private SequenceParameterBinder(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_format = info.GetString("Format");
        }

        private SequenceParameterBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            int version = deserializer.ReadInt32();
            if (version != Version)
                throw new NotImplementedException(String.Format("SequenceParameterBinder: Unknown version \"{0}\"", version));
            m_format = deserializer.ReadString();
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new SequenceParameterBinder(deserializer);
        }

        /// <summary>
        /// The format, e.g. "Doc-#N#".
        /// </summary>
        public string Format
        {
            get { return m_format; }
        }

        /// <summary>
        /// Names of the parameters the format uses, each once.
        /// </summary>
        public string[] GetParameters()
        {
            return GetParameterNames(m_format);
        }

        /// <summary>
        /// Names written between pairs of '#' in <paramref name="format"/>, each once, in order.
        /// </summary>
        public static string[] GetParameterNames(string format)
        {
            var names = new List<string>();
            string[] parts = (format ?? string.Empty).Split(ParameterMark);
            for (int i = 1; i < parts.Length - 1; i += 2)
            {
                if (parts[i].Length > 0 && !names.Contains(parts[i]))
                    names.Add(parts[i]);
            }
            return names.ToArray();
        }

        public override BoundValue ConnectToBindManager(object context)
        {
            var provider = Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), context) as IDataSourcesAndParametersRuntimeProvider;
            if (provider == null)
                throw new ArgumentException(Strings.ArgumentInvalidType, "context");

            // Every bound value is kept with its context, so disconnecting deactivates each value
            // of that context.
            BoundValue newValue = new SequenceParameterBoundValue(this, provider);
            newValue.Activate();
            m_savedValues.Add(new KeyValuePair<object, BoundValue>(context, newValue));
            return newValue;
        }

        public override void DisconnectFromBindManager(object context)
        {
            foreach (KeyValuePair<object, BoundValue> savedValue in m_savedValues.FindAll(pair => Equals(pair.Key, context)))
            {
                savedValue.Value.Deactivate();
                m_savedValues.Remove(savedValue);
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Format", m_format);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_format);
        }
    }
}

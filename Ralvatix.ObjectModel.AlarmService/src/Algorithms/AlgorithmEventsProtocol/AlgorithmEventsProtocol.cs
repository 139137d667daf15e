/*
 * Holds the settings of an events-protocol reaction and keeps them across two persistence paths.
 * The .NET path writes named values in GetObjectData and reads them back in the protected
 * constructor, and the custom path writes a version number followed by the fields in a fixed
 * order. The script it generates carries only the algorithm's Id, not any of these settings. Clone
 * gives the copy its own filter and parameter objects, so the copy can be edited without changing
 * the original.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol
{
    /// <summary>
    /// Reaction that opens the events protocol, as a window or as a tab, with its filters,
    /// unification flag and filter parameters. Its generated script calls the events-protocol
    /// function of the alarm service interfaces, which opens it through AlgorithmHelper.
    /// </summary>
    [Serializable]
    [ReactionSupport]
    [NeedToInteractWithUI]
    public class AlgorithmEventsProtocol : Algorithm, IAlgorithmEventsProtocol
    {
        /// <summary>
        /// Shared by every instance; nothing in this class reads it.
        /// </summary>
        public static Guid TabId = new Guid("{2E0B6A3C-8F5D-4C71-9A1E-6D4B7C2F0E93}");

        /// <summary>
        /// Serialize writes this number ahead of the fields, and Deserialize checks it with
        /// Constraints.CheckVersion before reading anything else.
        /// </summary>
        private const int Version = 1;
        private bool m_isWindow;
        private bool m_unification;
        /// <summary>
        /// Both lists start empty. The serialization constructor and Deserialize replace them with
        /// new lists rather than filling these ones.
        /// </summary>
        private List<FilterInfo> m_filters = new List<FilterInfo>();
        private List<FilterParametersInfo> m_parameters = new List<FilterParametersInfo>();

        /// <summary>
        /// A new reaction opens as a window with unification on and has no filters or parameters.
        /// </summary>
        public AlgorithmEventsProtocol()
        {
            m_isWindow = true;
            m_unification = true;
        }

        /// <summary>
        /// Reads the same four keys that GetObjectData writes. A renamed or missing key makes the
        /// Get calls throw, so both methods must change together.
        /// </summary>
        protected AlgorithmEventsProtocol(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_isWindow = info.GetBoolean("isWindow");
            m_unification = info.GetBoolean("unification");
            m_filters = (List<FilterInfo>)info.GetValue("filters", typeof(List<FilterInfo>));
            m_parameters = (List<FilterParametersInfo>)info.GetValue("parameters", typeof(List<FilterParametersInfo>));
        }

        public override string DefaultName
        {
            get { return Strings.EventsProtocol; }
        }

        /// <summary>
        /// IsWindow and Unification raise OnAlgorithmChanged on every set, even when the value does
        /// not change. Filters and Parameters return the live lists, so edits made through them
        /// raise nothing.
        /// </summary>
        public bool IsWindow
        {
            get { return m_isWindow; }
            set
            {
                m_isWindow = value;
                OnAlgorithmChanged();
            }
        }

        public List<FilterInfo> Filters
        {
            get { return m_filters; }
        }

        public bool Unification
        {
            get { return m_unification; }
            set
            {
                m_unification = value;
                OnAlgorithmChanged();
            }
        }

        public List<FilterParametersInfo> Parameters
        {
            get { return m_parameters; }
        }

        /// <summary>
        /// Produces one statement ending in a newline, for example FunctionExpression(Client as
        /// IScriptModuleClient, new Guid("&lt;Id&gt;")); where &lt;Id&gt; is this reaction's Id.
        /// </summary>
        public override string GenerateScript()
        {
            var code = new StringBuilder();
            code.Append("Ralvatix.ObjectModel.AlarmServiceInterfaces.AlgorithmEventsProtocol.FunctionExpression(");
            code.Append("Client as IScriptModuleClient, new Guid(\"");
            code.Append(Id.ToString());
            code.Append("\"));\n");
            return code.ToString();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("isWindow", m_isWindow);
            info.AddValue("unification", m_unification);
            info.AddValue("filters", m_filters);
            info.AddValue("parameters", m_parameters);
        }

        /// <summary>
        /// The write order is base data, version, isWindow, unification, filters, then parameters.
        /// Deserialize reads in exactly this order, so the two methods must stay in step.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_isWindow);
            serializer.Write(m_unification);
            CustomSerializerHelper.WriteCollection<FilterInfo>(serializer, m_filters);
            CustomSerializerHelper.WriteCollection<FilterParametersInfo>(serializer, m_parameters);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);
            m_isWindow = deserializer.ReadBoolean();
            m_unification = deserializer.ReadBoolean();
            // Fresh lists make sure items held before the read are dropped instead of being mixed
            // with the loaded ones.
            m_filters = new List<FilterInfo>();
            CustomSerializerHelper.ReadCollection<FilterInfo>(deserializer, m_filters);
            m_parameters = new List<FilterParametersInfo>();
            CustomSerializerHelper.ReadCollection<FilterParametersInfo>(deserializer, m_parameters);
        }

        public override Algorithm CreateNew()
        {
            return new AlgorithmEventsProtocol();
        }

        /// <summary>
        /// Each list is rebuilt from clones of its items, so the copy and the original share no
        /// FilterInfo or FilterParametersInfo objects.
        /// </summary>
        public override object Clone()
        {
            var clone = (AlgorithmEventsProtocol)base.Clone();
            clone.m_filters = new List<FilterInfo>(m_filters.ConvertAll(item => (FilterInfo)item.Clone()));
            clone.m_parameters = new List<FilterParametersInfo>(m_parameters.ConvertAll(item => (FilterParametersInfo)item.Clone()));
            return clone;
        }

        /// <summary>
        /// Returns the localized default name, so every instance shows the same text whatever its
        /// settings.
        /// </summary>
        public override string ToString()
        {
            return DefaultName;
        }
    }
}

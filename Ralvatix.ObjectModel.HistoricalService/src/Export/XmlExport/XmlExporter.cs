/*
 * Defines the XML variant of the file exporter, with an XSL file name plus head and footer line
 * lists. Its state reaches disk two ways: GetObjectData and the matching constructor for binary
 * serialization, and Serialize paired with the ICustomDeserializer constructor, which Load calls.
 * In that custom format the base class writes first, then this level's version, the XSL name, and
 * each list as a count and its items. Clone rebuilds both lists so the copy owns its own lines,
 * and CreateRuntimeObject attaches an XmlExporterRuntime that does the writing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Schema;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Export.XmlExport
{
    /// <summary>
    /// Exporter class for Xml
    /// </summary>
    [Serializable]
    [ValidParent(typeof(TaggedObjectPrimaryTree))]
    [ValidParent(typeof(TaggedObjectPrimaryTreeNode))]
    [LDisplayName("XmlExporterName")]
    class XmlExporter : FileExporter
    {
        #region Constants and Fields

        /// <summary>
        /// Separate from FileExporter's version; each level checks its own number in the stream.
        /// </summary>
        private const int Version = 1;
        /// <summary>
        /// Default XSL name for new exporters; the XslFileName property's DefaultValue attribute
        /// uses the same constant.
        /// </summary>
        internal const string DefaultXslFileName = "simple.xsl";

        /// <summary>
        /// Starts as DefaultXslFileName and is only ever replaced with a non-null value.
        /// </summary>
        private string m_xslFileName;

        /// <summary>
        /// Both collections are built with this exporter as their owner, in every constructor and
        /// in Clone.
        /// </summary>
        private XmlHeadlineCollection m_heads;
        private XmlHeadlineCollection m_footers;

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so new instances come from Create, which also runs AfterCreate.
        /// </summary>
        protected XmlExporter() 
        {
            m_xslFileName = DefaultXslFileName;
            m_heads       = new XmlHeadlineCollection(this);
            m_footers     = new XmlHeadlineCollection(this);
        }

        /// <summary>
        /// Reads the values under the keys GetObjectData writes: XslFileName, Heads and Footers.
        /// </summary>
        protected XmlExporter(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_xslFileName = info.GetString("XslFileName");
            m_heads       = (XmlHeadlineCollection) info.GetValue("Heads", typeof (XmlHeadlineCollection));
            m_footers     = (XmlHeadlineCollection) info.GetValue("Footers", typeof (XmlHeadlineCollection));
        }

        protected XmlExporter(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The base constructor has already consumed its own part of the stream, so the next
            // value must be this level's version.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_xslFileName = deserializer.ReadString();

            // Each list is stored as a count followed by its items; heads are read before footers
            // to match Serialize.
            int count = deserializer.ReadInt32();

            // The count is passed to the collection along with the owner, as Clone does.
            m_heads = new XmlHeadlineCollection(this, count);

            // Items are added through IList, bypassing the typed Add used in Clone.
            for (int i = 0; i < count; i++)
            {
                ((IList)m_heads).Add(new XmlHeadline(m_heads, deserializer));
            }

            // The footer list repeats the same count-then-items layout.
            count = deserializer.ReadInt32();

            m_footers = new XmlHeadlineCollection(this, count);

            for (int i = 0; i < count; i++)
            {
                ((IList)m_footers).Add(new XmlHeadline(m_footers, deserializer));
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Keys added here must match the names the serialization constructor reads.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("XslFileName", m_xslFileName);
            info.AddValue("Heads", m_heads);
            info.AddValue("Footers", m_footers);
        }

        /// <summary>
        /// Write order must match the ICustomDeserializer constructor exactly, or every later field
        /// is read at the wrong place.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            serializer.Write(Version);

            serializer.Write(m_xslFileName);

            // The count comes before the items so the reader knows how many XmlHeadline entries to
            // build.
            serializer.Write(m_heads.Count);

            foreach (XmlHeadline head in m_heads)
            {
                head.Serialize(serializer);
            }

            // Footers are written after heads, in the order the reader expects.
            serializer.Write(m_footers.Count);

            foreach (XmlHeadline footer in m_footers)
            {
                footer.Serialize(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Shown first in the XmlExporter_General category because of SortIndex(0).
        /// </summary>
        [LCategory("XmlExporter_General")]
        [LDisplayName("Property_XmlExporter_XslFileName")]
        [LDescription("Description_XmlExporter_XslFileName")]
        [DefaultValue(DefaultXslFileName)]
        [SortIndex(0)]
        [Transform(false)]
        public string XslFileName
        {
            get
            {
                return m_xslFileName;
            }
            set
            {
                // Null is rejected, so the field and the serialized string always hold a real
                // value.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The field changes only inside the delegate, which receives the new value; the
                // old value and a localized display name go with it.
                SetUndoHoldProperty(
                    "XslFileName",
                    Strings.Property_XmlExporter_XslFileName,
                    m_xslFileName,
                    value,
                    delegate(string newValue)
                        {
                            m_xslFileName = newValue;
                        });
            }
        }

        /// <summary>
        /// Heads and Footers share the same validation and setter pattern as XslFileName.
        /// </summary>
        [LCategory("XmlExporter_General")]
        [LDisplayName("Property_XmlExporter_Heads")]
        [LDescription("Description_XmlExporter_Heads")]
        [SortIndex(1)]
        [Transform(false)]
        public XmlHeadlineCollection Heads
        {
            get
            {
                return m_heads;
            }
            set
            {
                // A null list is refused, because Serialize and Clone read Count from both lists
                // without checks.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                SetUndoHoldProperty<XmlHeadlineCollection>(
                    "Heads",
                    Strings.Property_XmlExporter_Heads,
                    m_heads,
                    value,
                    delegate(XmlHeadlineCollection newValue)
                    {
                        m_heads = newValue;
                    });
            }
        }

        [LCategory("XmlExporter_General")]
        [LDisplayName("Property_XmlExporter_Footers")]
        [LDescription("Description_XmlExporter_Footers")]
        [SortIndex(2)]
        [Transform(false)]
        public XmlHeadlineCollection Footers
        {
            get
            {
                return m_footers;
            }
            set
            {
                // Same null guard as Heads, for the same reason.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                SetUndoHoldProperty<XmlHeadlineCollection>(
                    "Footers",
                    Strings.Property_XmlExporter_Footers,
                    m_footers,
                    value,
                    delegate(XmlHeadlineCollection newValue)
                    {
                        m_footers = newValue;
                    });
            }
        }

        #endregion

        #region Methods

        internal static XmlExporter Create()
        {
            var result =
                new XmlExporter();

            // Factory for new exporters; AfterCreate must run after construction before the object
            // is used.
            result.AfterCreate();

            return result;
        }

        /// <summary>
        /// Entry point for custom deserialization; it builds the object through the
        /// ICustomDeserializer constructor.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new XmlExporter(deserializer);
        }

        /// <summary>
        /// The runtime object is constructed from the tree node, not from this instance.
        /// </summary>
        public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
        {
            return new XmlExporterRuntime(node);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Used by the runtime file name builder when the header has no extension, e.g. header Exp1
        /// gives Exp1_&lt;timestamp&gt;.xml.
        /// </summary>
        internal override string GetDefaultExt()
        {
            return ".xml";
        }

        protected override void FillSourceSetupTagWithAttributes(
            TagDescriptorType type)
        {
            // The Make attribute is inserted at index 0 before the base adds its own, so it stays
            // first in the setup tag.
            type.AttributeDescriptors.Insert(
                0,
                new AttributeDescriptor(
                    MakeAttribute,
                    Strings.Property_ExporterXml_Make,
                    Tools.AttributeValue.TypeCode.Boolean,
                    false));

            // The base call runs after the insert, so attributes it adds come after Make.
            base.FillSourceSetupTagWithAttributes(type);
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            var exporter = (XmlExporter)base.Clone();

            // The base clone shares the lists, so new collections owned by the clone are built
            // with cloned items.
            exporter.m_heads = new XmlHeadlineCollection(exporter, m_heads.Count);

            // Each head is cloned and added with the typed Add into the clone's own collection.
            foreach (XmlHeadline head in m_heads)
            {
                exporter.m_heads.Add((XmlHeadline)head.Clone());
            }

            // Footers are copied the same way, so the original and the clone never share
            // XmlHeadline instances.
            exporter.m_footers = new XmlHeadlineCollection(exporter, m_footers.Count);

            foreach (XmlHeadline footer in m_footers)
            {
                exporter.m_footers.Add((XmlHeadline)footer.Clone());
            }

            return exporter;
        }

        #endregion
    }
}

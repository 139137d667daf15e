/*
 * Describes one tag taken from an external source: its id, name, full name, variant type, one
 * id/type pair per source attribute, and how many built-in attribute descriptors come before the
 * per-attribute ones in its descriptor type. AddToConnector builds that descriptor type from a
 * TagInfo, resolves it against the project library and adds a new descriptor to the connector.
 * Instances persist by two routes: the SerializationInfo constructor paired with GetObjectData,
 * and the custom deserializer constructor (reached through Load) paired with Serialize. The custom
 * route writes a version number first, and the reader uses it to decide which fields follow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.ObjectModel;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TagManaging;
using System.Runtime.Serialization;
using System.Drawing.Design;
using System.Drawing;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Data.SqlClient;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using System.Runtime.InteropServices;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Clients.OPCClient;
using Size = System.Drawing.Size;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging
{
    [Serializable]
    internal sealed class WideTrackTagDescriptor : TagDescriptor
    {
        #region Constants

        /// <summary>
        /// Serialize writes this after the base data. The reader branches on the stored number:
        /// above 3 the attribute count is stored, and above 4 the type and full name follow.
        /// </summary>
        public const int Version = 5;

        #endregion

        #region Fields

        /// <summary>
        /// Only the custom deserializer sets this, so it stays 0 for descriptors made by
        /// AddToConnector or by the SerializationInfo constructor.
        /// </summary>
        private int m_currentVersion;

        private int m_wideTrackId;
        private string m_wideTrackName;
        private string m_wideTrackFullName;
        private VarEnum m_wideTrackType;
        /// <summary>
        /// Index at which the per-source attribute descriptors start in the descriptor type;
        /// AddToConnector sets it to the count taken after the fixed and '#' descriptors.
        /// </summary>
        private int m_countAttributes;
        /// <summary>
        /// Kept in the same order as TagInfo.Attributes; the empty default lets Serialize write a
        /// length of 0.
        /// </summary>
        private KeyValuePair<int, TagAttributeType>[] m_attributes = new KeyValuePair<int, TagAttributeType>[0];

        #endregion

        #region Constructors

        /// <summary>
        /// Used only by AddToConnector, which sets the fields through an object initializer.
        /// </summary>
        private WideTrackTagDescriptor(string name, TagDescriptorType type)
            : base(name, type)
        {
        }

        public WideTrackTagDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            m_wideTrackId = info.GetInt32("WideTrackId");
            m_wideTrackName = info.GetString("WideTrackName");

            // m_currentVersion is still 0 in this constructor, so when the count key is absent the
            // fallback returns 0.
            m_countAttributes = SerializationUtilities.IsValueExists(info, "AttributeCount") ? info.GetInt32("AttributeCount") : ReadCountInterriorAttributes();
            // Payloads without this key keep the empty array. Full name and type are neither
            // written by GetObjectData nor read here, so they stay null and default after this
            // round trip.
            if (SerializationUtilities.IsValueExists("AttributesNew", info))
            {
                m_attributes = (KeyValuePair<int, TagAttributeType>[])info.GetValue("AttributesNew", typeof(KeyValuePair<int, TagAttributeType>[]));
            }
        }

        private WideTrackTagDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The reads below must follow the exact order of the writes in Serialize.
            m_currentVersion = deserializer.ReadInt32();
            Constraints.CheckVersion(m_currentVersion, WideTrackTagDescriptor.Version);
            m_wideTrackId = deserializer.ReadInt32();
            m_wideTrackName = deserializer.ReadString();
            // The version is read first, so the fallback can use it; a version 3 stream yields 7
            // and a version 2 stream yields 3.
            m_countAttributes = m_currentVersion > 3 ? deserializer.ReadInt32() : ReadCountInterriorAttributes();
            // Number of id/type pairs, written by Serialize as m_attributes.Length.
            int countTags = deserializer.ReadInt32();
            m_attributes = new KeyValuePair<int, TagAttributeType>[countTags];
            for (int i = 0; i < countTags; i++)
            {
                int id = deserializer.ReadInt32();
                // The enum is stored as an int and cast back without range checking.
                TagAttributeType type = (TagAttributeType)deserializer.ReadInt32();
                m_attributes[i] = new KeyValuePair<int, TagAttributeType>(id, type);
            }
            // Only streams newer than version 4 carry type and full name; older ones leave them
            // null and default.
            if (m_currentVersion > 4)
            {
                m_wideTrackType = (VarEnum)deserializer.ReadInt32();
                m_wideTrackFullName = deserializer.ReadString();
            }
        }
        #endregion

        #region Properties

        [Browsable(false)]
        public int WideTrackId
        {
            get { return m_wideTrackId; }
        }


        [Browsable(false)]
        public string WideTrackName
        {
            get { return m_wideTrackName; }
        }


        [Browsable(false)]
        public string WideTrackFullName
        {
            get { return m_wideTrackFullName; }
        }


        [Browsable(false)]
        public VarEnum WideTrackType
        {
            get { return m_wideTrackType; }
        }


        [Browsable(false)]
        public KeyValuePair<int, TagAttributeType>[] WideTrackAttributes
        {
            get { return m_attributes; }
        }

        [Browsable(false)]
        public int CountAttributes
        {
            get { return m_countAttributes; }
        }

        public int CurrentVersion => m_currentVersion;

        #endregion

        #region Methods

        public static object Load(ICustomDeserializer deserializer)
        {
            return new WideTrackTagDescriptor(deserializer);
        }

        /// <summary>
        /// Any type not listed, including unknown values, falls back to Int32.
        /// </summary>
        public static Ralvatix.Tools.AttributeValue.TypeCode GetAttributeTypeFromWideTrackAttributeType(TagAttributeType tagAttributeType)
        {
            switch (tagAttributeType)
            {
                case TagAttributeType.Integer:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int32;
                case TagAttributeType.Float:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Single;
                case TagAttributeType.String:
                    return Ralvatix.Tools.AttributeValue.TypeCode.String;
                case TagAttributeType.DateTime:
                    return Ralvatix.Tools.AttributeValue.TypeCode.DateTime;
                default:
                    return Ralvatix.Tools.AttributeValue.TypeCode.Int32;
            }
        }

        /// <summary>
        /// Supplies the built-in attribute count for data that predates the stored count. Versions
        /// 1, 2 and 3 give 2, 3 and 7, and any other version gives 0.
        /// </summary>
        private int ReadCountInterriorAttributes()
        {
            if (m_currentVersion == 3)
            {
                return 7;
            }

            if (m_currentVersion == 2)
            {
                return 3;
            }

            if (m_currentVersion == 1)
            {
                return 2;
            }

            return 0;
        }

        

        /// <summary>
        /// Returns the name of the last entry in tagInfo.Attributes, or null when it is empty,
        /// because the first loop overwrites the name on each pass.
        /// </summary>
        public static string AddToConnector(WideTrackConnectorObject wideTrackConnector, TagInfo tagInfo)
        {
            Constraints.CheckNotNull(wideTrackConnector, "wideTrackConnector");
            Constraints.CheckNotNull(tagInfo, "tag");

            string timestampAttributeName = null;
            var typeDescriptorType = new TagDescriptorType();
            // Four fixed quality and time descriptors always come first in the type.
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("Quality", Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources.Strings.Quality, Ralvatix.Tools.AttributeValue.TypeCode.String, OPCQualityUtilities.GetQualityVisibleName(0), true));
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("QualityN", Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources.Strings.QualityN, Ralvatix.Tools.AttributeValue.TypeCode.Int32, 0, true));
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("Time", Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources.Strings.TimeStamp, Ralvatix.Tools.AttributeValue.TypeCode.DateTime, DateTime.MinValue, true));
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("TimeStampWt", Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources.Strings.TimeStampWt, Ralvatix.Tools.AttributeValue.TypeCode.DateTime, DateTime.MinValue, true));
            foreach (TagAttributeInfo tagAttribute in tagInfo.Attributes)
            {
                if (tagAttribute.IsValue)
                {
                    typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("Value", Strings.Value, GetAttributeTypeFromWideTrackAttributeType(tagAttribute.Type), new Ralvatix.Tools.AttributeValue(GetAttributeTypeFromWideTrackAttributeType(tagAttribute.Type)), false));
                }
                // Runs for every attribute, not just value ones, so the last attribute's name
                // wins.
                timestampAttributeName = tagAttribute.Name;
            }

            // A second fixed set of four, with '#'-prefixed names, follows the value descriptors.
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("#Quality", Strings.Quality, Ralvatix.Tools.AttributeValue.TypeCode.String, OPCQualityUtilities.GetQualityVisibleName(0), true));
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("#QualityN", Strings.QualityN, Ralvatix.Tools.AttributeValue.TypeCode.Int32, 0, true));
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("#TimeStamp", Strings.TimeStamp, Ralvatix.Tools.AttributeValue.TypeCode.DateTime, DateTime.MinValue, true));
            typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor("#TimeStampWt", Strings.TimeStampWt, Ralvatix.Tools.AttributeValue.TypeCode.DateTime, DateTime.MinValue, true));
            // Example: with one value attribute the count is 4 + 1 + 4 = 9, so the per-attribute
            // descriptors start at index 9.
            int countInterrierAttributes = typeDescriptorType.AttributeDescriptors.Count;
            foreach (TagAttributeInfo tagAttribute in tagInfo.Attributes)
            {
                // Dots become underscores, and uniqueness is checked against the descriptors
                // already added, including the fixed ones. CreateNameWithRequireLength then
                // adjusts the name's length.
                string uniqAttributeName = ArrayUtilities.CreateUniqueName(typeDescriptorType.AttributeDescriptors,
                    tagAttribute.Name.Replace('.', '_'));
                typeDescriptorType.AttributeDescriptors.Add(new AttributeDescriptor(Utilities.CreateNameWithRequireLength(uniqAttributeName), GetAttributeTypeFromWideTrackAttributeType(tagAttribute.Type)));
            }

            // The returned instance replaces the local one, so the new descriptor refers to
            // whatever the library resolves to.
            typeDescriptorType = Utilities.EnsureTagDescriptorTypeExistsInLib(wideTrackConnector.ProjectItem, typeDescriptorType);

            // The tag name comes from the full name, made unique among the connector's existing
            // descriptors.
            var tagDescriptor = new WideTrackTagDescriptor(Utilities.CreateNameWithRequireLength(ArrayUtilities.CreateUniqueName(wideTrackConnector.TagDescriptors, tagInfo.FullName.Replace('.', '_'))), typeDescriptorType)
            {
                m_wideTrackId = tagInfo.Id,
                m_wideTrackName = tagInfo.Name,
                m_wideTrackFullName = tagInfo.FullName,
                m_attributes = new KeyValuePair<int, TagAttributeType>[tagInfo.Attributes.Length],
                m_countAttributes = countInterrierAttributes,
                m_wideTrackType = tagInfo.Type,
            };
            // Fills the pairs in the same order as the per-attribute descriptors added above.
            for (int i = 0; i < tagInfo.Attributes.Length; i++)
            {
                tagDescriptor.m_attributes[i] = new KeyValuePair<int, TagAttributeType>(tagInfo.Attributes[i].Id, tagInfo.Attributes[i].Type);
            }

            wideTrackConnector.TagDescriptors.Add(tagDescriptor);
            return timestampAttributeName;
        }

        
        #endregion

        #region Override methods

        /// <summary>
        /// Writes the keys the SerializationInfo constructor reads; the type and full name are not
        /// included.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("WideTrackId", m_wideTrackId);
            info.AddValue("WideTrackName", m_wideTrackName);
            info.AddValue("AttributeCount", m_countAttributes);
            info.AddValue("AttributesNew", m_attributes);
        }

        /// <summary>
        /// Base data first, then the version, then fields in the order the private deserializer
        /// constructor reads them.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            
            serializer.Write(WideTrackTagDescriptor.Version);

            serializer.Write(m_wideTrackId);
            serializer.Write(m_wideTrackName);
            serializer.Write(m_countAttributes);
            serializer.Write(m_attributes.Length);
            foreach (KeyValuePair<int, TagAttributeType> attribute in m_attributes)
            {
                serializer.Write(attribute.Key);
                serializer.Write((int)attribute.Value);
            }
            // Always written, because the current Version is 5 and the reader expects these two
            // fields for versions above 4.
            serializer.Write((int)m_wideTrackType);
            serializer.Write(m_wideTrackFullName);
        }
        #endregion
    }
}

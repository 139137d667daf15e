/*
 * Describes a tag backed by an OPC AE source and keeps two names for it, a short name and a full
 * name. AddToConnector builds a tag type from four fixed attributes plus the alarm conditions the
 * server reports for the source. It then takes the type returned by the project library, creates a
 * uniquely named descriptor on the subscription and writes the short name into the runtime "Name"
 * attribute. Both serialization paths store the full name and the short name. Data lacking the
 * short name derives it from the last path segment of the full name.
 */
using System;

using System.Text;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.Clients.OPCClient;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel.AttributeManaging;
using System.IO;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.OPCAEConnector;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.OPCAEConnector.TagManaging
{
    [Serializable]
    internal sealed class OPCAETagDescriptor : TagDescriptor
    {
        /// <summary>
        /// Streams at version 1 carry only the full name, and from version 2 the short name follows
        /// it. The deserializer constructor branches on this.
        /// </summary>
        const int Version = 2;

        const string OPCAETagNameProperty = "OPCAETagName";
        const string OPCAETagSlimNameProperty = "OPCAETagSlimName";
        private string m_opcName;
        private string m_opcFullName;

        private OPCAETagDescriptor(string name, TagDescriptorType type) : base(name, type)
        { }

        public OPCAETagDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            m_opcFullName = info.GetString(OPCAETagNameProperty);
            m_opcName = "";
            // Data without the slim-name key falls back to Path.GetFileName. For example,
            // "Area1\Boiler\Pump" yields "Pump".
            m_opcName = SerializationUtilities.IsValueExists(OPCAETagSlimNameProperty, info)
                                ? info.GetString(OPCAETagSlimNameProperty)
                                : Path.GetFileName(m_opcFullName);
        }

        public OPCAETagDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Order must match Serialize: base data, version, full name, then short name (the
            // short name only when version > 1).
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            m_opcFullName = deserializer.ReadString();
            m_opcName = string.Empty;
            m_opcName = version > 1 ? deserializer.ReadString() : Path.GetFileName(m_opcFullName);
        }

        [Browsable(false)]
        public string OPCFullName
        {
            get
            {
                return m_opcFullName;
            }
        }


        [Browsable(false)]
        public string OPCName
        {
            get
            {
                return m_opcName;
            }
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new OPCAETagDescriptor(deserializer);
        }

        /// <summary>
        /// Returns nothing. name is both the source queried on the server and the short name stored
        /// on the descriptor, while opcName becomes the full name. All three reference arguments
        /// must be non-null.
        /// </summary>
        public static void AddToConnector(OPCAESubscription subscription, string name,
            string opcName, Guid serverId, string computer)
        {
            Constraints.CheckNotNull(name, "name");
            Constraints.CheckNotNull(opcName, "opcName");
            Constraints.CheckNotNull(subscription, "subscription");
            // Create TagDescriptorType
            TagDescriptorType type = new TagDescriptorType();

            // Time defaults to DateTime.MinValue, so a tag that has never been updated carries the
            // earliest representable time.
            type.AttributeDescriptors.Add(
                new AttributeDescriptor("Time",
                    Strings.Time, Ralvatix.Tools.AttributeValue.TypeCode.DateTime,
                    DateTime.MinValue, false)
                    );
            // Quality starts as the visible name of a Bad quality, and its numeric twin QualityN
            // starts at 0.
            type.AttributeDescriptors.Add(new AttributeDescriptor("Quality",
                Strings.Quality, Ralvatix.Tools.AttributeValue.TypeCode.String, OPCQualityUtilities.GetQualityVisibleName(
                (int)OPCQualityDetailed.Bad), false));
            type.AttributeDescriptors.Add(new AttributeDescriptor("QualityN",
                Strings.QualityN, Ralvatix.Tools.AttributeValue.TypeCode.Int32, 0, false));
            type.AttributeDescriptors.Add(new AttributeDescriptor("Name",
                Strings.Name, Ralvatix.Tools.AttributeValue.TypeCode.String, string.Empty, true));

            // Fill ConditionTypes
            using (OPCAEServer opcAEServer = OPCAEServer.Create(serverId, computer))
            {
                foreach (string conditionName in opcAEServer.QueryConditionNames(name))
                {
                    AlarmConditionType conditionType = new AlarmConditionType(conditionName);

                    foreach (string subName in opcAEServer.QuerySubConditionNames(conditionName))
                    {
                        conditionType.SubConditions.Add(new AlarmSubConditionType(subName,
                            new SubConditionSeverity(),
                            string.Empty,
                            SubConditionDescription.Default,
                            SubConditionEventCategory.Default, true));
                    }

                    type.AlarmConditionTypes.Add(conditionType);
                }
            }

            // From here on the descriptor uses whatever type the library call returns, not
            // necessarily the instance built above.
            type = ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(
                subscription.ProjectItem, type);

            // Create TagDescriptor
            OPCAETagDescriptor descriptor = new OPCAETagDescriptor(ObjectModel.Utilities.CreateNameWithRequireLength(
                ArrayUtilities.CreateUniqueName(subscription.TagDescriptors, name.Replace('.', '_'))), type);
            // These fields have no setters, so they are assigned directly here after construction.
            descriptor.m_opcName = name;
            descriptor.m_opcFullName = opcName;
            subscription.TagDescriptors.Add(descriptor);
            // Set runtime opc item name
            ((ITaggedObjectTreeNode)subscription.Owner).DataAccess.SetValue(
                   descriptor.Name, "Name", new AttributeValue(name));
        }

        /// <summary>
        /// Writes both keys that the SerializationInfo constructor reads. Callers need the
        /// serialization-formatter permission.
        /// </summary>
        [SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(OPCAETagNameProperty, m_opcFullName);
            info.AddValue(OPCAETagSlimNameProperty, m_opcName);
        }

        /// <summary>
        /// The write order here defines the stream layout that the deserializer constructor reads.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_opcFullName);
            serializer.Write(m_opcName);
        }
    }
}

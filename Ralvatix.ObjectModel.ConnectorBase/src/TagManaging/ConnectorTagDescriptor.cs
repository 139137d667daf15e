/*
 * Two tag descriptor kinds live here: SystemTagDescriptor, whose name can be reassigned only to
 * its current value, and ConnectorTagDescriptor, which pairs a descriptor with the connector's own
 * IConnectorTag. AddToConnector builds a descriptor type from the tag's attributes, puts it in the
 * project library and adds a uniquely named descriptor to the connector. Both classes support two
 * serialization paths. One is the standard SerializationInfo path. The other is a custom
 * serializer that writes base data, then a version number, and for connector tags the
 * binary-formatted tag; the Load factories read fields back in that order.
 */
using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel;

namespace Ralvatix.ObjectModel.ConnectorBase.TagManaging
{
    /// <summary>
    /// Class designed to describe system tags
    /// </summary>
    [Serializable]
    sealed internal class SystemTagDescriptor : TagDescriptor
    {
        #region Constants

        /// <summary>
        /// Written after the base data by Serialize and checked on custom load; changing it breaks
        /// reading of data saved with the old value.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region Constructors

        internal SystemTagDescriptor(string name, TagDescriptorType type)
            : base(name, type)
        {
        }

        #region Serialization support

        public SystemTagDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private SystemTagDescriptor(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The version is read right after the base fields, mirroring the order in Serialize.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        #endregion

        #endregion

        #region Overrides

        /// <summary>
        /// See <see cref="TagDescriptor.Name">base method</see>
        /// </summary>
        public override string Name
        {
            get { return base.Name; }
            set
            {
                // The condition passed is whether the name would actually change, so assigning the
                // current name again passes the check.
                Constraints.CheckNotIsReadOnly(value != base.Name, "Name");
                base.Name = value;
            }
        }

        #endregion

        #region Serialization support

        public static object Load(ICustomDeserializer deserializer)
        {
            return new SystemTagDescriptor(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }

        #endregion
    }

	/// <summary>
	/// Class designed to describe connector tags
	/// </summary>
	[Serializable]
	sealed internal class ConnectorTagDescriptor : TagDescriptor
	{
		#region Constants

		private const int Version = 1;

		#endregion

		#region Fields

		/// <summary>
		/// The connector-side tag, set by AddToConnector or restored on deserialization, and saved
		/// together with the descriptor.
		/// </summary>
		private IConnectorTag m_tag;

		#endregion

		#region Constructors

		/// <summary>
		/// Private, so new connector descriptors are made only through AddToConnector.
		/// </summary>
		private ConnectorTagDescriptor(string name, TagDescriptorType type)
			: base(name, type)
		{
		}

		#region Serialization support

		public ConnectorTagDescriptor(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
			// Reads the "Tag" entry that GetObjectData writes.
			m_tag = (IConnectorTag)info.GetValue("Tag", typeof(IConnectorTag));
		}

		private ConnectorTagDescriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			// The tag follows the version in the stream, matching the write order in Serialize.
			m_tag = (IConnectorTag)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
		}

		#endregion

		#endregion

		#region Properties

		[Browsable(false)]
		public IConnectorTag Tag
		{
			get { return m_tag; }
		}

		#endregion

		#region Serialization support

		public static object Load(ICustomDeserializer deserializer)
		{
			return new ConnectorTagDescriptor(deserializer);
		}

		#endregion

		#region Add new tag at all

		public static void AddToConnector(ConnectorObject connector, IConnectorTag tag)
		{
			Constraints.CheckNotNull(connector, "connector");
			Constraints.CheckNotNull(tag, "tag");

			// Each attribute the tag reports becomes one attribute descriptor; its type is
			// converted to a type code and its default value is wrapped in an AttributeValue.
			AttributeInfo[] attributes = tag.QueryAttributes();
			TagDescriptorType type = new TagDescriptorType();
			foreach (AttributeInfo attribute in attributes)
			{
				type.AttributeDescriptors.Add(new AttributeDescriptor(
					attribute.Name,
					attribute.UserName,
					AttributeValue.GetValueTypeAsTypeCode(attribute.Type),
					attribute.TypeSize,
					new AttributeValue(attribute.DefaultValue),
					attribute.IsValueReadOnly));
			}
			// The type returned by the library call replaces the locally built one, so the
			// descriptor uses the library's instance.
			type = Utilities.EnsureTagDescriptorTypeExistsInLib(connector.ProjectItem, type);
			// Dots in the tag name become underscores, and the result is made unique among the
			// connector's descriptors before the length helper runs. For example, "Device1.Temp"
			// becomes "Device1_Temp".
			ConnectorTagDescriptor item = new ConnectorTagDescriptor(
				Utilities.CreateNameWithRequireLength(
				ArrayUtilities.CreateUniqueName(connector.TagDescriptors, tag.QueryName().Replace('.', '_'))), type);
			// The tag is attached before the descriptor enters the connector's collection.
			item.m_tag = tag;
			connector.TagDescriptors.Add(item);
		}

		#endregion

		#region Serialization support

		/// <summary>
		/// See <see cref="TagDescriptor.GetObjectData">base method</see>
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			Constraints.CheckNotNull(info, "info");
			// Stored under the same "Tag" key the serialization constructor reads.
			info.AddValue("Tag", m_tag);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize (serializer);
			serializer.Write(Version);
			// Written last, after the version, so that the private deserializing constructor can
			// read it back in the same order.
			CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_tag);
		}

		#endregion
	}
}

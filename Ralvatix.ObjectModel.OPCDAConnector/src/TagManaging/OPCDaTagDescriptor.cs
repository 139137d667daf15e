/*
 * Describes one OPC DA item as a project tag, holding the item's type, its OPCItem settings and
 * the mapping from OPC property ids to generated tag attribute names. AddToConnector and Create
 * build a tag descriptor type with seven fixed attributes plus one per OPC property, pass it
 * through EnsureTagDescriptorTypeExistsInLib and wrap it in a new descriptor. AddToConnector also
 * makes the tag name unique within the group, adds the tag and sets its Name attribute.
 * Persistence has two paths that must stay in step with their readers: GetObjectData pairs with
 * the SerializationInfo constructor, and Serialize pairs with the ICustomDeserializer constructor
 * reached through Load.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;

using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.OPCDAConnector.TagManaging
{
	[Serializable] 
	internal sealed class OPCDATagDescriptor:
		TagDescriptor
	{
		/// <summary>
		/// Written after the base data by Serialize and checked by the custom deserializing
		/// constructor; change it together with any change to the written field order.
		/// </summary>
		const int Version	= 1;

		/// <summary>
		/// OPC item type chosen at creation; it also gives the Value attribute's type code and
		/// serves as the requested data type when the item asks for none.
		/// </summary>
		readonly OPCItemType m_typeId;

		OPCItem m_opcItem;

		/// <summary>
		/// One entry per OPC property, in the order the properties were passed at creation; each
		/// links a property id to its generated attribute name and type code.
		/// </summary>
		readonly AttributeInfo [] m_attributes = new AttributeInfo[0];

		/// <summary>
		/// When the item requests VT_EMPTY, the type id becomes the requested data type; both
		/// deserializing constructors apply the same rule to stored data.
		/// </summary>
		OPCDATagDescriptor(
			string name, 
			Ralvatix.ObjectModel.TagManaging.TagDescriptorType type, 
			OPCItemType typeId, 
			OPCItem item,
			AttributeInfo [] attributes):
			base(name, type)
		{
			m_typeId = typeId;

			m_opcItem = item;

			if(m_opcItem.RequestedDataType == (int)VarEnum.VT_EMPTY)
			{
				m_opcItem.RequestedDataType = (int)m_typeId;
			}

			m_attributes = attributes;
		}
		
		

		[Ralvatix.ObjectModel.OPCDAConnector.Resources.LCategory("OPCDATagDescriptor")]
		[Ralvatix.ObjectModel.OPCDAConnector.Resources.LDisplayName("OPCItemId")]
		[Ralvatix.ObjectModel.OPCDAConnector.Resources.LDescription("OPCItemIdDescription")]
		public string OPCItemId
		{
			get
			{
				return m_opcItem.ItemId;
			}
		}

		[Ralvatix.ObjectModel.OPCDAConnector.Resources.LCategory("OPCDATagDescriptor")]
		[Ralvatix.ObjectModel.OPCDAConnector.Resources.LDisplayName("TypeId")]
		[Ralvatix.ObjectModel.OPCDAConnector.Resources.LDescription("TypeIdDescription")]
		public OPCItemType TypeId
		{
			get
			{
				return m_typeId;
			}
		}

		[Browsable(false)]
		public OPCItem OPCItem
		{
			get
			{
				return m_opcItem;
			}
		}

		[Browsable(false)]
		public AttributeInfo [] Attributes
		{
			get
			{
				return m_attributes;
			}
		}

		// Custom deserialization of objects implementing the ICustomSerializable 
		// interface must provide a Load() function & constructor with the following 
		// signature
		public OPCDATagDescriptor(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
            Constraints.CheckNotNull(info, "info");

			m_typeId = (OPCItemType)info.GetInt32("m_typeId");

			// The item is stored as five flat values rather than as an object, so a new OPCItem is
			// rebuilt from the keys GetObjectData writes.
			m_opcItem = new OPCItem();

			m_opcItem.ItemId		= info.GetString("m_opcItem.ItemId");
			m_opcItem.AccessPath	= info.GetString("m_opcItem.AccessPath");
			m_opcItem.isActive		= info.GetBoolean("m_opcItem.isActive");
			m_opcItem.ClientId		= info.GetInt32("m_opcItem.ClientId");
			m_opcItem.RequestedDataType	= info.GetInt32("m_opcItem.RequestedDataType");

			if(m_opcItem.RequestedDataType == (int)VarEnum.VT_EMPTY)
			{
				m_opcItem.RequestedDataType = (int)m_typeId;
			}

			m_attributes	= (AttributeInfo[])info.GetValue("m_attributes", typeof(AttributeInfo[]));
		}

		OPCDATagDescriptor(ICustomDeserializer deserializer) : 
			base(deserializer)
		{
			// The version is read right after the base data, matching the order Serialize writes;
			// CheckVersion compares it with Version.
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);

			m_typeId = (OPCItemType)deserializer.ReadInt32();

			string itemId = deserializer.ReadString();
			string accessPath = deserializer.ReadString();
			bool isActive = deserializer.ReadBoolean();
			int clientId  = deserializer.ReadInt32();
			int requestedTypeId  = deserializer.ReadInt32();

			m_opcItem = new OPCItem();

			m_opcItem.ItemId = itemId;
			m_opcItem.AccessPath = accessPath;
			m_opcItem.isActive = isActive;
			m_opcItem.ClientId = clientId;
			m_opcItem.RequestedDataType = requestedTypeId;

			if(m_opcItem.RequestedDataType == (int)VarEnum.VT_EMPTY)
			{
				m_opcItem.RequestedDataType = (int)m_typeId;
			}

			// The count is followed by one triple per attribute (id, name, type code), read in the
			// order Serialize writes them; a count of zero yields an empty array.
			int count = deserializer.ReadInt32();

			m_attributes = new AttributeInfo[count];

			for(int i = 0; i < count; ++i)
			{
				int attributeId = deserializer.ReadInt32();
				string attributeYName = deserializer.ReadString();
				TypeCode attributeTypeId = (TypeCode)deserializer.ReadInt32();

				m_attributes[i] = new AttributeInfo(attributeId,  attributeYName, attributeTypeId);
			}
		}

		#region Serializing and Deserializing


		/// <summary>
		/// Exposes the private ICustomDeserializer constructor to the custom deserialization code.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new OPCDATagDescriptor(deserializer);
		}


		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);

			// Key names here must match the strings read by the SerializationInfo constructor.
			info.AddValue("m_typeId", m_typeId);

			info.AddValue("m_opcItem.ItemId",			m_opcItem.ItemId);
			info.AddValue("m_opcItem.AccessPath",		m_opcItem.AccessPath);
			info.AddValue("m_opcItem.isActive",			m_opcItem.isActive);
			info.AddValue("m_opcItem.ClientId",			m_opcItem.ClientId);
			info.AddValue("m_opcItem.RequestedDataType",m_opcItem.RequestedDataType);

			info.AddValue("m_attributes", m_attributes);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			// Base data comes first, then Version, the type id, the five item fields, the
			// attribute count and each attribute's id, name and type code; the ICustomDeserializer
			// constructor reads in exactly this order.
			base.Serialize (serializer);

			serializer.Write(Version);

			serializer.Write((int)m_typeId);

			serializer.Write(m_opcItem.ItemId);
			serializer.Write(m_opcItem.AccessPath);
			serializer.Write(m_opcItem.isActive);
			serializer.Write(m_opcItem.ClientId);
			serializer.Write(m_opcItem.RequestedDataType);

			serializer.Write(m_attributes.Length);

			foreach(AttributeInfo info in m_attributes)
			{
				serializer.Write(info.Id);
				serializer.Write(info.Name);
				serializer.Write((int)info.TypeId);
			}
		}

		#endregion

		#region Connector Interface

		/// <summary>
		/// Builds the descriptor type and the tag, then adds the tag to the group. The tag name is
		/// the item id with dots replaced by underscores, made unique against the group's existing
		/// tags; for item id Channel1.Device1.Tag1 it starts from Channel1_Device1_Tag1. A null
		/// argument is rejected through Constraints before anything is built.
		/// </summary>
		public static void AddToConnector(
			OPCDAGroup		connector,
			OPCItem			tagInfo,
			OPCItemType		typeId,
			OPCProperty []	tagAttributeInfos)
		{
            Constraints.CheckNotNull(connector, "connector");
            Constraints.CheckNotNull(tagInfo, "tagInfo");
            Constraints.CheckNotNull(tagAttributeInfos, "tagAttributes");

			// Create tagDesctiptionType
			TagDescriptorType tagDescriptionType = new TagDescriptorType();

			// The seven fixed attributes are added first, so generated property attribute names
			// are made unique against them as well as against each other.
			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Time", 
				Strings.Time, 
				TypeCode.DateTime, 
				DateTime.MinValue, true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Quality", 
				Strings.Quality, 
				TypeCode.String, 
				OPCQualityUtilities.GetQualityVisibleName((int)OPCQuality.Good), true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"QualityN", 
				Strings.QualityN, 
				TypeCode.Int32, 
				0, true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Error", 
				Strings.Error, 
				TypeCode.Int32, 
				0, true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"WriteError", 
				Strings.WriteError, 
				TypeCode.Int32, 
				0, true));

            // Value is the only fixed attribute whose type follows the item type, mapped through
            // OPCItemTypeHelper.
            tagDescriptionType.AttributeDescriptors.Add(
                new AttributeDescriptor(
                "Value", 
                Strings.Value,
                OPCItemTypeHelper.GetAttributeValueTypeId(typeId)));

			// Add name
			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Name", 
				Strings.Name, 
				TypeCode.String, 
				string.Empty, true));

			AttributeInfo [] attributeInfos = new AttributeInfo[tagAttributeInfos.Length];

			for(int i = 0; i < tagAttributeInfos.Length; ++i)
			{
				// A null or empty property description falls back to Strings.Attribute; the name
				// then gets a # prefix and its dots become underscores, so a description of
				// Scan.Rate becomes #Scan_Rate before being made unique.
				string attributeName = tagAttributeInfos[i].Description;
				if(attributeName == null || attributeName.Length == 0)
				{
					attributeName = Strings.Attribute;
				}

				// Generate unique name
				string attributeYName = ArrayUtilities.CreateUniqueName(
					tagDescriptionType.AttributeDescriptors, 
					"#" + attributeName.Replace('.', '_'));

				TypeCode attributeTypeId = OPCItemTypeHelper.GetAttributeValueTypeId(
					(OPCItemType)tagAttributeInfos[i].TypeId);
		
				// The descriptor name passes through CreateNameWithRequireLength, and its default
				// value is an empty AttributeValue of the mapped type code.
				tagDescriptionType.AttributeDescriptors.Add( 
					new AttributeDescriptor(
					ObjectModel.Utilities.CreateNameWithRequireLength(attributeYName), 
					attributeName, 
					attributeTypeId,
					256,
					new AttributeValue(attributeTypeId),
					true));

				// Entry i corresponds to tagAttributeInfos[i] and keeps its property id with the
				// generated name and type code.
				attributeInfos[i] = new AttributeInfo(tagAttributeInfos[i].Id, attributeYName, attributeTypeId);
			}

            // The tag is built with the type this call returns, which need not be the instance
            // created above.
            tagDescriptionType = ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(
                connector.ProjectItem,
                tagDescriptionType);

			OPCDATagDescriptor tag = new OPCDATagDescriptor(
				ObjectModel.Utilities.CreateNameWithRequireLength(ArrayUtilities.CreateUniqueName(connector.TagDescriptors, 
				tagInfo.ItemId.Replace('.', '_'))), 
				tagDescriptionType,
				typeId,
				tagInfo,
				attributeInfos);

			// The tag is added first, and its Name attribute is then set by tag name through the
			// owner's DataAccess to the item id with its dots intact, e.g. Channel1.Device1.Tag1
			// for tag Channel1_Device1_Tag1.
			connector.TagDescriptors.Add(tag);

			// Change initial data
			((ITaggedObjectTreeNode)connector.Owner).DataAccess.SetValue(tag.Name, "Name", new AttributeValue(tagInfo.ItemId));
		}

		/// <summary>
		/// Builds the same descriptor type and tag as AddToConnector but returns the tag without
		/// adding it to the group, making its name unique or setting its Name attribute value.
		/// </summary>
		public static OPCDATagDescriptor Create(
			OPCDAGroup		connector,
			OPCItem			tagInfo,
			OPCItemType		typeId,
			OPCProperty []	tagAttributeInfos)
		{
            Constraints.CheckNotNull(connector, "connector");
            Constraints.CheckNotNull(tagInfo, "tagInfo");
            Constraints.CheckNotNull(tagAttributeInfos, "tagAttributes");

			// Create tagDesctiptionType
			TagDescriptorType tagDescriptionType = new TagDescriptorType();

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Time", 
				Strings.Time, 
				TypeCode.DateTime, 
				DateTime.MinValue, true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Quality", 
				Strings.Quality, 
				TypeCode.String, 
				OPCQualityUtilities.GetQualityVisibleName((int)OPCQuality.Good), true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"QualityN", 
				Strings.QualityN, 
				TypeCode.Int32, 
				0, true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Error", 
				Strings.Error, 
				TypeCode.Int32, 
				0, true));

			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"WriteError", 
				Strings.WriteError, 
				TypeCode.Int32, 
				0, true));

            tagDescriptionType.AttributeDescriptors.Add(
                new AttributeDescriptor(
                "Value", 
                Strings.Value,
                OPCItemTypeHelper.GetAttributeValueTypeId(typeId)));

			// Add name
			tagDescriptionType.AttributeDescriptors.Add( 
				new AttributeDescriptor(
				"Name", 
				Strings.Name, 
				TypeCode.String, 
				string.Empty, true));

			AttributeInfo [] attributeInfos = new AttributeInfo[tagAttributeInfos.Length];

			for(int i = 0; i < tagAttributeInfos.Length; ++i)
			{
				string attributeName = tagAttributeInfos[i].Description;
				if(attributeName == null || attributeName.Length == 0)
				{
					attributeName = Strings.Attribute;
				}

				// Generate unique name
				string attributeYName = ArrayUtilities.CreateUniqueName(
					tagDescriptionType.AttributeDescriptors, 
					"#" + attributeName.Replace('.', '_'));

				TypeCode attributeTypeId = OPCItemTypeHelper.GetAttributeValueTypeId(
					(OPCItemType)tagAttributeInfos[i].TypeId);
		
				tagDescriptionType.AttributeDescriptors.Add( 
					new AttributeDescriptor(
					ObjectModel.Utilities.CreateNameWithRequireLength(attributeYName), 
					attributeName, 
					attributeTypeId,
					256,
					new AttributeValue(attributeTypeId),
					true));

				attributeInfos[i] = new AttributeInfo(tagAttributeInfos[i].Id, attributeYName, attributeTypeId);
			}

            tagDescriptionType = ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(
                connector.ProjectItem,
                tagDescriptionType);

			// The name is only the item id with dots replaced and the length rule applied, so a
			// caller adding this tag to a group must handle name clashes itself.
			OPCDATagDescriptor tag = new OPCDATagDescriptor(
				ObjectModel.Utilities.CreateNameWithRequireLength(tagInfo.ItemId.Replace('.', '_')), 
				tagDescriptionType,
				typeId,
				tagInfo,
				attributeInfos);

			return tag;
		}
		#endregion
	}
}

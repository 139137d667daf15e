/*
 * Describes one OPC HDA item as a project tag and persists it. Create builds a tag type with Name,
 * Error and Value attributes, where the Value type comes from the OPC item type. It then names the
 * tag after the item id. The descriptor can be stored through SerializationInfo or through the
 * custom serializer. On load, both constructors keep only the type id, the full item id and the
 * requested data type in readonly fields. OnCompleteLoading then rebuilds the OPC item from those
 * fields. In both the stored item and the loaded fields, a requested data type of 0 is replaced by
 * the numeric type id.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

using Ralvatix.Clients.OPCHDAClient;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.ObjectModel.OPCHDAConnector.Resources;

using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.OPCHDAConnector.TagManaging
{
    /// <summary>
    /// A OPCHDA tag descriptor.
    /// </summary>
    [Serializable]
    public sealed class OPCHDATagDescriptor : TagDescriptor
    {
        /// <summary>
        /// [en] The specialization version.
        /// [ru] Версия конкретизации.
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// This key marks a serialized form that holds only the item name. When it is read, the
        /// type id becomes the default value and the requested data type stays 0.
        /// </summary>
        private const string OPCHDATagNameProperty = "OPCHDATagName";

        #region Fields

        /// <summary>
        /// [en] The type id.
        /// [ru] Идентификатор типа.
        /// </summary>
        private readonly OPCItemType m_typeId;
        /// <summary>
        /// [en] Opc item.
        /// [ru] Opc Элемент.
        /// </summary>
        private OPCHDATagItem m_opcItem;
        /// <summary>
        /// [en]
        /// Full OPC tag name.
        /// [ru]
        /// Имя OPC-тэга.
        /// </summary>
        private readonly string m_itemFullId;
        /// <summary>
        /// [en]
        /// Data type of item.
        /// [ru]
        /// Тип данных элемента.
        /// </summary>
        private readonly int m_itemRequestedDataType;

        #endregion Fields

        #region Construction
        /// <summary>
        /// If the item has no requested data type (0), the item's RequestedDataType is set to the
        /// numeric value of the type id. This happens in the same way the loading paths fall back.
        /// </summary>
        private OPCHDATagDescriptor(string name, TagDescriptorType type, OPCItemType typeId, OPCHDATagItem item)
            : base(name, type)
        {
            m_typeId = typeId;
            m_opcItem = item;

            if (m_opcItem.RequestedDataType == 0)
            {
                m_opcItem.RequestedDataType = (int)m_typeId;
            }
        }	// constructor
  
        /// <summary>
        /// The first branch needs all three keys written by GetObjectData. If only the name key is
        /// present, the second branch runs. Anything else fails with SerializationException. In
        /// every branch m_opcItem stays null until OnCompleteLoading runs.
        /// </summary>
        public OPCHDATagDescriptor(SerializationInfo/*!*/ info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            if (SerializationUtilities.IsValueExists("m_opcItem.FullId", info) &&
                SerializationUtilities.IsValueExists("m_typeId", info) &&
                SerializationUtilities.IsValueExists("m_opcItem.RequestedDataType", info))
            {
                m_itemFullId = info.GetString("m_opcItem.FullId");
                m_typeId = (OPCItemType)info.GetInt32("m_typeId");

                m_itemRequestedDataType = info.GetInt32("m_opcItem.RequestedDataType");

                // A stored 0 means no explicit data type, so the type id is used instead. For
                // example, 0 with type id 5 gives 5.
                if (m_itemRequestedDataType == 0)
                {
                    m_itemRequestedDataType = (int)m_typeId;
                }
            }
            else if (SerializationUtilities.IsValueExists(OPCHDATagNameProperty, info))
            {
                // Here there is no fallback, so the requested data type stays 0 when the item is
                // rebuilt.
                m_itemFullId = info.GetString(OPCHDATagNameProperty);
                m_typeId = default(OPCItemType);
                m_itemRequestedDataType = 0;
            }
            else
            {
                throw new SerializationException();
            }
        }	// constructor

        private OPCHDATagDescriptor(ICustomDeserializer/*!*/ deserializer)
            : base(deserializer)
        {
            // Reads fields in the order Serialize writes them: version, type id, full id, then
            // requested data type. Any change to the order must be made on both sides.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);

            m_typeId = (OPCItemType)deserializer.ReadInt32();
            m_itemFullId = deserializer.ReadString();
            m_itemRequestedDataType = deserializer.ReadInt32();

            if (m_itemRequestedDataType == 0)
            {
                m_itemRequestedDataType = (int)m_typeId;
            }
        }	// constructor

        #endregion Construction

        #region Properties

        #region Public
        /// <summary>
        /// Gets OPCItemId.
        /// </summary>
        [LCategory("OPCHDATagDescriptor")]
        [LDisplayName("OPCItemId")]
        [LDescription("OPCItemIdDescription")]
        public string OPCItemId
        {
            // This throws on a descriptor that was deserialized but not yet completed, because
            // m_opcItem is still null.
            get { return m_opcItem.FullId; }
        }
        /// <summary>
        /// Gets TypeId.
        /// </summary>
        [LCategory("OPCHDATagDescriptor")]
        [LDisplayName("TypeId")]
        [LDescription("TypeIdDescription")]
        public OPCItemType TypeId
        {
            get { return m_typeId; }
        }

        /// <summary>
        /// Gets OPCItem.
        /// </summary>
        [Browsable(false)]
        public OPCHDATagItem OPCItem
        {
            get { return m_opcItem; }
        }

        #endregion Public

        #endregion

        #region Methods

        #region Internal
        public static object Load(ICustomDeserializer deserializer)
        {
            return new OPCHDATagDescriptor(deserializer);
        }	// Load

        public static OPCHDATagDescriptor Create(OPCHDAConnectorObject/*!*/ connector,
            OPCHDATagItem/*!*/ tagInfo, OPCItemType typeCode)
        {
            Constraints.CheckNotNull(connector, "connector");
            Constraints.CheckNotNull(tagInfo, "tagInfo");

            // A new type is built for every call. The Value attribute's type depends on typeCode,
            // so items with different types get different descriptor types.
            TagDescriptorType type = new TagDescriptorType();

            #region AttributeDescriptors
            type.AttributeDescriptors.Add(new AttributeDescriptor("Name", "Name", TypeCode.String, string.Empty, true));
            type.AttributeDescriptors.Add(new AttributeDescriptor("Error", "Error", TypeCode.Boolean, 0, true));
            // OPCItemTypeHelper maps the OPC item type to the attribute value type. Name defaults
            // to an empty string and Error to 0.
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value",
                OPCItemTypeHelper.GetAttributeValueTypeId(typeCode), 0, true));
            #endregion

            // The descriptor uses the instance that this call returns for the connector's project
            // item, not the type built above.
            type = Utilities.EnsureTagDescriptorTypeExistsInLib(connector.ProjectItem, type);

            // Dots in the item id become underscores before the name is adjusted for length. For
            // example, "Plant.Unit1.Temp" becomes "Plant_Unit1_Temp".
            return new OPCHDATagDescriptor(Utilities.CreateNameWithRequireLength(tagInfo.FullId.Replace('.', '_')), type,
                typeCode, tagInfo);
        }	// Create
        #endregion Internal

        #region Protected
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Id and FullId both receive the stored full id. These fields are the only item state
            // that gets persisted.
            m_opcItem = new OPCHDATagItem();
            m_opcItem.FullId = m_itemFullId;
            m_opcItem.Id = m_itemFullId;
            m_opcItem.RequestedDataType = m_itemRequestedDataType;

            base.OnCompleteLoading(loadingType);
        }	// OnCompleteLoading
        /// <summary>
        /// Внутренний метод для сериализации данных, в деспериализованную структуру.
        /// </summary>
        /// <param name="info">Данные для сериализации.</param>
        /// <param name="context">Информацию о потоке данных (контекст).</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo/*!*/ info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // These three keys are the ones the serialization constructor checks for. Renaming any
            // of them makes older data fall back to the name-only branch or fail.
            info.AddValue("m_typeId", m_typeId);
            info.AddValue("m_opcItem.FullId", m_opcItem.FullId);
            info.AddValue("m_opcItem.RequestedDataType", m_opcItem.RequestedDataType);
        }	// GetObjectData
        public override void Serialize(ICustomSerializer/*!*/ serializer)
        {
            base.Serialize(serializer);

            // The version is written after the base data, which matches where the loading
            // constructor checks it.
            serializer.Write(Version);

            serializer.Write((int)m_typeId);
            serializer.Write(m_opcItem.FullId);
            serializer.Write(m_opcItem.RequestedDataType);
        }	// Serialize
        #endregion Protected
        #endregion
    }	// OPCHDATagDescriptor
}	// Ralvatix.ObjectModel.OPCHDAConnector.TagManaging

/*
 * Holds one source that feeds a history: a node locator, a tag name, an attribute name and a
 * settings group id, plus its own Guid identity. The same five values travel by three routes:
 * copying from another IHistorySource, standard .NET serialization through GetObjectData and the
 * private SerializationInfo constructor, and the custom serializer through Serialize and the
 * ICustomDeserializer constructor. Each writer and its matching reader must agree on the keys or
 * on the field order. All setters are internal, so outside the assembly the object cannot be
 * changed once it is built.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Serializable together with ISerializable means the formatter calls GetObjectData to save and
    /// the private constructor to restore, instead of copying the fields itself.
    /// </summary>
    [Serializable]
    public sealed class HistorySource : IHistorySource, ISerializable, ICustomSerializable, IClipboardBoundObject
    {
        #region Fields (5) 

        /// <summary>
        /// Identity of the source. New sources get a fresh Guid, while copying and both
        /// deserialization routes keep the existing one.
        /// </summary>
        private Guid m_id;
        private ObjectTreeNodeLocator m_node;
        private string m_tag;
        private string m_attribute;
        private Guid m_settingsGroupId;

        #endregion Fields 

        #region Constructors (4) 

        /// <summary>
        /// Создает новый объект источника истории.
        /// </summary>      
        /// <param name="node">Локатор узла объекта системы, который является источником истории.</param>
        /// <param name="tag">Имя тэга.</param>
        /// <param name="attribute">Атрибут, информация из которого поставляется в историю.</param>
        /// <param name="settingsGroupId">идентификатор группы настроек</param>
        public HistorySource( ObjectTreeNodeLocator node, string tag, string attribute, Guid settingsGroupId )
        {
            // Only this constructor creates a new identity. The copy constructor below keeps the
            // source's Id, so a copy carries the same Id as the object it came from.
            m_id = Guid.NewGuid();
            m_node = node;
            m_tag = tag;
            m_attribute = attribute;
            m_settingsGroupId = settingsGroupId;
        }

        /// <summary>
        /// Создает новый объект источника истории на основе аргументов ссылки на интерфейс <see cref="IHistorySource"/>.
        /// </summary>
        /// <param name="source">Источник истории.</param>
        public HistorySource( IHistorySource source )
        {
            this.m_id = source.Id;
            this.m_node = source.Node;
            this.m_tag = source.Tag;
            this.m_attribute = source.Attribute;
            this.m_settingsGroupId = source.SettingsGroupId;
        }

        /// <summary>
        /// The keys read here must match the ones GetObjectData writes exactly; GetValue throws a
        /// SerializationException for a key that is missing.
        /// </summary>
        private HistorySource( SerializationInfo info, StreamingContext context )
        {
            m_id = ( Guid ) info.GetValue( "Id", typeof( Guid ) );
            m_node = ( ObjectTreeNodeLocator ) info.GetValue( "Node", typeof( ObjectTreeNodeLocator ) );
            m_tag = info.GetString( "Tag" );
            m_attribute = info.GetString( "Attribute" );
            m_settingsGroupId = ( Guid ) info.GetValue( "SettingsGroupId", typeof( Guid ) );
        }

        public HistorySource( ICustomDeserializer deserializer )
        {
            // The stream starts with a format version. Only 1, the value Serialize writes, is
            // accepted, and any other value throws before a single field is read.
            if ( deserializer.ReadInt32() != 1 ) throw new NotSupportedException();
            // Guids travel as the 16-byte array from ToByteArray. The read order here must stay
            // Id, Node, Tag, Attribute, SettingsGroupId, the same order Serialize uses.
            m_id = new Guid( deserializer.ReadBytes() );
            m_node = deserializer.ReadObject<ObjectTreeNodeLocator>();
            m_tag = deserializer.ReadString();
            m_attribute = deserializer.ReadString();
            m_settingsGroupId = new Guid( deserializer.ReadBytes() );
        }

        #endregion Constructors 

        #region ISerializable Members

        /// <summary>
        /// The demand requires every caller up the stack to hold the serialization formatter
        /// permission before the field values are handed out.
        /// </summary>
        [SecurityPermissionAttribute( SecurityAction.Demand, SerializationFormatter = true )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            info.AddValue( "Id", m_id );
            info.AddValue( "Node", m_node );
            info.AddValue( "Tag", m_tag );
            info.AddValue( "Attribute", m_attribute );
            info.AddValue( "SettingsGroupId", m_settingsGroupId );
        }

        #endregion

        #region ICustomSerializable Members

        public void Serialize( ICustomSerializer serializer )
        {
            // Writes version 1 first. Changing this number needs a matching change in the
            // ICustomDeserializer constructor, which rejects anything other than 1.
            serializer.Write( 1 );
            serializer.Write( m_id.ToByteArray() );
            serializer.Write( m_node );
            serializer.Write( m_tag );
            serializer.Write( m_attribute );
            serializer.Write( m_settingsGroupId.ToByteArray() );
        }

        public void Deserialize( ICustomDeserializer deserializer )
        {
            // Filling an existing instance is not offered; restoring goes through the
            // ICustomDeserializer constructor instead.
            throw new NotSupportedException();
        }

        #endregion

        #region IDeserializationCallback Members

        public void OnDeserialization( object sender )
        {
        }

        #endregion

        #region Properties (5) 

        /// <summary>
        /// Уникальный идентификатор пера.
        /// </summary>
        [LCategory( "General" )]
        [LDisplayName( "Property_HistorySource_Id" )]
        [SortIndex( 0 )]
        public Guid Id
        {
            get { return m_id; }
            internal set { m_id = value; }
        }

        /// <summary>
        /// Локатор узла объекта системы, который является источником истории.
        /// </summary>
        [LCategory( "General" )]
        [LDisplayName( "Property_HistorySource_Node" )]
        [SortIndex( 3 )]
        public ObjectTreeNodeLocator Node
        {
            get { return m_node; }
            internal set { m_node = value; }
        }

        /// <summary>
        /// Имя тэга.
        /// </summary>
        [LCategory( "General" )]
        [LDisplayName( "Property_HistorySource_Tag" )]
        [SortIndex( 1 )]
        public string Tag
        {
            get { return m_tag; }
            internal set { m_tag = value; }
        }

        /// <summary>
        /// Имя атрибута.
        /// </summary>
        [LCategory( "General" )]
        [LDisplayName( "Property_HistorySource_Attribute" )]
        [SortIndex( 2 )]
        public string Attribute
        {
            get { return m_attribute; }
            internal set { m_attribute = value; }
        }

        /// <summary>
        /// Идентификатор группы настроек сервиса.
        /// </summary>
        [Browsable( false )]
        public Guid SettingsGroupId
        {
            // Browsable(false) hides the group id from property grids, but it still takes part in
            // both serialization routes.
            get { return m_settingsGroupId; }
            internal set { m_settingsGroupId = value; }
        }

        #endregion Properties 
    }
}

using System;
using System.ComponentModel;
using System.Linq;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Exporters.Resources;

namespace Ralvatix.ObjectModel.Exporters
{
    /// <summary>
    /// Tag descriptor for exporter folder publication.
    /// </summary>
    [Serializable]
    [ValidParent( typeof( Exporter ) )]
    internal sealed class ExporterFolderPublicationSetupTagDescriptor : TagDescriptor
    {
        #region Fields

        /// <summary>
        /// Instance version.
        /// </summary>
        private const int Version = 1;
        /// <summary>
        /// Name given to every descriptor made by Create; renaming it afterwards is blocked by the
        /// Name setter.
        /// </summary>
        internal const string TagName = "FolderPublicationSetup";

        #endregion

        #region Attributes

        /// <summary>
        /// These attribute names are stored as keys and looked up by code elsewhere, so changing a
        /// value breaks existing data.
        /// </summary>
        internal const string IsPublicationToFolderAttribute = "IsPublicToFolder";
        internal const string PublicationFolderAttribute = "PublicationFolder";
        internal const string IsArchivePublicationAttribute = "IsArchivePublication";

        #endregion
        

        #region ctr's

        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        private ExporterFolderPublicationSetupTagDescriptor( string name, TagDescriptorType type )
            : base( name, type )
        {
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="deserializer"></param>        
        private ExporterFolderPublicationSetupTagDescriptor( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            // Check version
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        #endregion

        #region Serialization/deserialization methods

        /// <summary>
        /// Create instance of ExporterFolderPublicationSetupTagDescriptor based on data from stream
        /// </summary>
        /// <param name="deserializer"></param>
        /// <returns></returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            // Used by the factory registered in the assembly initializer to rebuild the descriptor
            // from saved data.
            return new ExporterFolderPublicationSetupTagDescriptor(deserializer);
        }

        /// <summary>
        /// Saves tag descriptor
        /// </summary>
        /// <param name="serializer"></param>
        public override void Serialize( ICustomSerializer serializer )
        {
            // The base data is written first and the version after it; the deserializing
            // constructor reads in the same order and checks the version.
            base.Serialize( serializer );

            serializer.Write(Version);            
        }

        #endregion
	

        #region props

        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // Throws on any change of name; setting the same name again is allowed.
                Constraints.CheckNotIsReadOnly( value != base.Name, "Name" );
                base.Name = value;
            }
        }

        /// <summary>
        /// Locator to the original TagDescriptorType that this node was made from making a copy.
        /// </summary>
        [Browsable( false )]
        public ObjectTreeNodeLocator TagDescriptorTypeLocator
        {
            get
            {
                return base.TagDescriptorTypeLocator;
            }
            set
            {
                base.TagDescriptorTypeLocator = value;
            }
        }


        #endregion

        #region internal support methods

        /// <summary>
        /// Factory method for ExporterFolderPublicationSetupTagDescriptor.
        /// </summary>
        /// <param name="type">Tag type object for this tag descriptor</param>
        /// <returns>New instance of ExporterFolderPublicationSetupTagDescriptor</returns>
        internal static ExporterFolderPublicationSetupTagDescriptor Create( TagDescriptorType type )
        {
            // The type should come from CreateTagType so the descriptor carries the folder
            // publication attributes.
            return new ExporterFolderPublicationSetupTagDescriptor( TagName, type );
        }

        /// <summary>
        /// Create attribute descriptors for folder publication settings.
        /// </summary>
        /// <returns>Array of attributes</returns>
        private static AttributeDescriptor[] CreateAttributes()
        {
            // Publication is off by default, with an empty folder and no archive publication, so a
            // new descriptor publishes nothing until configured.
            AttributeDescriptor[] attributes = new AttributeDescriptor[]
				{
                    // Folder publication attributes
                    new AttributeDescriptor(IsPublicationToFolderAttribute, Strings.Property_Exporter_IsPublicationToFolder, 
                        Ralvatix.Tools.AttributeValue.TypeCode.Boolean, false, false),

                    new AttributeDescriptor(PublicationFolderAttribute, Strings.Property_Exporter_PublicationFolder, 
                        Ralvatix.Tools.AttributeValue.TypeCode.String, string.Empty, false),

                    new AttributeDescriptor(IsArchivePublicationAttribute, Strings.Property_Exporter_IsArchivePublication, 
                        Ralvatix.Tools.AttributeValue.TypeCode.Boolean, false, false),
				};

            return attributes;
        }

        /// <summary>
        /// Create the template tag type for all ExporterFolderPublicationSetupTagDescriptor
        /// </summary>
        /// <returns></returns>
        internal static TagDescriptorType CreateTagType()
        {
            TagDescriptorType tagType = new TagDescriptorType();

            AttributeDescriptor[] attributes = CreateAttributes();
            // Each call returns a new tag type filled with new attribute descriptors, so separate
            // callers never share descriptor instances.
            Array.ForEach<AttributeDescriptor>(attributes,
                delegate( AttributeDescriptor descriptor ) { tagType.AttributeDescriptors.Add( descriptor ); } );

            return tagType;
        }

        #endregion
    }
}

#region Using Directives

using System;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.TagManaging;
using System.ComponentModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.Exporters
{
    /// <summary>
    /// Describes template of the "EmailPublicationSetup" tag. Inherits from the class "TagDescriptor".
    /// </summary>
    [Serializable]
    [ValidParent(typeof(Exporter))]
    internal sealed class ExporterEmailPublicationSetupTagDescriptor : TagDescriptor
    {
        #region Constants
        /// <summary>
        /// Version of the <see cref="ExporterEmailPublicationSetupTagDescriptor"/> class.
        /// </summary>
        private const Int32 Version = 1;
        /// <summary>
        /// Name of the tag.
        /// </summary>
        internal const String TagName = "EmailPublicationSetup";
        /// <summary>
        /// Name of the  "IsSendEmail" property.
        /// </summary>
        internal const String IsSendEmailAttribute = "IsSendEmail";
        /// <summary>
        /// Name of the  "FromAddress" property.
        /// </summary>
        internal const String FromAddressAttribute = "FromAddress";
        /// <summary>
        /// Name of the  "ToAddresses" property.
        /// </summary>
        internal const String ToAddressesAttribute = "ToAddresses";
        /// <summary>
        /// Name of the  "ReplayToAddress" property.
        /// </summary>
        internal const String ReplayToAddressAttribute = "ReplayToAddress";
        /// <summary>
        /// Name of the  "IsArchiveAttachments" property.
        /// </summary>
        internal const String IsArchiveAttachmentsAttribute = "IsArchiveAttachments";
        /// <summary>
        /// Name of the  "Subject" property.
        /// </summary>
        internal const String SubjectAttribute = "Subject";
        /// <summary>
        /// Name of the  "Body" property.
        /// </summary>
        internal const String BodyAttribute = "Body";
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="ExporterEmailPublicationSetupTagDescriptor"/> class.
        /// </summary>
        /// <param name="name">Template of the tag name.</param>
        /// <param name="type">Type of the tag.</param>
        private ExporterEmailPublicationSetupTagDescriptor(String name, TagDescriptorType type) : base(name, type)
        {
            
        }

        /// <summary>
        /// Initializes new instance of object with attribute value representing 
        /// property values. This constructor is used for deserialization.
        /// </summary>
        /// <param name="deserializer">Instane of ICustomDeserializer.</param>
        private ExporterEmailPublicationSetupTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
        {
            // deserialize class -------------------------------------------------
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        /// <summary>
        /// Creates an instance of the type by deserializing it from the specified deserializer.
        /// </summary>
        /// <param name="deserializer">Custom deserializer instance.</param>
        /// <returns>Deserialized instance.</returns>
        public static Object Load(ICustomDeserializer deserializer)
        {
            // Used as the deserialization entry point; the private constructor reads the base
            // state first, then checks the version written by Serialize.
            return new ExporterEmailPublicationSetupTagDescriptor(deserializer);
        }
        #endregion

        #region Public method overrides

        /// <summary>
        /// Serializes object using specified custom serializer.
        /// </summary>
        /// <param name="serializer">Custom serializer instance.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            // The base state must be written before the version number, because the deserializing
            // constructor reads them in that same order.
            base.Serialize(serializer);

            // serialize class -----------------------------------------------------------------
            serializer.Write(Version);
        }
        #endregion

        /// <summary>
        /// Gets/sets the name of the tag.
        /// </summary>
        public override String Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Any attempt to change the name is rejected as read-only; setting it to its
                // current value is the only assignment that passes.
                Constraints.CheckNotIsReadOnly(value != Name, "Name");
                base.Name = value;
            }
        }

        /// <summary>
        /// Template of the type descriptor.
        /// tag type descriptor
        /// </summary>
        [Browsable(false)]
        public ObjectTreeNodeLocator TagDescriptorTypeLocator
        {
            // Only forwards to the base property; hidden from the property grid by the Browsable
            // attribute.
            get { return base.TagDescriptorTypeLocator; }
            set { base.TagDescriptorTypeLocator = value; }
        }

        /// <summary>
        /// Creates an instance of the "ExporterEmailPublicationSetupTagDescriptor" class.
        /// </summary>
        /// <param name="type">Type of the template descriptor.</param>
        /// <returns>Created descriptor of the tag.</returns>
        internal static ExporterEmailPublicationSetupTagDescriptor Create(TagDescriptorType type)
        {
            // Every descriptor made here takes the fixed tag name, which the Name setter then
            // keeps from changing.
            return new ExporterEmailPublicationSetupTagDescriptor(TagName, type);
        }

        /// <summary>
        /// Each attribute is created with its name constant, a display string, a type code, a
        /// default value and a final false flag. The string attributes default to empty, the
        /// boolean ones to false.
        /// </summary>
        private static AttributeDescriptor[] CreateAttributes()
        {
            return new AttributeDescriptor[]
            {
                new AttributeDescriptor(
                    IsSendEmailAttribute,
                    Strings.Property_Exporter_IsSendEmail,
                    TypeCode.Boolean,
                    false, false),
                new AttributeDescriptor(
                    FromAddressAttribute,
                    Strings.Property_Exporter_FromAddress,
                    TypeCode.String,
                    String.Empty, false),
                new AttributeDescriptor(
                    ToAddressesAttribute,
                    Strings.Property_Exporter_ToAddresses,
                    TypeCode.String,
                    String.Empty, false),
                new AttributeDescriptor(
                    ReplayToAddressAttribute,
                    Strings.Property_Exporter_ReplayToAddress,
                    TypeCode.String,
                    String.Empty, false),
                new AttributeDescriptor(
                    SubjectAttribute,
                    Strings.Property_Exporter_Subject,
                    TypeCode.String,
                    String.Empty, false),
                new AttributeDescriptor(
                    BodyAttribute,
                    Strings.Property_Exporter_Body,
                    TypeCode.String,
                    String.Empty, false),
                new AttributeDescriptor(
                    IsArchiveAttachmentsAttribute,
                    Strings.Property_Exporter_IsArchiveAttachments,
                    TypeCode.Boolean,
                    false, false),
            };
        }

        /// <summary>
        /// A fresh set of attribute descriptors is built for each call, so tag types created here
        /// share no descriptor instances.
        /// </summary>
        internal static TagDescriptorType CreateTagType()
        {
            TagDescriptorType type = new TagDescriptorType();

            // Attributes are added in the array order, so sending settings come first and the
            // archive flag comes last.
            Array.ForEach(CreateAttributes(), descriptor => type.AttributeDescriptors.Add(descriptor));

            return type;
        }
    }
}

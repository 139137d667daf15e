/*
 * Defines the "FileSetup" tag descriptor, which may sit under an Exporter and carries four
 * attributes for drive free-space checks and disk failure or disk full state. CreateTagType builds
 * the descriptor type from the attribute list, and Create pairs that type with the fixed tag name.
 * Serialize writes the base data first and then a version number. Load and the private constructor
 * read them back in that same order, so the two sides must stay in step.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.Exporters
{
    /// <summary>
    /// ValidParent names Exporter as the only parent type this descriptor is declared for.
    /// </summary>
    [Serializable]
    [ValidParent(typeof(Exporter))]
    internal sealed class ExporterFileSetupTagDescriptor : TagDescriptor
    {
        public ExporterFileSetupTagDescriptor(string name, TagDescriptorType type)
                : base(name, type)
        {
        }

        /// <summary>
        /// The base constructor consumes the base data first, so the version integer read next is
        /// the one Serialize wrote after it.
        /// </summary>
        private ExporterFileSetupTagDescriptor(ICustomDeserializer deserializer)
                : base(deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        public static Object Load(ICustomDeserializer deserializer)
        {
            return new ExporterFileSetupTagDescriptor(deserializer);
        }

        /// <summary>
        /// The version goes after the base data; reversing the order would make the deserializing
        /// constructor read mismatched values.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // The condition is true only when the new name differs from the current one, so
                // reassigning the same name passes false to the check.
                Constraints.CheckNotIsReadOnly(value != base.Name, nameof(Name));
                base.Name = value;
            }
        }

        /// <summary>
        /// This property is redeclared with new only to hide it from property grids; get and set
        /// just forward to the base.
        /// </summary>
        [Browsable(false)]
        public new ObjectTreeNodeLocator TagDescriptorTypeLocator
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

        /// <summary>
        /// Every descriptor made here gets the fixed name "FileSetup", whatever the type passed in.
        /// </summary>
        internal static ExporterFileSetupTagDescriptor Create(TagDescriptorType type)
        {
            return new ExporterFileSetupTagDescriptor(TagName, type);
        }

        /// <summary>
        /// DriveFullPercent is an Int32 that defaults to 90, and the three Boolean flags default to
        /// false.
        /// </summary>
        private static AttributeDescriptor[] CreateAttributes()
        {
            return new AttributeDescriptor[]
            {
                new AttributeDescriptor
                (
                    name: CheckDriveFreeSpaceAttribute,
                    userName: Strings.Property_Exporter_CheckDriveFreeSpace,
                    typeCode: TypeCode.Boolean,
                    defaultValue: false
                ),
                new AttributeDescriptor
                (
                    name: DriveFullPercentAttribute,
                    userName: Strings.Property_Exporter_DriveFullPercent,
                    typeCode: TypeCode.Int32,
                    defaultValue: 90
                ),
                new AttributeDescriptor
                (
                    name: DiskFailureAttribute,
                    userName: Strings.Property_Exporter_DiskFailure,
                    typeCode: TypeCode.Boolean,
                    defaultValue: false
                ),
                new AttributeDescriptor
                (
                    name: DiskFullAttribute,
                    userName: Strings.Property_Exporter_DiskFull,
                    typeCode: TypeCode.Boolean,
                    defaultValue: false
                ),
            };
        }

        internal static TagDescriptorType CreateTagType()
        {
            var tagType = new TagDescriptorType();
            // Descriptors are added one by one in array order.
            Array.ForEach(CreateAttributes(), descriptor => tagType.AttributeDescriptors.Add(descriptor));
            return tagType;
        }
        
        /// <summary>
        /// CheckVersion compares the stored number with this value when loading.
        /// </summary>
        private const int Version = 1;

        internal const string TagName = "FileSetup";

        internal const string CheckDriveFreeSpaceAttribute = "CheckDriveFreeSpace";
        
        internal const string DriveFullPercentAttribute = "DriveFullPercent";
        
        internal const string DiskFailureAttribute = "DiskFailure";
        
        internal const string DiskFullAttribute = "DiskFull";
    }
}

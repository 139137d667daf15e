/*
 * Setup tag descriptor for the 80020 exporter, plus the factory for its tag type. CreateTagType
 * builds a type with ten attributes in a fixed order. Exporter80020Object makes its ExporterSetup
 * tag by resolving that type in the project library and passing it to Create. Beyond the base
 * descriptor state, serialization stores only a version number.
 */
#region Using

using System;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

#endregion

namespace Ralvatix.ObjectModel.Exporters.Exporter80020
{
    [Serializable]
    [ValidParent(typeof(Exporter80020Object))]
    internal sealed class Exporter80020SetupTagDescriptor : ExporterSetupTagDescriptor
    {
        #region Constructor

        /// <summary>
        /// Private, so instances come only from Create or from Load during deserialization.
        /// </summary>
        private Exporter80020SetupTagDescriptor(string name, TagDescriptorType type) : base(name, type)
        {
        }

        #endregion

        #region ICustomSerializable

        private const int Version = 1;

        private Exporter80020SetupTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
        {
            // Reads the version written by Serialize and checks it against 1; no fields of its own
            // follow.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new Exporter80020SetupTagDescriptor(deserializer);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }

        #endregion

        internal static Exporter80020SetupTagDescriptor Create(TagDescriptorType type)
        {
            // TagName comes from the base class, so every instance gets the same name.
            return new Exporter80020SetupTagDescriptor(TagName, type);
        }

        #region Create Tag Type

        /// <summary>
        /// The new modifier hides same-named constants on ExporterSetupTagDescriptor. These names
        /// match the Exporter80020Object properties SenderInn and SenderName, just as
        /// DayLightSavingTime and CodePage below match theirs.
        /// </summary>
        public new const string SenderInnAttribute = "SenderInn";
        public new const string SenderNameAttribute = "SenderName";
        public const string OperationalPeriodAttribute = "OperationalPeriod";
        public const string DocumentNumberAttribute = "DocumentNumber";
        public const string MessageNumberAttribute =  "MessageNumber";
        public const string DepthAttribute = "Depth";
        public const string IntervalAttribute = "Interval";
        public const string DayLightSavingTimeAttribute = "DayLightSavingTime";
        public const string CodePageAttribute = "CodePage";

        private static AttributeDescriptor[] CreateAttributes()
        {
            // The array length must equal the number of entries filled below; all ten slots, 0 to
            // 9, are assigned.
            var attrs = new AttributeDescriptor[10];
            // MakeAttribute is inherited and defaults to false.
            attrs[0] = new AttributeDescriptor(MakeAttribute, Strings.Property_Exporter_Make, TypeCode.Boolean, false, false);
            attrs[1] = new AttributeDescriptor(SenderInnAttribute, Strings.Property_Exporter80020_SenderINN, TypeCode.String, string.Empty, false);
            attrs[2] = new AttributeDescriptor(SenderNameAttribute, Strings.Property_Exporter80020_SenderName, TypeCode.String, string.Empty, false);
            // The default is the result of ToUniversalTime on an uninitialized DateTime.
            attrs[3] = new AttributeDescriptor(OperationalPeriodAttribute, Strings.Property_Exporter80020_OperationalPeriod, TypeCode.DateTime, new DateTime().ToUniversalTime(), false);
            // Document number, message number and depth all default to 1; interval defaults to 60.
            attrs[4] = new AttributeDescriptor(DocumentNumberAttribute, Strings.Property_Exporter80020_DocumentNumber, TypeCode.Int32, 1, false);
            attrs[5] = new AttributeDescriptor(MessageNumberAttribute, Strings.Property_Exporter80020_MessageNumber, TypeCode.Int32, 1, false);
            attrs[6] = new AttributeDescriptor(DepthAttribute, Strings.Property_Exporter80020_Depth, TypeCode.Int32, 1, false);
            attrs[7] = new AttributeDescriptor(IntervalAttribute, Strings.Property_Exporter80020_Interval, TypeCode.Int32, 60, false);
            attrs[8] = new AttributeDescriptor(DayLightSavingTimeAttribute, Strings.Property_Exporter80020_DayLightSavingTime, TypeCode.Byte, 0, false);
            // This default of 1251 differs from Exporter80020Object, whose code page starts at
            // Encoding.Default's.
            attrs[9] = new AttributeDescriptor(CodePageAttribute, Strings.Property_Exporter80020_CodePage, TypeCode.Int32, 1251, false);
            return attrs;                                                                                                                    
        }

        internal static TagDescriptorType CreateTagType()
        {
            var type = new TagDescriptorType();
            // Attributes are added in array order, so the type's attribute list keeps the index
            // order above.
            Array.ForEach(CreateAttributes(), descriptor => type.AttributeDescriptors.Add(descriptor));
            return type;
        }

        #endregion
    }
}

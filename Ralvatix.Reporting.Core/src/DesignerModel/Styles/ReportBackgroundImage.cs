/*
 * Holds a style's background image as an undoable designer model item, and defines grid converters
 * and editors for text decoration and vertical alignment. Each property setter follows the same
 * path: it returns early on an equal value, opens a transaction seeded with the old value, assigns
 * the field, marks the item dirty, then commits when a transaction exists. XML persistence is
 * wired up in the constructor through delegates that read and write the backing fields directly,
 * so loading goes through no transaction and does not set IsDirty. Repeat is persisted only when
 * it differs from the default, and MIMEType only when Source is Database.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.PropertyGridCustomize;
using System.Globalization;
using System.Drawing.Design;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    /// <summary>
    /// The expandable converter makes the grid show the image's Value as its one-line summary, and
    /// the description provider customises which members the grid lists.
    /// </summary>
    [TypeConverter(typeof(ReportBackgroundImageExpandableConverter))]
    [TypeDescriptionProvider(typeof(ReportBackgroundImageTypeDescriptionProvider))]
    public class ReportBackgroundImage : ModelItem, IOwnedObject<StyleDescriptor>
    {
        /// <summary>
        /// The owning style. It is null for a detached copy, in which case ExternalServices is null
        /// and Source changes notify nobody.
        /// </summary>
        private StyleDescriptor m_owner;

        /// <summary>
        /// Image reference text; an empty string means no background image is set, which is what
        /// IsOverridden tests.
        /// </summary>
        private string m_value;
        private string m_repeat;

        private ImageSource m_source;
        /// <summary>
        /// Until assigned, this holds default(ImageType), and that is what gets persisted for a
        /// Database source.
        /// </summary>
        private ImageType m_MimeType;

        /// <summary>
        /// Registration runs per instance because each descriptor's delegates capture this object's
        /// fields.
        /// </summary>
        public ReportBackgroundImage()
        {
            //set defaults
            m_repeat = ReportLayoutConstants.ConstDefaultBackgroundImageRepeat;
            m_value = "";
            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// The copy starts with Owner null, so it is detached from any style. Its properties are
        /// set through the public setters on a fresh instance, so values equal to the constructor
        /// defaults return early and create no transaction.
        /// </summary>
        public override object Clone()
        {
                return new ReportBackgroundImage
                       {
                           ImageRepeat = this.ImageRepeat,
                           Source = this.Source,
                           MIMEType = this.MIMEType,
                           Value = this.Value,
                           Owner = null
                       };
        }

        [Browsable(false)]
        public StyleDescriptor Owner
        {
            get { return this.m_owner; }
            set { this.m_owner = value; }
        }

        /// <summary>
        /// Services are borrowed from the owning style; a detached image has none.
        /// </summary>
        public override System.IServiceProvider ExternalServices
        {
            get { return this.m_owner == null ? null : this.m_owner.ExternalServices; }
        }

        [LDescription("StyleBackgroundImageValueDesc")]
        [LDisplayName("StyleBackgroundImageValue")]
        [TypeConverter(typeof(ImageSourceConverter))]
        [Editor(typeof(ReportBackgroundImageTypeEditor), typeof(UITypeEditor))]
        public string Value
        {
            get { return this.m_value; }
            set
            {
                // Skipping equal values keeps no-op edits out of the undo history; object.Equals
                // also covers a null on either side.
                if (object.Equals(this.m_value, value))
                    return;

                // The old value is handed over before assignment so the command can restore it on
                // undo. CreateTransaction can yield null, which the check before Commit allows
                // for.
                using (Transaction transaction =
                    PropertyCommand<string>.CreateTransaction(this.UndoPolicy, Strings.StyleBackgroundImageValueSet,
                                                              this, "Value", this.m_value))
                {
                    this.m_value = value;
                    this.IsDirty = true;

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LDescription("StyleImageRepeatDesc")]
        [LDisplayName("StyleImageRepeat")]
        [TypeConverter(typeof(BackgroundImageRepeatConverter))]
        [Editor(typeof(BackgroundImageRepeatTypeEditor), typeof(UITypeEditor))]
        public string ImageRepeat
        {
            get { return this.m_repeat; }
            set
            {
                // Same early return as Value, so reassigning the current repeat mode records
                // nothing.
                if (object.Equals(this.m_repeat, value))
                    return;

                // Unlike Value, this uses the generic ValueSet text for its undo label.
                using (Transaction transaction =
                    PropertyCommand<string>.CreateTransaction(this.UndoPolicy, Strings.ValueSet,
                                                              this, "ImageRepeat", this.m_repeat))
                {
                    this.m_repeat = value;
                    this.IsDirty = true;

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [LDisplayName("ImageReportItemSource")]
        [LDescription("ImageReportItemSourceDesc")]
        public ImageSource Source
        {
            get { return this.m_source; }
            set
            {
                // Source is compared with object.Equals, which boxes the enum values.
                if (object.Equals(this.m_source, value))
                    return;

                using (Transaction transaction =
                    PropertyCommand<ImageSource>.CreateTransaction(this.UndoPolicy, Strings.ValueSet, this, "Source",
                                                                   this.m_source))
                {
                    this.m_source = value;
                    this.IsDirty = true;

                    // Only Source notifies the owner after changing; the MIMEType entry is
                    // persisted only when Source is Database, so both belong together.
                    if (Owner != null)
                        Owner.OnPropertiesRefreshNeeded("Source");

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }


        [Browsable(true)]
        [LDisplayName("ImageReportItemMIMEType")]
        [LDescription("ImageReportItemMIMETypeDesc")]
        public ImageType MIMEType
        {
            get { return this.m_MimeType; }
            set
            {
                // ImageType is compared with == here instead of object.Equals, giving the same
                // early return without boxing.
                if (this.m_MimeType == value)
                    return;

                // The transaction gets the current m_MimeType before the field is overwritten, and
                // uses the MIMETypeSet label.
                using (Transaction transaction =
                    PropertyCommand<ImageType>.CreateTransaction(this.UndoPolicy, Strings.MIMETypeSet, this, "MIMEType",
                                                                 this.m_MimeType))
                {
                    this.m_MimeType = value;
                    this.IsDirty = true;

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        [Browsable(false)]
        public bool IsOverridden
        {
            get
            {
                // For example, Value "" or null gives false, while any non-empty text, even
                // whitespace, gives true.
                if (!string.IsNullOrEmpty(this.Value))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The descriptors are registered in the order Source, Value, BackgroundRepeat, MIMEType,
        /// each with a getter for writing and a reader delegate for loading.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            // Source is stored as an enum through the enum-specific descriptor and parsed back
            // into the same enum type.
            base.RegisterXmlSerializableMember(new PersistentEnumXmlSerializableMemberDescriptor<ImageSource>(
                                                   "Source",
                                                   delegate { return this.m_source; },
                                                   delegate(XmlReader reader) { this.m_source = XmlDeserializationUtils.DeserializeEnumMember<ImageSource>(reader); }));
            base.RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<string>(
                                                   "Value",
                                                   delegate { return this.m_value; },
                                                   delegate(XmlReader reader) { this.m_value = XmlDeserializationUtils.DeserializeStringMember(reader); }));
            // The condition compares with the default constant, so a repeat left at its
            // constructor value is not written.
            base.RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>(
                                                   "BackgroundRepeat",
                                                   delegate { return this.m_repeat; },
                                                   delegate(XmlReader reader) { this.m_repeat = XmlDeserializationUtils.DeserializeStringMember(reader); },
                                                   c => this.m_repeat != ReportLayoutConstants.ConstDefaultBackgroundImageRepeat
                                                   ));
            // MIMEType is written as a string via ImageTypeConverter and parsed back on load. The
            // condition ignores its argument and checks only whether m_source is Database, so the
            // MIME type is saved solely for that source.
            base.RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>(
                                                   "MIMEType",
                                                   () => ImageTypeConverter.ImageTypeToString(this.m_MimeType),
                                                   (reader) =>
                                                   this.m_MimeType =
                                                   ImageTypeConverter.ParseImageType(
                                                       XmlDeserializationUtils.DeserializeStringMember(reader)),
                                                   value => this.m_source == ImageSource.Database
                                                   ));
        }
    }

    /// <summary>
    /// Supplies the collapsed text for the expandable background image entry in the property grid.
    /// </summary>
    class ReportBackgroundImageExpandableConverter : ExpandablePropertiesConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null target type is rejected up front, before any conversion is attempted.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string))
            {
                ReportBackgroundImage backgroundImage = value as ReportBackgroundImage;
                // A string is produced here only for a ReportBackgroundImage with a non-empty
                // Value; an unset image, or any other value, goes to the base converter.
                if (backgroundImage != null && !string.IsNullOrEmpty(backgroundImage.Value))
                {
                    return backgroundImage.Value;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Maps text decoration values through the shared enum converter, with None as the fallback
    /// default.
    /// </summary>
    class TextDecorationStringConverter : EnumPropertiesConverter
    {
        protected override Type EnumType
        {
            get { return typeof(TextDecorationEnum); }
        }

        protected override string DefaultValue
        {
            get { return TextDecorationEnum.None.ToString(); }
        }
    }

    /// <summary>
    /// Same pattern for vertical alignment, with Middle as the fallback default.
    /// </summary>
    class TextVerticalAlignConverter : EnumPropertiesConverter
    {
        protected override Type EnumType
        {
            get { return typeof(TextVerticalAlignEnum); }
        }

        protected override string DefaultValue
        {
            get { return TextVerticalAlignEnum.Middle.ToString();}
        }
    }

    /// <summary>
    /// Offers a fixed list of three vertical alignment choices. Each part pairs the localized name,
    /// passed twice, with the literal keyword Top, Middle or Bottom, and passes false as its last
    /// argument.
    /// </summary>
    class TextVerticalAlignTypeEditor : ExpressionTypeEditor
    {
        protected override Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart[] ExpressionParts
        {
            get
            {
                return new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart[]
                              {
                                  new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart(
                                      Resources.Strings.StyleTextVerticalAlignTop, "Top",
                                      Resources.Strings.StyleTextVerticalAlignTop, false),
                                  new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart(
                                      Resources.Strings.StyleTextVerticalAlignMiddle, "Middle",
                                      Resources.Strings.StyleTextVerticalAlignMiddle, false),
                                  new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart(
                                      Resources.Strings.StyleTextVerticalAlignBottom, "Bottom",
                                      Resources.Strings.StyleTextVerticalAlignBottom, false)
                              };
            }
        }
    }

    /// <summary>
    /// Offers four decoration choices, None, Overline, LineThrough and Underline, built the same
    /// way as the vertical alignment parts.
    /// </summary>
    class TextDecorationTypeEditor : ExpressionTypeEditor
    {
        protected override Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart[] ExpressionParts
        {
            get
            {
                return new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart[]
                              {
                                  new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart(
                                      Resources.Strings.StyleTextDecorationNone, "None",
                                      Resources.Strings.StyleTextDecorationNone, false),
                                  new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart(
                                      Resources.Strings.StyleTextDecorationLineOverline, "Overline",
                                      Resources.Strings.StyleTextDecorationLineOverline, false),
                                  new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart(
                                      Resources.Strings.StyleTextDecorationLineThrough, "LineThrough",
                                      Resources.Strings.StyleTextDecorationLineThrough, false),
                                  new Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.ExtendExpressionPart(
                                      Resources.Strings.StyleTextDecorationLineUnderline, "Underline",
                                      Resources.Strings.StyleTextDecorationLineUnderline, false)
                              };
            }
        }
    }
}

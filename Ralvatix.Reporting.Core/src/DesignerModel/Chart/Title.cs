/*
 * Models a chart title: a caption, a position and a style descriptor that supplies its font, color
 * and text decoration. Property setters run inside an undo transaction, mark the title dirty and
 * raise a per-property change event. XML reading, by contrast, writes the backing fields directly
 * and so bypasses undo, dirtiness and events. The title reaches external services through its
 * Owner and counts as dirty when either it or its style is. Clone produces a detached copy with
 * its own style and fresh serialization descriptors.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    public class Title : ModelItem, IOwnedObject<ModelItem>
    {
        private string _Caption;

        public event PropertyChangedEventHandler CaptionChanged;

        private void OnCaptionChanged()
        {
            // The handler is copied to a local before the null test, so an unsubscribe between the
            // test and the call cannot leave a null delegate being invoked.
            PropertyChangedEventHandler ev = CaptionChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs("Caption"));
        }

        private TitlePosition _Position;

        public event PropertyChangedEventHandler PositionChanged;

        private void OnPositionChanged()
        {
            PropertyChangedEventHandler ev = PositionChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs("Position"));
        }

        #region Simple properties

        [LCategory("Appearance")]
        [LDisplayName("ChartTitleCaption")]
        [LDescription("ChartTitleCaptionDesc")]
        public string Caption
        {
            get
            {
                return _Caption;
            }
            set
            {
                // Setting the current value again returns early: no transaction, no dirty flag and
                // no event.
                if (Equals(_Caption, value))
                    return;
                // The old caption is passed so the transaction can restore it. The transaction may
                // be null, hence the guard before Commit. The using block disposes it even if a
                // handler throws, in which case Commit is skipped.
                using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.CaptionSet, "Caption", this._Caption))
                {
                    _Caption = value;
                    IsDirty = true;
                    // Handlers run after the field and the dirty flag are updated, so they observe
                    // the new value.
                    OnCaptionChanged();
                    if (trans != null)
                        trans.Commit();
                }
            }
        }

        [LCategory("Appearance")]
        [LDisplayName("ChartTitlePosition")]
        [LDescription("ChartTitlePositionDesc")]
        public TitlePosition Position
        {
            get
            {
                return _Position;
            }
            set
            {
                // Same sequence as Caption: skip if unchanged, record the old position, assign,
                // mark dirty, notify, commit.
                if (Equals(_Position, value))
                    return;
                using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.PositionSet, "Position", this._Position))
                {
                    _Position = value;
                    IsDirty = true;
                    OnPositionChanged();
                    if (trans != null)
                        trans.Commit();
                }
            }
        }

        #endregion

        #region XML serialization support


        public Title()
        {
            // Each title gets its own style descriptor, owned by the title, so lookups such as
            // TextFont and IsDirty never meet a null Style.
            Style = new StyleDescriptor { Owner = this };
            RegisterXmlSerializableMembers();
        }

        private void RegisterXmlSerializableMembers()
        {
            // Caption is read straight into the field, so loading a title creates no undo entry
            // and raises no CaptionChanged.
            RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<string>("Caption",
                                                            delegate
                                                            {
                                                                return _Caption;
                                                            },
                                                            delegate(XmlReader reader)
                                                            {
                                                                this._Caption = XmlDeserializationUtils.DeserializeStringMember(reader);
                                                            }));
            // The style is written through a conditional descriptor whose test is IsOverridden.
            // Reading fills the existing Style object rather than replacing it.
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>("Style",
                                                                                                      delegate
                                                                                                      {
                                                                                                          return Style;
                                                                                                      },
                                                                                                      delegate(XmlReader
                                                                                                               reader)
                                                                                                      {
                                                                                                          XmlDeserializationUtils.
                                                                                                              ReadXmlSerializableMember
                                                                                                              (reader,
                                                                                                               Style);
                                                                                                      },
                                                                                                      delegate(StyleDescriptor
                                                                                                               value)
                                                                                                      {
                                                                                                          return value.
                                                                                                              IsOverridden;
                                                                                                      }));

            // Position is stored through an enum descriptor and, like Caption, read straight into
            // the backing field.
            RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<TitlePosition>("Position",
                                                                                delegate
                                                                                {
                                                                                    return _Position;
                                                                                },
                                                                                delegate(XmlReader reader)
                                                                                {
                                                                                    _Position = XmlDeserializationUtils.DeserializeEnumMember<TitlePosition>(reader);
                                                                                }));
        }
        #endregion

        #region IExternalServicesProvider Members

        public override IServiceProvider ExternalServices
        {
            get
            {
                // A title without an owner has no external services.
                if (Owner == null)
                    return null;
                return Owner.ExternalServices;
            }
        }

        #endregion

        /// <summary>
        /// The setter is private, so only the constructor and Clone replace the descriptor.
        /// </summary>
        [Browsable(false)]
        public StyleDescriptor Style { get; private set; }

        [Browsable(false)]
        public bool IsOverridden
        {
            get
            {
                // The title counts as overridden when anything differs from defaults: a non-empty
                // caption, an overridden style, or a position other than Center.
                return !String.IsNullOrEmpty(this._Caption) ||
                    this.Style.IsOverridden ||
                    this._Position != TitlePosition.Center;
            }
        }

        #region Style properties

        [LDisplayName("ChartTitleTextFont")]
        [LDescription("ChartTitleTextFontDesc")]
        public ReportFont TextFont
        {
            // These properties forward to the style descriptor, so their undo and change handling
            // follow StyleDescriptor rather than the Caption and Position pattern. The style's
            // dirty state is still picked up by IsDirty below.
            get { return Style.TextFont; }
            set { Style.TextFont = value; }
        }

        [LDisplayName("ChartTitleTextColor")]
        [LDescription("ChartTitleTextColorDesc")]
        public ReportColor TextColor
        {
            get { return Style.TextColor; }
            set { Style.TextColor = value; }
        }

        [LDisplayName("ChartTitleTextDecoration")]
        [LDescription("ChartTitleTextDecorationDesc")]
        [TypeConverter(typeof(ParametrizedValueTypeConverter<TextDecorationEnum>))]
        [Editor(typeof(TextDecorationTypeEditor), typeof(UITypeEditor))]
        public ParametrizeableValue<TextDecorationEnum> TextDecoration
        {
            get { return Style.TextDecoration; }
            set { Style.TextDecoration = value; }
        }

        #endregion

        #region IOwnedObject<ModelItem> Members [mostly for undo]

        /// <summary>
        /// The title itself assigns this only in Clone, where it is cleared. ExternalServices
        /// depends on it.
        /// </summary>
        [Browsable(false)]
        public ModelItem Owner
        {
            get;
            set;
        }

        #endregion

        #region IDirty

        public override bool IsDirty
        {
            get
            {
                // The getter combines the title's own flag with the style's, but the setter
                // reaches only the title's own flag. Setting IsDirty to false therefore leaves a
                // dirty style still reporting true; ResetDirty is what clears both.
                if (base.IsDirty)
                    return true;

                // Note that for Title we want to recognize "style dirty" 
                // not only for undo purpose
                if (Style.IsDirty)
                    return true;

                return false;
            }
            set
            {
                base.IsDirty = value;
            }
        }

        public override void ResetDirty()
        {
            base.ResetDirty();
            Style.ResetDirty();
        }

        #endregion

        #region Clone

        public override object Clone()
        {
            // The style is cloned and re-owned, so edits to the copy's style leave the original's
            // style untouched and the style's Owner points at the copy.
            Title result = ((Title)base.Clone());
            result.Style = (StyleDescriptor)this.Style.Clone();
            result.Style.Owner = result;
            // The copy starts detached; until it is given an owner, its ExternalServices is null.
            result.Owner = null;

            // The copy starts with no change subscribers, so editing it notifies nobody who
            // listens to the original.
            result.CaptionChanged = null;
            result.PositionChanged = null;

            // re-register
            result.RegisterXmlSerializableMembers();

            // Registration has already run on the copy, so its descriptors read and write the
            // copy's fields rather than the original's.
            return result;
        }

        #endregion

    }
}

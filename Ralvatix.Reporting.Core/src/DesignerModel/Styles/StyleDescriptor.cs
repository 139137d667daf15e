/*
 * Holds the visual style of a report item: background and text colors, border, padding, text
 * alignment and decoration, gradient, font, background image and a format string. Each property
 * setter records the old value in an undo transaction from PropertyCommand, assigns the new value
 * and raises IsDirty. Border, padding, font and image are sub-objects owned by this descriptor;
 * dirty state, design mode and cloning reach into them. XML persistence is driven by member
 * descriptors registered from the constructor and again after cloning, most of which write a value
 * only when it differs from a ReportLayoutConstants default. IsOverridden applies much the same
 * comparisons.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
	/// <summary>
	/// Also acts as an owned object, so its service lookup and property-change notifications go
	/// through whatever ModelItem is set as Owner.
	/// </summary>
	public sealed class StyleDescriptor : ModelItem, IOwnedObject<ModelItem>
	{
		#region Private fields
		/// <summary>
		/// Parent item; null when detached, for example right after Clone.
		/// </summary>
		ModelItem m_owner;
		BorderColor m_borderColor;
		BorderStyle m_borderStyle;
		BorderWidth m_borderWidth;
		ReportColor m_backgroundColor;
		ReportColor m_backgrGradientEndColor;
		ParametrizeableValue<GradientTypesEnum> m_backgrGradientType;
		ReportBackgroundImage m_backgrImage;
		ReportFont m_textFont;
		string m_format;
		ParametrizeableValue<TextDecorationEnum> m_textDecoration;
		ParametrizeableValue<TextAlignEnum> m_textAlign;
		ParametrizeableValue<TextVerticalAlignEnum> m_verticalAlign;
		ReportColor m_textColor;
		ReportPadding m_padding;
		#endregion

		#region Constructor
		/// <summary>
		/// Builds a descriptor with default appearance and makes it the Owner of each sub-object it
		/// creates. The enum-based values are assigned from their ToString names, which relies on
		/// ParametrizeableValue accepting a string. RegisterXmlSerializableMembers must run last,
		/// because the font-member registrations read m_textFont at registration time to get XML
		/// names, so the font has to exist by then.
		/// </summary>
		public StyleDescriptor()
		{
			m_backgroundColor = new ReportColor(System.Drawing.Color.White);
			m_backgrGradientEndColor = new ReportColor(System.Drawing.Color.White);
			m_textColor = new ReportColor(System.Drawing.Color.Black);
			m_borderColor = new BorderColor(new ReportColor(System.Drawing.Color.Black)) { Owner = this };
			m_borderStyle = new BorderStyle(ReportBorderStyleEnum.None.ToString()) { Owner = this };
			m_borderWidth = new BorderWidth(ReportLayoutConstants.DefaultBorderWidth) { Owner = this };
			m_padding = new ReportPadding(ReportLayoutConstants.ZeroDimension, ReportLayoutConstants.ZeroDimension, ReportLayoutConstants.ZeroDimension, ReportLayoutConstants.ZeroDimension) { Owner = this };
			m_textAlign = TextAlignEnum.General.ToString();
			m_textDecoration = TextDecorationEnum.None.ToString();
			m_verticalAlign = TextVerticalAlignEnum.Top.ToString();
			m_backgrGradientType = GradientTypesEnum.None.ToString();
			m_textFont = new ReportFont(ReportLayoutConstants.DefaultFontStyle, ReportLayoutConstants.DefaultFontFamily, ReportLayoutConstants.DefaultFontSize, ReportLayoutConstants.DefaultFontWeight) { Owner = this };
			m_backgrImage = new ReportBackgroundImage() { Owner = this };
			RegisterXmlSerializableMembers();
		} 
		#endregion

		#region Clone
		/// <summary>
		/// Each owned sub-object (border color, style, width, padding, font, image) is cloned and
		/// re-pointed at the clone, so editing the copy cannot change the source. Colors, enum
		/// values and the format string are not cloned again here and are kept as base.Clone left
		/// them.
		/// </summary>
		public override object Clone()
		{
			StyleDescriptor clone = (StyleDescriptor)base.Clone();

			clone.m_borderColor = (BorderColor)m_borderColor.Clone();
			clone.m_borderColor.Owner = clone;

			clone.m_borderStyle = (BorderStyle)m_borderStyle.Clone();
			clone.m_borderStyle.Owner = clone;

			clone.m_borderWidth = (BorderWidth)m_borderWidth.Clone();
			clone.m_borderWidth.Owner = clone;

			clone.m_padding = (ReportPadding)m_padding.Clone();
			clone.m_padding.Owner = clone;

			clone.m_textFont = (ReportFont)m_textFont.Clone();
			clone.m_textFont.Owner = clone;

			clone.m_backgrImage = (ReportBackgroundImage)m_backgrImage.Clone();
			clone.m_backgrImage.Owner = clone;

			// The clone starts detached, so ExternalServices returns null for it until a new owner
			// is assigned.
			clone.Owner = null;

			// The serializer lambdas registered by the source captured the source instance.
			// Registering again binds reading and writing to the clone's own fields.
			clone.RegisterXmlSerializableMembers();

			return clone;
		} 
		#endregion

		#region IOwnedObject
		/// <summary>
		/// Plain field access: changing the owner opens no transaction and does not set IsDirty.
		/// </summary>
		[Browsable(false)]
		public ModelItem Owner
		{
			get
			{
				return m_owner;
			}
			set
			{
				m_owner = value;
			}
		} 
		#endregion

		#region ExternalServices
		/// <summary>
		/// Services are resolved up the owner chain rather than held locally, so a detached
		/// descriptor has none.
		/// </summary>
		public override IServiceProvider ExternalServices
		{
			get
			{
				if (m_owner == null)
				{
					return null;
				}
				return m_owner.ExternalServices;
			}
		} 
		#endregion

		#region IsOverridden
		/// <summary>
		/// True as soon as any single setting differs from its layout default. Example: a style
		/// left at its defaults except for TextColor set to red returns true at the second
		/// comparison. Padding counts only when a side has a non-zero fixed value or a non-empty
		/// value with no fixed part. Format counts when it is non-null and non-empty.
		/// </summary>
		[Browsable(false)]
		public bool IsOverridden
		{
			get
			{
				return m_backgroundColor != ReportLayoutConstants.DefaultBackgroundColor ||
						m_textColor != ReportLayoutConstants.DefaultTextColor ||
						m_backgrGradientEndColor != ReportLayoutConstants.DefaultBackgroundGradientEndColor ||
						m_borderColor.IsOverridden ||
						m_borderStyle.IsOverridden ||
						m_borderWidth.IsOverridden ||
						CheckSerializePaddingSegment(BorderSegmentEnum.Bottom) ||
						CheckSerializePaddingSegment(BorderSegmentEnum.Top) ||
						CheckSerializePaddingSegment(BorderSegmentEnum.Right) ||
						CheckSerializePaddingSegment(BorderSegmentEnum.Left) ||
						m_textAlign != ReportLayoutConstants.DefaultTextAlign ||
						m_textDecoration != ReportLayoutConstants.DefaultTextDecoration ||
						m_verticalAlign != ReportLayoutConstants.DefaultTextVerticalAlign ||
						m_backgrGradientType != ReportLayoutConstants.DefaultBackgroundGradientType ||
						m_textFont.FontFamily != ReportLayoutConstants.DefaultFontFamily ||
						m_textFont.FontSize != ReportLayoutConstants.DefaultFontSize ||
						m_textFont.FontStyle != ReportLayoutConstants.DefaultFontStyle ||
						m_textFont.FontWeight != ReportLayoutConstants.DefaultFontWeight ||
						m_backgrImage.IsOverridden ||
						!string.IsNullOrEmpty(m_format);
			}
		} 
		#endregion

		#region BackgroundColor
		[LCategory("Appearance")]
		[LDescription("StyleBackgroundColorDesc")]
		[LDisplayName("StyleBackgroundColor")]
		[SortIndex(0)]
		public ReportColor BackgroundColor
		{
			get
			{
				return m_backgroundColor;
			}
			// Equal values and empty colors are ignored, so this setter cannot clear the
			// background to an empty color.
			set
			{
				if (object.Equals(m_backgroundColor, value) || value.IsEmpty)
				{
					return;
				}
				// The transaction is created before the field is overwritten so that it captures
				// the old value for undo. When CreateTransaction returns null the change is still
				// applied, but nothing is committed.
				using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(UndoPolicy, Strings.StyleBackgroundColorValueSet, this, this.GetPropertyName(c => c.BackgroundColor), m_backgroundColor))
				{
					m_backgroundColor = value;

					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion
		#region TextColor
		[LCategory("Appearance")]
		[LDescription("StyleTextColorDesc")]
		[LDisplayName("StyleTextColor")]
		[SortIndex(1)]
		public ReportColor TextColor
		{
			get
			{
				return m_textColor;
			}
			// Same pattern as BackgroundColor: an empty color or an unchanged value is dropped.
			set
			{
				if (object.Equals(m_textColor, value) || value.IsEmpty)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(UndoPolicy, Strings.StyleTextColorValueSet, this, this.GetPropertyName(c => c.TextColor), m_textColor))
				{
					m_textColor = value;

					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion

		#region BorderColor
		[LCategory("Appearance")]
		[LDescription("StyleBorderColorDesc")]
		[LDisplayName("StyleBorderColor")]
		[SortIndex(2)]
		public BorderColor BorderColor
		{
			get
			{
				return m_borderColor;
			}
			// Replaces the whole BorderColor object. Unlike the color setters, it also tells the
			// owner that the property changed.
			set
			{
				if (value == m_borderColor)
				{
					return;
				}

				using (Transaction transaction = PropertyCommand<BorderColor>.CreateTransaction(UndoPolicy, Strings.BorderColorChanged, this, this.GetPropertyName(c => c.BorderColor), m_borderColor))
				{
					m_borderColor = value;
					IsDirty = true;
					// Raised after the assignment and before the commit, so the owner sees the new
					// object when it refreshes.
					OnPropertiesRefreshNeeded(this.GetPropertyName(c => c.BorderColor));
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion

		#region BorderStyle
		[LCategory("Appearance")]
		[LDescription("StyleBorderStyleDesc")]
		[LDisplayName("StyleBorderStyle")]
		[SortIndex(3)]
		public BorderStyle BorderStyle
		{
			get
			{
				return m_borderStyle;
			}
			// Same replace, record and notify sequence as BorderColor.
			set
			{
				if (value == m_borderStyle)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<BorderStyle>.CreateTransaction(UndoPolicy, Strings.BorderStyleChanged, this, this.GetPropertyName(c => c.BorderStyle), m_borderStyle))
				{
					m_borderStyle = value;
					IsDirty = true;
					OnPropertiesRefreshNeeded(this.GetPropertyName(c => c.BorderStyle));
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion

		#region BorderWidth
		[LCategory("Appearance")]
		[LDescription("StyleBorderWidthDesc")]
		[LDisplayName("StyleBorderWidth")]
		[SortIndex(4)]
		public BorderWidth BorderWidth
		{
			get
			{
				return m_borderWidth;
			}
			// Same replace, record and notify sequence as BorderColor.
			set
			{
				if (value == m_borderWidth)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<BorderWidth>.CreateTransaction(UndoPolicy, Strings.BorderWidthChanged, this, this.GetPropertyName(c => c.BorderWidth), m_borderWidth))
				{
					m_borderWidth = value;
					IsDirty = true;
					OnPropertiesRefreshNeeded(this.GetPropertyName(c => c.BorderWidth));
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion

		#region Padding
		[LCategory("Appearance")]
		[LDescription("StylePaddingDesc")]
		[LDisplayName("StylePadding")]
		[SortIndex(5)]
		public ReportPadding Padding
		{
			get
			{
				return m_padding;
			}
			// Replaces the whole padding object. Unlike the border setters, it sends no refresh
			// notification to the owner.
			set
			{
				if (value == m_padding)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<ReportPadding>.CreateTransaction(UndoPolicy, Strings.ReportPaddingChanged, this, this.GetPropertyName(c => c.Padding), m_padding))
				{
					m_padding = value;
					IsDirty = true;

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion

		#region TextAlign
		/// <summary>
		/// SortIndex orders the property grid: TextAlign is 6, VerticalAlign 7 and TextDecoration
		/// 8, which differs from the order of declaration in this file.
		/// </summary>
		[LCategory("Appearance")]
		[LDescription("StyleTextAlignDesc")]
		[LDisplayName("StyleTextAlign")]
		[SortIndex(6)]
		[TypeConverter(typeof(ParametrizedValueTypeConverter<TextAlignEnum>))]
		[Editor(typeof(TextAlignTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ParametrizeableValue<TextAlignEnum> TextAlign
		{
			get
			{
				return m_textAlign;
			}
			// The comparison uses the ParametrizeableValue inequality operator, and the
			// transaction is opened only when that reports a change.
			set
			{
				if (m_textAlign != value)
				{
					using (Transaction transaction = PropertyCommand<ParametrizeableValue<TextAlignEnum>>.CreateTransaction(UndoPolicy, Strings.StyleTextAlignValueSet, this, this.GetPropertyName(c => c.TextAlign), m_textAlign))
					{
						m_textAlign = value;
						IsDirty = true;

						if (transaction != null)
						{
							transaction.Commit();
						}
					}
				}
			}
		} 
		#endregion
		#region TextDecoration
		[LCategory("Appearance")]
		[LDescription("StyleTextDecorationDesc")]
		[LDisplayName("StyleTextDecoration")]
		[SortIndex(8)]
		[TypeConverter(typeof(ParametrizedValueTypeConverter<TextDecorationEnum>))]
		[Editor(typeof(TextDecorationTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ParametrizeableValue<TextDecorationEnum> TextDecoration
		{
			get
			{
				return m_textDecoration;
			}
			// Same guarded transaction as TextAlign.
			set
			{
				if (m_textDecoration != value)
				{
					using (Transaction transaction = PropertyCommand<ParametrizeableValue<TextDecorationEnum>>.CreateTransaction(UndoPolicy, Strings.StyleTextDecorationValueSet, this, this.GetPropertyName(c => c.TextDecoration), m_textDecoration))
					{
						m_textDecoration = value;
						IsDirty = true;

						if (transaction != null)
						{
							transaction.Commit();
						}
					}
				}
			}
		} 
		#endregion

		#region VerticalAlign
		[LCategory("Appearance")]
		[LDescription("StyleTextVerticalAlignDesc")]
		[LDisplayName("StyleTextVerticalAlign")]
		[SortIndex(7)]
		[TypeConverter(typeof(ParametrizedValueTypeConverter<TextVerticalAlignEnum>))]
		[Editor(typeof(TextVerticalAlignTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ParametrizeableValue<TextVerticalAlignEnum> VerticalAlign
		{
			get
			{
				return m_verticalAlign;
			}
			// Same guarded transaction as TextAlign.
			set
			{
				if (m_verticalAlign != value)
				{
					using (Transaction transaction = PropertyCommand<ParametrizeableValue<TextVerticalAlignEnum>>.CreateTransaction(UndoPolicy, Strings.StyleVerticalAlignValueSet, this, this.GetPropertyName(c => c.VerticalAlign), m_verticalAlign))
					{
						m_verticalAlign = value;
						IsDirty = true;

						if (transaction != null)
						{
							transaction.Commit();
						}
					}
				}
			}
		} 
		#endregion

		#region BackgroundGradientEndColor
		[LCategory("Appearance")]
		[LDescription("StyleBackgroundGradientEndColorDesc")]
		[LDisplayName("StyleBackgroundGradientEndColor")]
		[SortIndex(9)]
		public ReportColor BackgroundGradientEndColor
		{
			get
			{
				return m_backgrGradientEndColor;
			}
			// Unlike BackgroundColor and TextColor, an empty color is accepted here; only an equal
			// value is skipped.
			set
			{
				if (object.Equals(m_backgrGradientEndColor, value))
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(UndoPolicy, Strings.StyleBackgroundGradientEndColorValueSet, this, this.GetPropertyName(c => c.BackgroundGradientEndColor), m_backgrGradientEndColor))
				{
					m_backgrGradientEndColor = value;
					IsDirty = true;
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion

		#region BackgroundGradientType
		[LCategory("Appearance")]
		[LDescription("StyleBackgroundGradientTypeDesc")]
		[LDisplayName("StyleBackgroundGradientType")]
		[SortIndex(10)]
		[TypeConverter(typeof(ParametrizedValueTypeConverter<GradientTypesEnum>))]
		[Editor(typeof(BackgroundGradientTypeTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ParametrizeableValue<GradientTypesEnum> BackgroundGradientType
		{
			get
			{
				return m_backgrGradientType;
			}
			// Same guarded transaction as TextAlign.
			set
			{
				if (m_backgrGradientType != value)
				{
					using (Transaction transaction = PropertyCommand<ParametrizeableValue<GradientTypesEnum>>.CreateTransaction(UndoPolicy, Strings.StyleBackgroundGradientTypeValueSet, this, this.GetPropertyName(c => c.BackgroundGradientType), m_backgrGradientType))
					{
						m_backgrGradientType = value;
						IsDirty = true;

						if (transaction != null)
						{
							transaction.Commit();
						}
					}
				}
			}
		} 
		#endregion

		#region TextFont
		[LCategory("Appearance")]
		[LDescription("StyleTextFontDesc")]
		[LDisplayName("StyleTextFont")]
		[SortIndex(11)]
		public ReportFont TextFont
		{
			get
			{
				return m_textFont;
			}
			// Replaces the whole font object. Individual font members can still change in place
			// through the font itself, which IsDirty picks up.
			set
			{
				if (value == m_textFont)
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<ReportFont>.CreateTransaction(UndoPolicy, Strings.FontChanged, this, this.GetPropertyName(c => c.TextFont), m_textFont))
				{
					m_textFont = value;
					IsDirty = true;
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion
		#region BackgroundImage
		/// <summary>
		/// Read-only: the image object is created once and edited in place. Its changes reach this
		/// descriptor only through its own IsDirty.
		/// </summary>
		[LCategory("Appearance")]
		[LDescription("StyleBackgroundImageDesc")]
		[LDisplayName("StyleBackgroundImage")]
		[SortIndex(12)]
		public ReportBackgroundImage BackgroundImage
		{
			get
			{
				return m_backgrImage;
			}
		} 
		#endregion

		#region Format
		[LCategory("Appearance")]
		[LDescription("StyleFormatDesc")]
		[LDisplayName("StyleFormat")]
		[SortIndex(13)]
		[Editor(typeof(ExpressionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Format
		{
			get
			{
				return m_format;
			}
			// The early return applies only when the current value is non-null and equal. Example:
			// with m_format null, setting null again still opens a transaction and sets IsDirty.
			// With m_format "0.00", setting "0.00" returns at once.
			set
			{
				if (m_format != null && m_format.Equals(value))
				{
					return;
				}
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, Strings.StyleFormatValueSet, this, this.GetPropertyName(c => c.Format), m_format))
				{
					m_format = value;
					IsDirty = true;
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		} 
		#endregion

		/// <summary>
		/// Dirty when this object or any of its six owned sub-objects is dirty. The setter writes
		/// only the base flag, so assigning false leaves a dirty sub-object reporting true; use
		/// ResetDirty to clear everything.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty)
				{
					return true;
				}

				if (m_borderStyle.IsDirty)
				{
					return true;
				}

				if (m_borderColor.IsDirty)
				{
					return true;
				}

				if (m_borderWidth.IsDirty)
				{
					return true;
				}

				if (m_backgrImage.IsDirty)
				{
					return true;
				}

				if (m_textFont.IsDirty)
				{
					return true;
				}

				if (m_padding.IsDirty)
				{
					return true;
				}

				return false;
			}
			set
			{
				base.IsDirty = value;
			}
		}

		/// <summary>
		/// Overrides only the setter and pushes the flag to the same six sub-objects, so they
		/// always match this descriptor's design mode; reading goes to the base.
		/// </summary>
		public override bool IsDesignMode
		{
			set
			{
				base.IsDesignMode = value;
				m_borderColor.IsDesignMode = value;
				m_borderStyle.IsDesignMode = value;
				m_borderWidth.IsDesignMode = value;
				m_backgrImage.IsDesignMode = value;
				m_textFont.IsDesignMode = value;
				m_padding.IsDesignMode = value;
			}
		}

		/// <summary>
		/// Clears the base flag and each owned sub-object, so IsDirty afterwards is false until the
		/// next change.
		/// </summary>
		public override void ResetDirty()
		{
			base.ResetDirty();
			m_borderStyle.ResetDirty();
			m_borderColor.ResetDirty();
			m_borderWidth.ResetDirty();
			m_backgrImage.ResetDirty();
			m_textFont.ResetDirty();
			m_padding.ResetDirty();
		}

		/// <summary>
		/// Decides whether one side of the padding is non-default. A side counts when it has a
		/// fixed value other than ZeroDimension, or when it has no fixed value but is not empty.
		/// Example: Left equal to ZeroDimension returns false; Left with no fixed value and
		/// non-empty content returns true. Any other segment value returns false.
		/// </summary>
		private bool CheckSerializePaddingSegment(BorderSegmentEnum segment)
		{
			switch (segment)
			{
				case BorderSegmentEnum.Bottom:
					if ((m_padding.Bottom.Value.HasValue && m_padding.Bottom.Value.Value != ReportLayoutConstants.ZeroDimension) ||
						(!m_padding.Bottom.Value.HasValue && !m_padding.Bottom.IsEmpty))
					{
						return true;
					}
					return false;
				case BorderSegmentEnum.Top:
					if ((m_padding.Top.Value.HasValue && m_padding.Top.Value.Value != ReportLayoutConstants.ZeroDimension) ||
						(!m_padding.Top.Value.HasValue && !m_padding.Top.IsEmpty))
					{
						return true;
					}
					return false;
				case BorderSegmentEnum.Left:
					if ((m_padding.Left.Value.HasValue && m_padding.Left.Value.Value != ReportLayoutConstants.ZeroDimension) ||
						(!m_padding.Left.Value.HasValue && !m_padding.Left.IsEmpty))
					{
						return true;
					}
					return false;
				case BorderSegmentEnum.Right:
					if ((m_padding.Right.Value.HasValue && m_padding.Right.Value.Value != ReportLayoutConstants.ZeroDimension) ||
						(!m_padding.Right.Value.HasValue && !m_padding.Right.IsEmpty))
					{
						return true;
					}
					return false;
				default:
					return false;
			}
		}

		#region RegisterXmlSerializableMembers
		/// <summary>
		/// Fixes the model type to StyleDescriptor so the lambdas in the registrations can be
		/// written without generic arguments.
		/// </summary>
		private string GetXmlPropertyName<TProperty>(System.Linq.Expressions.Expression<Func<StyleDescriptor, TProperty>> property)
		{
			return this.GetXmlPropertyName<StyleDescriptor, TProperty>(property);
		}

		/// <summary>
		/// Each descriptor pairs an XML name with a getter, a reader that assigns the deserialized
		/// value and, for conditional ones, a predicate deciding whether to write. Readers assign
		/// fields directly, bypassing the setters, so loading opens no undo transaction and does
		/// not raise IsDirty through them.
		/// </summary>
		private void RegisterXmlSerializableMembers()
		{
			// The text color uses the literal name "Color" instead of the property name.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
				"Color",
				() => m_textColor,
				reader => m_textColor = XmlDeserializationUtils.DeserializeXmlSerializableMember<ReportColor>(reader),
				value => value != ReportLayoutConstants.DefaultTextColor));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
				GetXmlPropertyName(c => c.BackgroundGradientEndColor),
				() => m_backgrGradientEndColor,
				reader => m_backgrGradientEndColor = XmlDeserializationUtils.DeserializeXmlSerializableMember<ReportColor>(reader),
				value => value != ReportLayoutConstants.DefaultBackgroundGradientEndColor));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
				GetXmlPropertyName(c => c.BackgroundColor),
				() => m_backgroundColor,
				reader => m_backgroundColor = XmlDeserializationUtils.DeserializeXmlSerializableMember<ReportColor>(reader),
				value => value != ReportLayoutConstants.DefaultBackgroundColor));

			// Deserializing replaces the BorderColor object outright instead of filling in the
			// existing one. BorderStyle and BorderWidth below do the same.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<BorderColor>(
				GetXmlPropertyName(c => c.BorderColor),
				() => m_borderColor,
				reader => m_borderColor = XmlDeserializationUtils.DeserializeXmlSerializableMember<BorderColor>(reader),
				value => value.IsOverridden));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<BorderStyle>(
				GetXmlPropertyName(c => c.BorderStyle),
				() => m_borderStyle,
				reader => m_borderStyle = XmlDeserializationUtils.DeserializeXmlSerializableMember<BorderStyle>(reader),
				value => value.IsOverridden));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<BorderWidth>(
				GetXmlPropertyName(c => c.BorderWidth),
				() => m_borderWidth,
				reader => m_borderWidth = XmlDeserializationUtils.DeserializeXmlSerializableMember<BorderWidth>(reader),
				value => value.IsOverridden));

			// Padding is stored as four flat members rather than one element. Each reader writes
			// one side of the existing m_padding object, and each writes only when
			// CheckSerializePaddingSegment reports that side as non-default.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
				"PaddingLeft",
				() => m_padding.Left,
				reader => m_padding.Left = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader),
				c => CheckSerializePaddingSegment(BorderSegmentEnum.Left)));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
				"PaddingRight",
				() => m_padding.Right,
				reader => m_padding.Right = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader),
				c => CheckSerializePaddingSegment(BorderSegmentEnum.Right)));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
				"PaddingTop",
				() => m_padding.Top,
				reader => m_padding.Top = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader),
				c => CheckSerializePaddingSegment(BorderSegmentEnum.Top)));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
				"PaddingBottom",
				() => m_padding.Bottom,
				reader => m_padding.Bottom = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader),
				c => CheckSerializePaddingSegment(BorderSegmentEnum.Bottom)));

			// Font members are registered on this descriptor but read and written through
			// m_textFont, using the font's own XML names. Size is written when it is not empty and
			// either has no fixed value or differs from DefaultFontSize.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
				m_textFont.GetXmlPropertyName(c => c.FontSize),
				() => m_textFont.FontSize,
				reader => m_textFont.FontSize = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader),
				value => !value.IsEmpty && (!value.Value.HasValue || value.Value != ReportLayoutConstants.DefaultFontSize)));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>(
				m_textFont.GetXmlPropertyName(c => c.FontStyle),
				() => m_textFont.FontStyle,
				reader => m_textFont.FontStyle = XmlDeserializationUtils.DeserializeStringMember(reader),
				value => value != ReportLayoutConstants.DefaultFontStyle));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>(
				m_textFont.GetXmlPropertyName(c => c.FontFamily),
				() => m_textFont.FontFamily,
				reader => m_textFont.FontFamily = XmlDeserializationUtils.DeserializeStringMember(reader),
				value => value != ReportLayoutConstants.DefaultFontFamily));

			// Weight goes through StyleUtils: GetFontWeightValue converts it for writing and
			// SetFontWeightValue converts the read string back. The write condition compares the
			// converted value with DefaultFontWeight.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>(
				m_textFont.GetXmlPropertyName(c => c.FontWeight),
				() => StyleUtils.GetFontWeightValue(m_textFont.FontWeight),
				reader => m_textFont.FontWeight = StyleUtils.SetFontWeightValue(XmlDeserializationUtils.DeserializeStringMember(reader)),
				value => value != ReportLayoutConstants.DefaultFontWeight));

			// Unlike the color predicates, these conditions ignore their argument and read the
			// field directly.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<TextAlignEnum>>(
				GetXmlPropertyName(c => c.TextAlign),
				() => m_textAlign,
				reader => m_textAlign = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<TextAlignEnum>>(reader),
				c => m_textAlign != ReportLayoutConstants.DefaultTextAlign));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<TextDecorationEnum>>(
				GetXmlPropertyName(c => c.TextDecoration),
				() => m_textDecoration,
				reader => m_textDecoration = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<TextDecorationEnum>>(reader),
				c => m_textDecoration != ReportLayoutConstants.DefaultTextDecoration));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<TextVerticalAlignEnum>>(
				GetXmlPropertyName(c => c.VerticalAlign),
				() => m_verticalAlign,
				reader => m_verticalAlign = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<TextVerticalAlignEnum>>(reader),
				c => m_verticalAlign != ReportLayoutConstants.DefaultTextVerticalAlign));

			// Format is the only member here registered without a write condition.
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>(
				GetXmlPropertyName(c => c.Format),
				() => m_format,
				reader => m_format = XmlDeserializationUtils.DeserializeStringMember(reader)));

			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<GradientTypesEnum>>(
				GetXmlPropertyName(c => c.BackgroundGradientType),
				() => m_backgrGradientType,
				reader => m_backgrGradientType = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<GradientTypesEnum>>(reader),
				c => m_backgrGradientType != ReportLayoutConstants.DefaultBackgroundGradientType));

			// The image is filled in place through ReadXmlSerializableMember, so the owned
			// m_backgrImage instance is kept. It is written only when its Value string is
			// non-empty, a narrower test than the IsOverridden check on the image that
			// IsOverridden uses.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportBackgroundImage>(
				GetXmlPropertyName(c => c.BackgroundImage),
				() => m_backgrImage,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, m_backgrImage),
				c => !string.IsNullOrEmpty(m_backgrImage.Value)));
		} 
		#endregion

		#region OnPropertiesRefreshNeeded
		/// <summary>
		/// Notifies only an owner that implements IInvokableNotifyPropertyChanged. With no owner,
		/// or with an owner that does not implement it, the call does nothing.
		/// </summary>
		internal void OnPropertiesRefreshNeeded(string propertyName)
		{
			IInvokableNotifyPropertyChanged notifier = Owner as IInvokableNotifyPropertyChanged;
			if (notifier != null)
			{
				notifier.OnPropertyChanged(propertyName);
			}
		} 
		#endregion
	}
}

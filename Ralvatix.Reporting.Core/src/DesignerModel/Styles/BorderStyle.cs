/*
 * Models the border style of a report item as five values: a Default plus Left, Right, Top and
 * Bottom overrides, each either a fixed border style or an expression. Property setters wrap every
 * change in an undo transaction, mark the object dirty and ask the owning StyleDescriptor to
 * refresh its properties. XML serialization always writes Default and writes a side only when
 * CheckSerializeSegment finds it meaningful. BorderStyleConverter lets a property grid show and
 * edit the five values as one culture-separated string, in the order Default, Left, Right, Top,
 * Bottom.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
	/// <summary>
	/// Describes border styles characteristics for all report items.</summary>
	[TypeConverter(typeof(BorderStyleConverter))]
	public sealed class BorderStyle : ModelItem, IOwnedObject<StyleDescriptor>
	{
		/// <summary>
		/// Owning style descriptor. It supplies ExternalServices and receives change notifications,
		/// and is null while the border is detached.
		/// </summary>
		private StyleDescriptor m_owner;
		/// <summary>
		/// Slots in storage order: 0 Default, 1 Top, 2 Left, 3 Bottom, 4 Right. SetSegment and
		/// CheckSerializeSegment index by the integer value of BorderSegmentEnum, while the getters
		/// use these fixed indices, so the enum's values must match this layout.
		/// </summary>
		private readonly ParametrizeableValue<ReportBorderStyleEnum>[] m_segments = new ParametrizeableValue<ReportBorderStyleEnum>[5];

		public BorderStyle()
		{
			// The other constructors chain here, so the XML members are registered exactly once
			// per instance.
			RegisterXmlSerializableMembers();
		}

		/// <summary>
		/// Arguments arrive in the order default, left, right, top, bottom but are stored in slot
		/// order, so left goes to slot 2 and top to slot 1.
		/// </summary>
		internal BorderStyle(string defaultStyle, string left, string right, string top, string bottom) : this()
		{
			m_segments[0] = new ParametrizeableValue<ReportBorderStyleEnum>(defaultStyle);
			m_segments[2] = new ParametrizeableValue<ReportBorderStyleEnum>(left);
			m_segments[4] = new ParametrizeableValue<ReportBorderStyleEnum>(right);
			m_segments[1] = new ParametrizeableValue<ReportBorderStyleEnum>(top);
			m_segments[3] = new ParametrizeableValue<ReportBorderStyleEnum>(bottom);
		}

		internal BorderStyle(ParametrizeableValue<ReportBorderStyleEnum> defaultStyle, ParametrizeableValue<ReportBorderStyleEnum> left, ParametrizeableValue<ReportBorderStyleEnum> right, ParametrizeableValue<ReportBorderStyleEnum> top, ParametrizeableValue<ReportBorderStyleEnum> bottom) : this()
		{
			m_segments[0] = defaultStyle;
			m_segments[2] = left;
			m_segments[4] = right;
			m_segments[1] = top;
			m_segments[3] = bottom;
		}

		/// <summary>
		/// Only the default is given, so each side is built from an empty string.
		/// </summary>
		internal BorderStyle(string defaultStyle) : this(defaultStyle, "", "", "", "")
		{
		}

		#region Internal surface

		[Browsable(false)]
		public StyleDescriptor Owner
		{
			get { return m_owner; }
			set { m_owner = value; }
		}

		public override IServiceProvider ExternalServices
		{
			get
			{
				// A detached border has no services to offer.
				if (m_owner == null)
					return null;
				return m_owner.ExternalServices;
			}
		}

		#endregion

		public override Object Clone()
		{
			// The copy is built from the five property values. Clearing Owner keeps the clone from
			// sending refresh requests to the original's descriptor.
			BorderStyle result = new BorderStyle(Default, Left, Right, Top, Bottom);
			result.Owner = null;

			return result;
		}

		#region Serialization

		private void RegisterXmlSerializableMembers()
		{
			// Default uses a persistent descriptor and is always written. Each side uses a
			// conditional descriptor whose predicate ignores its context argument and defers to
			// CheckSerializeSegment.
			RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<ParametrizeableValue<ReportBorderStyleEnum>>("Default",
				() => Default,
				reader => { Default = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<ReportBorderStyleEnum>>(reader); }));
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<ReportBorderStyleEnum>>("Left",
				() => Left,
				reader => { Left = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<ReportBorderStyleEnum>>(reader); },
				(c) => CheckSerializeSegment(BorderSegmentEnum.Left)));
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<ReportBorderStyleEnum>>("Right",
				() => Right,
				reader => { Right = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<ReportBorderStyleEnum>>(reader); },
				(c) => CheckSerializeSegment(BorderSegmentEnum.Right)));
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<ReportBorderStyleEnum>>("Top",
				() => Top,
				reader => { Top = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<ReportBorderStyleEnum>>(reader); },
				(c) => CheckSerializeSegment(BorderSegmentEnum.Top)));
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<ReportBorderStyleEnum>>("Bottom",
				() => Bottom,
				reader => { Bottom = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<ReportBorderStyleEnum>>(reader); },
				(c) => CheckSerializeSegment(BorderSegmentEnum.Bottom)));
		}

		/// <summary>
		/// Decides whether a side is worth writing. A side with a concrete value is written if it
		/// differs from the stock style, or if Default is not the stock style. For example, with
		/// Default not stock and Left stock, Left is written; with both stock it is not. A Default
		/// that holds no concrete value also compares unequal here, so every concrete side is then
		/// written.
		/// </summary>
		private bool CheckSerializeSegment(BorderSegmentEnum segment)
		{
			int index = (int)segment;

			// A side equal to the stock style is still written when Default differs from it.
			if (m_segments[index].Value.HasValue &&
			    (m_segments[index].Value.Value != ReportLayoutConstants.DefaultBorderStyle || Default.Value != ReportLayoutConstants.DefaultBorderStyle))
				return true;

			// A side without a concrete value is written only when it is not empty.
			return (!m_segments[index].Value.HasValue) && (!m_segments[index].IsEmpty);
		}

		#endregion

		#region System.Object overrides

		/// <summary>
		/// Equality compares all five slots pairwise. Owner and dirty state are not part of it.
		/// </summary>
		public override bool Equals(Object obj)
		{
			BorderStyle that = obj as BorderStyle;
			if (null == that)
				return false;

			for (int i = 0; i < 5; i++)
				if (that.m_segments[i] != this.m_segments[i])
					return false;

			return true;
		}

		public override Int32 GetHashCode()
		{
			// Combines the five slot hashes with the 17/31 pattern. unchecked lets the
			// multiplication wrap around instead of throwing on overflow.
			int hash = 17;
			for (int i = 0; i < 5; i++)
				hash = unchecked(hash * 31 + m_segments[i].GetHashCode());
			return hash;
		}

		public override String ToString()
		{
			// Uses a fixed "; " separator, while the converter uses the culture's list separator.
			return String.Format("{0}; {1}; {2}; {3}; {4}", Default, Left, Right, Top, Bottom);
		} 

		#endregion

		/// <summary>
		/// Writes the slot directly, with no undo record, no dirty flag and no notification. The
		/// property setters call it only after opening their transaction.
		/// </summary>
		internal void SetSegment(BorderSegmentEnum segment, ParametrizeableValue<ReportBorderStyleEnum> value)
		{
			int index = (int)segment;
			m_segments[index] = value;
		}

		#region Properties

		[LDescription("StyleBorderStyleDefaultDesc")]
		[LDisplayName("StyleBorderStyleDefault")]
		[SortIndex(1)]
		[Editor(typeof(ReportBorderStyleItemTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ParametrizedBorderStyleTypeConverter))]
		public ParametrizeableValue<ReportBorderStyleEnum> Default
		{
			get { return m_segments[0]; }
			set
			{
				// Setting an equal value does nothing: no transaction, no dirty flag, no refresh.
				if (value == Default)
					return;

				// If value is null, only Expression must be specified
				if (!value.Value.HasValue && String.IsNullOrEmpty(value.Expression))
					throw new ArgumentException(Strings.EmptyValueIsNotAcceptedHere);

				// The old value is handed to the transaction before the slot changes. When
				// CreateTransaction returns null, the change, dirty flag and notification still
				// happen, and only the commit is skipped.
				using (Transaction trans = PropertyCommand<ParametrizeableValue<ReportBorderStyleEnum>>
						.CreateTransaction(UndoPolicy, Strings.BorderStyleChanged, this, "Default", Default))
				{
					SetSegment(BorderSegmentEnum.Default, value);
					IsDirty = true;
					OnPropertyChanged("Default");

					if(trans != null) trans.Commit();
				}
			}
		}

		[LDescription("StyleBorderStyleLeftDesc")]
		[LDisplayName("StyleBorderStyleLeft")]
		[DefaultValue("")]
		[SortIndex(2)]
		[Editor(typeof(ReportBorderStyleItemTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ParametrizedBorderStyleTypeConverter))]
		public ParametrizeableValue<ReportBorderStyleEnum> Left
		{
			get { return m_segments[2]; }
			set
			{
				// Unlike Default, the sides accept a value with neither a concrete style nor an
				// expression.
				if (value == Left)
					return;

				using (Transaction trans = PropertyCommand<ParametrizeableValue<ReportBorderStyleEnum>>
						.CreateTransaction(UndoPolicy, Strings.BorderStyleChanged, this, "Left", Left))
				{
					SetSegment(BorderSegmentEnum.Left, value);
					IsDirty = true;
					OnPropertyChanged("Left");

					if(trans != null) trans.Commit();
				}
			}
		}

		[LDescription("StyleBorderStyleRightDesc")]
		[LDisplayName("StyleBorderStyleRight")]
		[DefaultValue("")]
		[SortIndex(3)]
		[Editor(typeof(ReportBorderStyleItemTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ParametrizedBorderStyleTypeConverter))]
		public ParametrizeableValue<ReportBorderStyleEnum> Right
		{
			get { return m_segments[4]; }
			set
			{
				// Same pattern as Left, writing to slot 4.
				if (value == Right)
					return;

				using (Transaction trans = PropertyCommand<ParametrizeableValue<ReportBorderStyleEnum>>
						.CreateTransaction(UndoPolicy, Strings.BorderStyleChanged, this, "Right", Right))
				{
					SetSegment(BorderSegmentEnum.Right, value);
					IsDirty = true;
					OnPropertyChanged("Right");

					if (trans != null) trans.Commit();
				}
			}
		}

		[LDescription("StyleBorderStyleTopDesc")]
		[LDisplayName("StyleBorderStyleTop")]
		[DefaultValue("")]
		[SortIndex(4)]
		[TypeConverter(typeof(ParametrizedBorderStyleTypeConverter))]
		[Editor(typeof(ReportBorderStyleItemTypeEditor), typeof(UITypeEditor))]
		public ParametrizeableValue<ReportBorderStyleEnum> Top
		{
			get { return m_segments[1]; }
			set
			{
				// Same pattern as Left, writing to slot 1.
				if (value == Top)
					return;

				using (Transaction trans = PropertyCommand<ParametrizeableValue<ReportBorderStyleEnum>>
						.CreateTransaction(UndoPolicy, Strings.BorderStyleChanged, this, "Top", Top))
				{
					SetSegment(BorderSegmentEnum.Top, value);
					IsDirty = true;
					OnPropertyChanged("Top");

					if (trans != null) trans.Commit();
				}
			}
		}

		[LDescription("StyleBorderStyleBottomDesc")]
		[LDisplayName("StyleBorderStyleBottom")]
		[DefaultValue("")]
		[SortIndex(5)]
		[Editor(typeof(ReportBorderStyleItemTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ParametrizedBorderStyleTypeConverter))]
		public ParametrizeableValue<ReportBorderStyleEnum> Bottom
		{
			get { return m_segments[3]; }
			set
			{
				// Same pattern as Left, writing to slot 3.
				if (value == Bottom)
					return;

				using (Transaction trans = PropertyCommand<ParametrizeableValue<ReportBorderStyleEnum>>
						.CreateTransaction(UndoPolicy, Strings.BorderStyleChanged, this, "Bottom", Bottom))
				{
					SetSegment(BorderSegmentEnum.Bottom, value);
					IsDirty = true;
					OnPropertyChanged("Bottom");

					if (trans != null) trans.Commit();
				}
			}
		}

		[Browsable(false)]
		public Boolean IsOverridden
		{
			// True when Default differs from the stock style or any side would be serialized, so
			// it mirrors what the XML output would carry beyond the stock style.
			get
			{
				return (Default != ReportLayoutConstants.DefaultBorderStyle ||
					CheckSerializeSegment(BorderSegmentEnum.Bottom) ||
					CheckSerializeSegment(BorderSegmentEnum.Top) ||
					CheckSerializeSegment(BorderSegmentEnum.Right) ||
					CheckSerializeSegment(BorderSegmentEnum.Left));
			}
		}

		#endregion

		#region Designer support stuff

		private void OnPropertyChanged(String propertyName)
		{
			// Nothing is notified while the border has no owner, as is the case after Clone.
			if (Owner != null)
				Owner.OnPropertiesRefreshNeeded(propertyName);
		}

		#endregion

	}
	/// <summary>
	/// Type converter that turns a BorderStyle into a single separated string and back, so a
	/// property grid can show it in one field and expand its members.
	/// </summary>
	internal sealed class BorderStyleConverter : ExpandablePropertiesConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return (sourceType == typeof(String) || base.CanConvertFrom(context, sourceType));
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return (destinationType == typeof(String) ||
				destinationType == typeof(InstanceDescriptor) ||
				base.CanConvertTo(context, destinationType));
		}

		/// <summary>
		/// A null value yields a new BorderStyle, and non-string values go to the base converter.
		/// </summary>
		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
		{
			if (value == null)
			{
				return new BorderStyle();
			}

			if (!(value is string))
				return base.ConvertFrom(context, culture, value);

			// A blank or whitespace-only string is rejected with a parse error.
			if (String.IsNullOrEmpty(value.ToString().Trim()))
				throw new ReportingException(Strings.StyleTextParseFailedFormat);

			string v = ((string)value).Trim();
			if (v.Length == 0)
				return new BorderStyle();

			if (culture == null)
				culture = CultureInfo.CurrentCulture;
			// Only the first character of the culture's list separator is used, for example ','
			// under en-US.
			char sepChar = culture.TextInfo.ListSeparator[0];
			
			string[] strs = StyleUtils.ReportExpressionSplit(v, sepChar);
			// Accepts one to five parts. Six or more parts throw, with the offending text appended
			// to the message.
			if (0 == strs.Length || strs.Length > 5)
				throw new ReportingException(Strings.StyleTextParseFailedFormat + v);

			// When the grid is editing a ReportWidget through a CustomTypeDescriptorWrapper, the
			// new border takes that widget's ReportStyle as owner; otherwise the owner stays null.
			var wrapper = context == null ? null : context.Instance as CustomTypeDescriptorWrapper;
			ReportWidget widget = null;
			if (wrapper != null)
				widget = wrapper.Unwrap as ReportWidget;
			StyleDescriptor ownr = null;
			if (widget != null)
				ownr = widget.ReportStyle;

			// Missing trailing parts are converted from empty strings. For example, two parts fill
			// Default and Left, while Right, Top and Bottom come from "".
			ParametrizeableValue<ReportBorderStyleEnum> def = (ParametrizeableValue<ReportBorderStyleEnum>)
				m_borderConverter.ConvertFromString(strs[0]);
			ParametrizeableValue<ReportBorderStyleEnum> left = (ParametrizeableValue<ReportBorderStyleEnum>)
				m_borderConverter.ConvertFromString(strs.Length > 1 ? strs[1] : string.Empty);
			ParametrizeableValue<ReportBorderStyleEnum> right = (ParametrizeableValue<ReportBorderStyleEnum>)
				m_borderConverter.ConvertFromString(strs.Length > 2 ? strs[2] : string.Empty);
			ParametrizeableValue<ReportBorderStyleEnum> top = (ParametrizeableValue<ReportBorderStyleEnum>)
				m_borderConverter.ConvertFromString(strs.Length > 3 ? strs[3] : string.Empty);
			ParametrizeableValue<ReportBorderStyleEnum> bottom = (ParametrizeableValue<ReportBorderStyleEnum>)
				m_borderConverter.ConvertFromString(strs.Length > 4 ? strs[4] : string.Empty);

			var result = new BorderStyle(def, left, right, top, bottom);
			result.Owner = ownr;
			return result;

		}

		/// <summary>
		/// For strings, each segment is converted with the same per-value converter that
		/// ConvertFrom uses. The output order Default, Left, Right, Top, Bottom matches the parse
		/// order, so the text can be read back.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType == typeof(string) && value is BorderStyle)
			{
				BorderStyle style = (BorderStyle)value;
				if (culture == null)
					culture = CultureInfo.CurrentCulture;

				string sep = culture.TextInfo.ListSeparator + " ";
				string[] res = new string[5];
				res[0] = (string)m_borderConverter.ConvertTo(context, culture, style.Default, destinationType);
				res[1] = (string)m_borderConverter.ConvertTo(context, culture, style.Left, destinationType);
				res[2] = (string)m_borderConverter.ConvertTo(context, culture, style.Right, destinationType);
				res[3] = (string)m_borderConverter.ConvertTo(context, culture, style.Top, destinationType);
				res[4] = (string)m_borderConverter.ConvertTo(context, culture, style.Bottom, destinationType);

				// If every side converts to an empty string, only Default is returned, for example
				// "X". Otherwise all five are joined with the separator plus a space, for example
				// "X, , , Y, " under en-US.
				if (!String.IsNullOrEmpty(res[1]) || !String.IsNullOrEmpty(res[2]) ||
					!String.IsNullOrEmpty(res[3]) || !String.IsNullOrEmpty(res[4]))
					return String.Join(sep, res);

				return res[0];

			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Builds a border from the grid's member values, casting each through
		/// ReportBorderStyleEnum.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new BorderStyle(
				(ParametrizeableValue<ReportBorderStyleEnum>)(ReportBorderStyleEnum)propertyValues["Default"],
				(ParametrizeableValue<ReportBorderStyleEnum>)(ReportBorderStyleEnum)propertyValues["Left"],
				(ParametrizeableValue<ReportBorderStyleEnum>)(ReportBorderStyleEnum)propertyValues["Right"],
				(ParametrizeableValue<ReportBorderStyleEnum>)(ReportBorderStyleEnum)propertyValues["Top"],
				(ParametrizeableValue<ReportBorderStyleEnum>)(ReportBorderStyleEnum)propertyValues["Bottom"]);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Because this returns false, the property grid does not call CreateInstance.
			return false;
		}

		/// <summary>
		/// Per-segment converter used by both the parse and the format paths.
		/// </summary>
		private readonly TypeConverter m_borderConverter = new ParametrizedBorderStyleTypeConverter();
	}
}

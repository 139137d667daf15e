/*
 * Presents the six limits of a pen's limit binding set as property-grid properties, each bound to
 * an attribute of one chosen tag. Each getter builds a fresh PenLimitBindingInfo from the stored
 * limit binding, and each setter writes straight back into the shared set. The tag also supplies
 * its attribute names for choosing, and attribute locators built relative to the parent's
 * mnemoscheme owner.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	/// <summary>
	/// Привязка пределов пера к атрибутам одного тега: каждому пределу выбирается атрибут тега,
	/// выбор сразу записывается в привязку предела пера.
	/// </summary>
	internal class LimitToAttributeGroupBinder
	{
		/// <summary>
		/// Shared with the caller; every property setter changes this set at once, with no separate
		/// apply step.
		/// </summary>
		private readonly LimitBindingPropertiesSet m_limitBindings;
		private readonly TagDescriptor m_bindTargetTag;
		/// <summary>
		/// Supplies the mnemoscheme whose owner object is the context for building locators.
		/// </summary>
		private readonly Primitive m_parent;

		public LimitToAttributeGroupBinder(LimitBindingPropertiesSet limitBindings, TagDescriptor bindTargetTag, Primitive parent)
		{
			m_limitBindings = limitBindings;
			m_bindTargetTag = bindTargetTag;
			m_parent = parent;
		}

		/// <summary>
		/// Имена атрибутов тега, к которым можно привязать предел.
		/// </summary>
		public List<string> GetBindTargetAttributeNames()
		{
			// Names follow the tag's descriptor order; a tag without attributes gives an empty
			// list.
			List<string> names = new List<string>();
			foreach (AttributeDescriptor attribute in m_bindTargetTag.AttributeDescriptors)
			{
				names.Add(attribute.Name);
			}
			return names;
		}

		/// <summary>
		/// Локатор атрибута <paramref name="attributeName"/> тега относительно владельца мнемосхемы.
		/// </summary>
		public AttributeDescriptorLocator m(string attributeName)
		{
			// Without a mnemoscheme the context is null, and that null goes both to Load and to
			// the choice of preferred path type.
			object context = m_parent.Mnemoscheme == null ? null : m_parent.Mnemoscheme.OwnerObject;
			return AttributeDescriptorLocator.Load(m_bindTargetTag, attributeName, context,
				TagDescriptorLocator.GetPreferredPathType(m_bindTargetTag, context));
		}

		/// <summary>
		/// SortIndex values 1 to 6 order the rows from the high scale limit down to the low scale
		/// limit.
		/// </summary>
		[SortIndex(1)]
		[LDisplayName("Property_LimitBindingSet_HighScaleLimit")]
		[TypeConverter(typeof(LimitToAttributeBinderConverter))]
		public PenLimitBindingInfo HighScaleLimit
		{
			// Each read returns a new info object, so editing the returned object does not touch
			// the set; only assigning the property does.
			get { return GetBinding(m_limitBindings.HighScaleLimit); }
			set { SetBinding(m_limitBindings.HighScaleLimit, value); }
		}

		[SortIndex(2)]
		[LDisplayName("Property_LimitBindingSet_HighAlarmLimit")]
		[TypeConverter(typeof(LimitToAttributeBinderConverter))]
		public PenLimitBindingInfo HighAlarmLimit
		{
			get { return GetBinding(m_limitBindings.HighAlarmLimit); }
			set { SetBinding(m_limitBindings.HighAlarmLimit, value); }
		}

		[SortIndex(3)]
		[LDisplayName("Property_LimitBindingSet_HighWarningLimit")]
		[TypeConverter(typeof(LimitToAttributeBinderConverter))]
		public PenLimitBindingInfo HighWarningLimit
		{
			get { return GetBinding(m_limitBindings.HighWarningLimit); }
			set { SetBinding(m_limitBindings.HighWarningLimit, value); }
		}

		[SortIndex(4)]
		[LDisplayName("Property_LimitBindingSet_LowWarningLimit")]
		[TypeConverter(typeof(LimitToAttributeBinderConverter))]
		public PenLimitBindingInfo LowWarningLimit
		{
			get { return GetBinding(m_limitBindings.LowWarningLimit); }
			set { SetBinding(m_limitBindings.LowWarningLimit, value); }
		}

		[SortIndex(5)]
		[LDisplayName("Property_LimitBindingSet_LowAlarmLimit")]
		[TypeConverter(typeof(LimitToAttributeBinderConverter))]
		public PenLimitBindingInfo LowAlarmLimit
		{
			get { return GetBinding(m_limitBindings.LowAlarmLimit); }
			set { SetBinding(m_limitBindings.LowAlarmLimit, value); }
		}

		[SortIndex(6)]
		[LDisplayName("Property_LimitBindingSet_LowScaleLimit")]
		[TypeConverter(typeof(LimitToAttributeBinderConverter))]
		public PenLimitBindingInfo LowScaleLimit
		{
			get { return GetBinding(m_limitBindings.LowScaleLimit); }
			set { SetBinding(m_limitBindings.LowScaleLimit, value); }
		}

		private static PenLimitBindingInfo GetBinding(LimitBindingProperties limitBinding)
		{
			// A limit whose type is not Attribute reads as null, even if it still holds an
			// attribute binding.
			if (limitBinding.BindingType != PenLimitBindingType.Attribute)
				return null;

			return new PenLimitBindingInfo { BindingToAttribute = limitBinding.BindingToAttribute };
		}

		private static void SetBinding(LimitBindingProperties limitBinding, PenLimitBindingInfo value)
		{
			// Null or a non-attribute value only sets the type to None and leaves the stored
			// attribute binding as it was; an attribute value assigns its binding to the limit.
			if (value == null || value.BindingType != PenLimitBindingType.Attribute)
				limitBinding.BindingType = PenLimitBindingType.None;
			else
				limitBinding.BindingToAttribute = value.BindingToAttribute;
		}
	}
}

/*
 * Wraps one pen's source info as a property-grid object that shows and edits the pen's binding to
 * a tag attribute. AttributeLocator is hidden from the grid and is the only writable entry. Its
 * setter hands the old and new locator to SetUndoHoldProperty, together with a delegate that swaps
 * in a new BindingToAttribute. Tag and Attribute are read-only strings taken from that locator, so
 * they follow every change. The attached converter shows Title as the collapsed row text, while
 * ToString itself returns an empty string.
 */
#region Using Directives

using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.BasePrimitives;
using Ralvatix.GraphicEngine.UndoCommands;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

#endregion

using TConverter = Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties.PenBindingPropertiesConverter;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties
{
	[TypeConverter(typeof(TConverter))]
	public partial class PenBindingProperties : ReducedPrimitive
	{
	#region Конструктор

		/// <summary>
		/// Only stores the reference; every property reads m_penSource.Binding again on each
		/// access, so changes made elsewhere to the pen source show here at once.
		/// </summary>
		internal PenBindingProperties(PenSourceInfo penSource)
		{
			m_penSource = penSource;
		}

	#endregion

	#region Внутренние свойства

		[Browsable(false)]
		[Transform(false)]
		internal string Title
		{
			// Read by PenBindingPropertiesConverter to give the text shown for the collapsed node.
			get { return m_penSource.ToString(); }
		}

	#endregion


		#region ReducedPrimitive Members

		[Browsable(false)]
		[Transform(false)]
		public override string Name
		{
			get { return Strings.Binding; }
		}

		#endregion


		#region Общие свойства

		[Browsable(false)]
		[Transform(false)]
		public bool IsBinding
		{
			// Delegates to the current binding object, so it reflects whatever binding kind the
			// pen holds right now.
			get { return m_penSource.Binding.IsBinding; }
		}

		[Browsable(false)]
		[Transform(false)]
		[LCategory("General")]
		[LDescription("Description_PenBinding_Tag")]
		[LDisplayName("Property_PenBinding_Tag")]
		public AttributeDescriptorLocator AttributeLocator
		{
			// Yields null for any binding that is not a BindingToAttribute, which makes Tag and
			// Attribute fall back to empty strings.
			get { return m_penSource.Binding is BindingToAttribute ? ((BindingToAttribute)m_penSource.Binding).AttributeLocator : null; }
			set
			{
				this.SetUndoHoldProperty("AttributeLocator", Strings.Property_Pen_Binding, 
					this.AttributeLocator, value, 
					delegate(AttributeDescriptorLocator newValue)
					{
						// The previous HistorySettingsGroupName is carried into the new binding
						// when the old binding was attribute-based; if the pen had some other
						// binding kind, the new binding gets a null group name.
						BindingToAttribute oldBinding = m_penSource.Binding as BindingToAttribute;
						m_penSource.Binding = new BindingToAttribute(newValue, oldBinding == null ? null : oldBinding.HistorySettingsGroupName);
					});
			}
		}

		[LCategory("General")]
		[SortIndex(1)]
		[LDisplayName("Property_PenBinding_Tag")]
		[LDescription("Description_PenBinding_Tag")]
		public string Tag
		{
			// Read-only and derived on every call, so it has no setter of its own and changes only
			// through AttributeLocator.
			get { return AttributeLocator == null ? string.Empty : AttributeLocator.TagDescriptorName; }
		}

		[LDisplayName("Property_PenBinding_Attribute")]
		[LDescription("Description_PenBinding_Attribute")]
		[SortIndex(2)]
		[LCategory("General")]
		public string Attribute
		{
			get { return AttributeLocator == null ? string.Empty : AttributeLocator.AttributeDescriptorName; }
		}

		#endregion

		#region Обычные методы

		public override string ToString()
		{
			// Empty on purpose of display elsewhere: the grid text comes from the converter's
			// Title, not from ToString.
			return string.Empty;
		}

		#endregion

	#region Закрытые поля

		PenSourceInfo m_penSource;
	#endregion

	}
}

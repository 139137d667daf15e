/*
 * Exposes the pen source's binding as a property hidden from the property grid. The setter passes
 * a localized caption and the current and new bindings to SetUndoHoldProperty, whose delegate
 * writes the new binding to the pen source.
 */
using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties
{
	public partial class PenBindingProperties
	{
		/// <summary>
		/// Источник данных пера; замена отменяется одним шагом.
		/// </summary>
		[Browsable(false)]
		[Transform(false)]
		public ITrendSourceBinding Binding
		{
			get { return m_penSource.Binding; }
			set
			{
				this.SetUndoHoldProperty("Binding", Strings.Property_Pen_Binding, Binding, value,
					delegate(ITrendSourceBinding newValue) { m_penSource.Binding = newValue; });
			}
		}
	}
}

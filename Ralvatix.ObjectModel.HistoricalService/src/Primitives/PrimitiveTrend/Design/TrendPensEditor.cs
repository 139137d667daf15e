/*
 * Property-grid editor for a trend's pens. The Modal style gives the grid's ellipsis button.
 * EditValue unwraps a CustomTypeDescriptorWrapper if the grid holds one and hands the object to
 * EditPensHelper.EditTrendPens.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	/// <summary>
	/// Редактор свойства "Pens" тренда: открывает форму редактирования перьев.
	/// </summary>
	internal class TrendPensEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			object instance = context.Instance;
			CustomTypeDescriptorWrapper wrapper = instance as CustomTypeDescriptorWrapper;
			if (wrapper != null)
			{
				instance = wrapper.Unwrap;
			}

			// Passes null when the unwrapped instance is not a Trend.
			EditPensHelper.EditTrendPens(instance as Trend);
			// The incoming value is returned as is, so the grid keeps the same reference; nothing
			// from the dialog is passed back through the return value.
			return value;
		}
	}
}

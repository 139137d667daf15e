/*
 * Property-grid editor that opens the pen binding wizard as a modal dialog for a trend pen's
 * binding property in design mode. EditValue finds the TrendPenProperties behind the property,
 * either directly or unwrapped from a CustomTypeDescriptorWrapper. PenBindingWizard.ChangeBinding
 * then writes any new binding straight into that object, and the base UITypeEditor returns the
 * incoming value unchanged.
 */
using System;
using System.Drawing.Design;

using Ralvatix.GraphicEngine;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	#region class PenBindingEditor

	/// <summary>
	/// UITypeEditor для редактирования привязки пера.
	/// </summary>
	internal class PenBindingEditor : UITypeEditor
	{
		#region Methods

		/// <inheritdoc/>>
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <inheritdoc/>>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context,
			IServiceProvider provider, object value)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			if (context.PropertyDescriptor is PropertyDescriptorWrapper)
			{
				PropertyDescriptorWrapper propsDescr = context.PropertyDescriptor as PropertyDescriptorWrapper;
				TrendPenProperties
					props = null;
				if (propsDescr.Owner is TrendPenProperties)
				{
					props = propsDescr.Owner as TrendPenProperties;
				}
				else if (propsDescr.Owner is CustomTypeDescriptorWrapper)
				{
					props = (TrendPenProperties)((CustomTypeDescriptorWrapper)propsDescr.Owner).Unwrap;
				}

				// Outside design mode no wizard is shown and the value is returned as is.
				if (!props.Owner.DesignMode)
				{
					return value;
				}

				PenBindingWizard
					.ChangeBinding(props);
			}

			return base.EditValue(context, provider, value);
		}

		#endregion Methods
	}

	#endregion class PenBindingEditor
}

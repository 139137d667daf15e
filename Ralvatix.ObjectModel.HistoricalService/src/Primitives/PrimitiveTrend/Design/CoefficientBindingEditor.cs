using System;
using System.ComponentModel;
using System.Drawing.Design;

using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	/// <summary>
	/// Editor that changes the coefficient binding of a trend pen.
	/// </summary>
	class CoefficientBindingEditor : UITypeEditor
	{
		 public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{ 
			return UITypeEditorEditStyle.Modal; 
		} 

		public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) 
		{ 
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			// The pen properties are reached through the property grid wrapper, either directly or
			// by unwrapping a type descriptor wrapper.
			if(context.PropertyDescriptor is PropertyDescriptorWrapper)
			{   // get owner through wrapper class
				PropertyDescriptorWrapper wrapper = (PropertyDescriptorWrapper)context.PropertyDescriptor;
				TrendPenProperties penProperties = null;
				if(wrapper.Owner is TrendPenProperties)
				{
					penProperties = (TrendPenProperties)wrapper.Owner;
				}
				else if(wrapper.Owner is CustomTypeDescriptorWrapper)
				{
					penProperties = (TrendPenProperties)((CustomTypeDescriptorWrapper)wrapper.Owner).Unwrap;
				}
				// The wizard only opens in design mode; otherwise the value is returned unchanged.
				if(!penProperties.Owner.DesignMode)
				{
					return value;
				}
				// query coefficient binding info and turn on wizard if needed
				PenBindingWizard.ChangeCoefficientBinding( penProperties );
			}
			// Returns the value given by the base editor; the wizard changes the pen properties
			// directly.
			return base.EditValue (context, provider, value); 
		} 
	}
}

/*
 * Modal property-grid editor that opens the pen bindings control for the chart being edited. The
 * context instance is unwrapped from its CustomTypeDescriptorWrapper into an
 * AnaliticalChartPresentation, which is what the control receives. The edited value itself is
 * passed straight to the base editor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Represents an editor for the pen bindings of an analytical chart.
    /// </summary>
	public sealed class PenBindingSourceUITypeEditor : UITypeEditor
    {
        /// <see cref="UITypeEditor.GetEditStyle"/>
	    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <see cref="UITypeEditor.EditValue"/>
	    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var instance = (CustomTypeDescriptorWrapper)context.Instance;

            if (instance != null)
            {
                PenBindingsPresentationControl.Show((AnaliticalChartPresentation)instance.Unwrap);
            }

            // The base UITypeEditor returns the value it was given, so the property value stays
            // the same whatever the control does.
            return base.EditValue(context, provider, value);
        }
    }
}

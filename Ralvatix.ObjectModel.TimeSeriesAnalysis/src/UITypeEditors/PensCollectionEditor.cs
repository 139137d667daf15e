/*
 * Modal property-grid editor that opens the trend settings dialog through a TrendPropertiesService
 * instead of editing the value in place. The dialog receives the whole Trends collection of the
 * owner of the selected trend, not just that trend. The value passed in is returned unchanged
 * through the base editor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// The pens collection editor.
    /// </summary>
    public class PensCollectionEditor : UITypeEditor
    {
        /// <summary>
        /// One service instance is created per editor and reused for every edit.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
        private readonly ITrendPropertiesService _trendService = new TrendPropertiesService();

        /// <summary>
        /// Gets the edit style.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A null context is rejected before its PropertyDescriptor is read.
            Constraints.CheckNotNull(context, "context");

            // Check whether pen collection is chosen.
            if (context.PropertyDescriptor is PropertyDescriptorWrapper)
            {
                // The wrapper's Owner is taken as the Trend, and its Owner's Trends collection is
                // what the dialog is shown for.
                var pens = ((PropertyDescriptorWrapper)(context.PropertyDescriptor)).Owner as Trend;
                _trendService.ShowSettings(pens.Owner.Trends);
            }
            return base.EditValue(context, provider, value);
        }
    }
}

/*
 * Opens a modal filter-selection dialog when a FilterInfo list on an EventViewer is edited in a
 * property grid. The viewer's filters, alarm manager, parameter descriptors and unification
 * setting are passed to SelectFiltersForm. On OK, the setting and the filter parameters are
 * written back to the viewer.
 */
namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
	using Ralvatix.GraphicEngine;
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using Ralvatix.ObjectModel.AlarmService.GraphicalElement;
	using Ralvatix.Tools.PropertyGridCustomize;
	using Ralvatix.Tools.DataSources;
	using Ralvatix.Tools.Parameters;
	using Ralvatix.ObjectModel.AlarmServiceInterfaces;
	using Ralvatix.ObjectModel.AlarmService.Filtration.Design;

	public class FilterSettingsEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var filterInfos = value as System.Collections.Generic.IList<FilterInfo>;
			var eventViewer = TypeDescriptorContextHelpers.GetPropertyOwner(context) as EventViewer;

			// Does nothing unless the value is a FilterInfo list and the owner is an EventViewer.
			// The direct cast of OwnerObject throws if it does not implement the descriptors
			// interface.
			if (filterInfos != null && eventViewer != null)
			{
				var filters = eventViewer.GetFilters();
				using (var form = new SelectFiltersForm(eventViewer.AlarmManager, filters, filterInfos,
					false, !eventViewer.DesignMode, ((IDataSourcesAndParametersDescriptorsProvider)eventViewer.OwnerObject).ParameterDescriptors))
				{
					form.Unification = eventViewer.Unification;

					// On Cancel, neither Unification nor the saved parameters change.
					if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						eventViewer.Unification = form.Unification;
						eventViewer.SaveParameters(filters);
					}
				}
			}

			// Returns the same list instance it received.
			return value;
		}
	}
}

/*
 * Shows the converter's fixed periods as labels in a drop-down list and returns the period at the
 * picked index. Labels are added in Periods order, so an index maps straight back to Periods.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ralvatix.ObjectModel.Reports.Design
{
	/// <summary>
	/// Drop-down list of the fixed snapshot expiration periods; the value is kept when nothing
	/// is chosen.
	/// </summary>
	internal sealed class ExpirationPeriodEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (service == null)
				return value;

			using (var list = new ListBox { BorderStyle = BorderStyle.None })
			{
				foreach (TimeSpan period in ExpirationPeriodTypeConverter.Periods)
					list.Items.Add(ExpirationPeriodTypeConverter.GetLabel(period));
				// A value that is not in Periods, such as 2 hours, gives index -1, so nothing is
				// preselected and the value comes back unchanged.
				if (value is TimeSpan)
					list.SelectedIndex = Array.IndexOf(ExpirationPeriodTypeConverter.Periods, (TimeSpan)value);
				// A click closes the drop-down, which ends the blocking DropDownControl call.
				list.Click += delegate { service.CloseDropDown(); };

				service.DropDownControl(list);
				if (list.SelectedIndex >= 0)
					return ExpirationPeriodTypeConverter.Periods[list.SelectedIndex];
			}
			return value;
		}
	}
}

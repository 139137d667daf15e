/*
 * Modal property-grid editor that picks a history settings group name for an ExporterPenInfo. It
 * gets the pen either directly as the property owner or by unwrapping a
 * CustomTypeDescriptorWrapper. It then asks PenBindingWizardHelper to select a group for the pen's
 * bound attribute, starting from the current name, and returns the chosen name.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;

using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	internal class ExporterPenHistorySettingsGroupEditor	:	UITypeEditor
	{
		#region Overridden UITypeEditor members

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

			if (context.PropertyDescriptor is PropertyDescriptorWrapper)
			{
				PropertyDescriptorWrapper pdw = (PropertyDescriptorWrapper)context.PropertyDescriptor;

				ExporterPenInfo penInfo = null;

				if (pdw.Owner is ExporterPenInfo)
				{
					penInfo = (ExporterPenInfo)pdw.Owner;
				}
				else if (pdw.Owner is CustomTypeDescriptorWrapper)
				{
					penInfo = (ExporterPenInfo)((CustomTypeDescriptorWrapper)pdw.Owner).Unwrap;
				}

				string settingsName = penInfo.HistorySettingsGroupName;

				bool isSelected = PenBindingWizardHelper.SelectHistorySettingsGroup(
					penInfo.Owner, penInfo.Owner.HistoricalManager,
					penInfo.Source.BindingToAttribute.AttributeLocator,
					ref settingsName);

				// If no group is confirmed, the incoming value is passed on unchanged.
				if (isSelected)
				{
					value = settingsName;
				}
			}

			return base.EditValue(context, provider, value);
		}

		#endregion
	}
}

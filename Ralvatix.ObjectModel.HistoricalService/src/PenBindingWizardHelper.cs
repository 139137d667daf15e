using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Dialogs that choose the source of a pen: its binding, the bound attribute with its history
	/// settings group, or the group alone. Each returns true only when the user confirmed a choice,
	/// and only then changes the values passed by ref.
	/// </summary>
	public static class PenBindingWizardHelper
	{
		/// <summary>
		/// Lets the user choose the source binding of a pen (a tag attribute or a data source).
		/// </summary>
		public static bool ChangeBinding(object context, object bindingContext, ref ITrendSourceBinding binding)
		{
			using (var form = new TrendSourceBindingForm(context, bindingContext, binding))
			{
				if (form.ShowDialog() != DialogResult.OK || form.Binding == null || !form.Binding.IsBinding)
				{
					return false;
				}
				binding = form.Binding;
				return true;
			}
		}

		public static bool ChangeAttributeAndHistorySettingsGroup(object context, IHistoricalManager manager,
			ref AttributeDescriptorLocator locator, ref string historySettingsGroupName)
		{
			return ChangeAttributeAndHistorySettingsGroup(context, manager, false, ref locator, ref historySettingsGroupName);
		}

		/// <summary>
		/// Lets the user choose a tag attribute or an existing pen; for a pen its settings group is
		/// taken, for a tag attribute without a group the group is asked for next.
		/// </summary>
		public static bool ChangeAttributeAndHistorySettingsGroup(object context, IHistoricalManager manager, bool isReadOnly,
			ref AttributeDescriptorLocator locator, ref string historySettingsGroupName)
		{
			using (var form = new AttributeDescriptorLocatorEditorForm(locator, context, isReadOnly))
			{
				if (form.ShowDialog() != DialogResult.OK || isReadOnly)
				{
					return false;
				}

				AttributeDescriptorLocator newLocator = form.AttributeDescriptorLocator;
				if (newLocator == null)
				{
					return false;
				}

				string groupName = historySettingsGroupName;
				if (form.HistorySettingsGroupId != Guid.Empty && manager != null)
				{
					foreach (IHistorySettingsGroup group in manager.HistorySettingsGroups)
					{
						if (group.Id == form.HistorySettingsGroupId)
						{
							groupName = group.Name;
						}
					}
				}
				else if (string.IsNullOrEmpty(groupName) && !SelectHistorySettingsGroup(context, manager, newLocator, ref groupName))
				{
					return false;
				}

				locator = newLocator;
				historySettingsGroupName = groupName;
				return true;
			}
		}

		/// <summary>
		/// Lets the user choose a history settings group of the manager that serves the context.
		/// </summary>
		public static bool SelectHistorySettingsGroup(object context, BindingToAttribute binding, ref string historySettingsGroupName)
		{
			var serviceProvider = context as IServiceProvider;
			IHistoricalManager manager = serviceProvider == null ? null
				: (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
			return SelectHistorySettingsGroup(context, manager, binding == null ? null : binding.AttributeLocator, ref historySettingsGroupName);
		}

		/// <summary>
		/// Lets the user choose one of the manager's history settings groups for the attribute.
		/// </summary>
		public static bool SelectHistorySettingsGroup(object context, IHistoricalManager manager, AttributeDescriptorLocator locator,
			ref string historySettingsGroupName)
		{
			if (manager == null || manager.HistorySettingsGroups.Count == 0)
			{
				return false;
			}

			using (var dialog = new SelectHistorySettingsGroupDialog(manager.HistorySettingsGroups))
			{
				if (dialog.ShowDialog() != DialogResult.OK || dialog.SelectedSettingsGroup == null)
				{
					return false;
				}
				historySettingsGroupName = dialog.SelectedSettingsGroup.Name;
				return true;
			}
		}
	}
}

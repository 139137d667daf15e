/*
 * Decides whether an attribute keeps history. GetHistorySource looks for a history source of the
 * manager whose attribute, tag and settings group id match the locator and the named settings
 * group. IsAttributeTrending also accepts an attribute when the object stored behind its tag has a
 * type marked with CustomHistorySourceAttribute, including a mark inherited from a base type.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService
{
	internal static class HistoricalManagerHelper
	{
		public static bool IsAttributeTrending(IHistoricalManager manager, AttributeDescriptorLocator attributeLocator, object context, string historySettingsGroupName)
		{
			if (GetHistorySource(manager, attributeLocator, context, historySettingsGroupName) != null)
			{
				return true;
			}

			// The cast assumes the object locator resolves to an ITaggedObjectTreeNode. A null
			// node, or a node with no stored object, gives false.
			ITaggedObjectTreeNode tag = (ITaggedObjectTreeNode) attributeLocator.ObjectLocator.Find(context);

			if ((tag == null) || (tag.StoredObject == null))
			{
				return false;
			}

			return tag.StoredObject.GetType().GetCustomAttributes(typeof(CustomHistorySourceAttribute), true).Length > 0;
		}

		public static IHistorySource GetHistorySource(
			IHistoricalManager manager, AttributeDescriptorLocator attributeLocator, object context, string historySettingsGroupName)
		{
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}

			if (attributeLocator == null)
			{
				throw new ArgumentNullException("attributeLocator");
			}

			if (historySettingsGroupName == null)
			{
				throw new ArgumentNullException("historySettingsGroupName");
			}

			// An empty group name stands for the default settings group, which is looked up by its
			// resource-string name.
			if (historySettingsGroupName.Length == 0)
			{
				historySettingsGroupName = Resources.Strings.DefaultSettingsGroup;
			}

			if (AttributeBindingHelper.CheckExistingAttribute(attributeLocator, context))
			{
				IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup)((INamedItemCollection)manager.HistorySettingsGroups)[historySettingsGroupName];

				if (settingsGroup != null)
				{
					// The first source matching all three keys is returned. The method returns
					// null if the attribute does not exist in the context, the group is not found,
					// or no source matches.
					foreach (IHistorySource hs in manager.HistorySources)
					{
						if (hs.Attribute.Equals(attributeLocator.AttributeDescriptorName) &&
							hs.Tag.Equals(attributeLocator.TagDescriptorName) &&
							hs.SettingsGroupId.Equals(settingsGroup.Id))
						{
							return hs;
						}
					}
				}
			}

			return null;
		}
	}
}

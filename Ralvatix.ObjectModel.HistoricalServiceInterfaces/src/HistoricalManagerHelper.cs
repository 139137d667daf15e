/*
 * Finds the history source that records a given attribute under a named settings group of a
 * historical manager. GetHistorySource validates its arguments and confirms through
 * AttributeBindingHelper that the attribute exists. It then resolves the settings group by name
 * and scans the manager's sources with Find. IsAttributeTrending only tests that result for null.
 */
using System;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces {
    public static class HistoricalManagerHelper {
        public static bool IsAttributeTrending(this AttributeDescriptorLocator attributeLocator, IHistoricalManager manager, object context, string historySettingsGroupName) {
            return attributeLocator.GetHistorySource(manager, context, historySettingsGroupName) != null;
        }

        public static IHistorySource GetHistorySource(this AttributeDescriptorLocator attributeLocator, IHistoricalManager manager, object context, string historySettingsGroupName) {
            if (manager == null)
                throw new ArgumentNullException("manager");

            if (attributeLocator == null)
                throw new ArgumentNullException("attributeLocator");

            if (historySettingsGroupName == null)
                throw new ArgumentNullException("historySettingsGroupName");

            // An empty group name is allowed and means the default group, whose name comes from
            // the resource strings; only null is rejected.
            if (historySettingsGroupName.Length == 0)
                historySettingsGroupName = Strings.DefaultSettingsGroup;

            // The attribute must exist before any group lookup, so a missing attribute yields null
            // even when the group exists.
            if (AttributeBindingHelper.CheckExistingAttribute(attributeLocator, context)) {
                IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup)manager.HistorySettingsGroups[historySettingsGroupName];

                // An unknown group name yields null. Find matches on the base locator, while the
                // check above resolved the object locator against context.
                if (settingsGroup != null)
                    return Find(manager.HistorySources, attributeLocator.BaseLocator, attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName, settingsGroup.Id);
            }

            return null;
        }

        public static IHistorySource Find(IHistorySourceCollection sources, Locator locator, string tagName, string attributeName, Guid settingsGroupId) {
            Constraints.ParameterNotNull(locator, "locator");
            Constraints.ParameterNotNullOrEmpty(tagName, "tagName");
            Constraints.ParameterNotNullOrEmpty(attributeName, "attributeName");
            Constraints.NotEmptyGuid(settingsGroupId, "settingsGroupId");

            foreach (IHistorySource source in sources) {
                // Linear scan that skips null entries and compares hint paths with a null context.
                // When several sources match node, tag, attribute and group id, the first one
                // wins.
                if (source != null && source.Node.GetHintPath(null) == locator.GetHintPath(null) && source.Tag == tagName && source.Attribute == attributeName && source.SettingsGroupId == settingsGroupId) {

                    return source;
                }
            }

            return null;
        }
    }
}

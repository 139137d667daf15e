/*
 * Builds a trend data source from a history source target in one step. It resolves the project
 * item's history manager and the history source, shows a quick dialog for time settings, and on OK
 * creates one TrendDataSource bound to the source's tag and attribute. Each failure along the way,
 * including a cancelled dialog, returns an empty array.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
    internal partial class TrendDataSourceFactory : ReportDataSourceFactory
    {
        public override ReportDataSource[] CreateDataSources(object dataSourceTarget, object context)
        {
            var pitemObject = context as IProjectItemBoundObject;
            if (pitemObject == null)
                return new ReportDataSource[0];

            var historyManager = (IHistoricalManager)pitemObject.ProjectItem.GetService(typeof(IHistoricalManager));
            if (historyManager == null)
                return new ReportDataSource[0];

            var historySource = GetHistorySource(dataSourceTarget, context);

            if (historySource == null)
                return new ReportDataSource[0];

            using (var d = new TrendDataSourceQuickWizardForm())
            {
                if (d.ShowDialog() == DialogResult.OK)
                {
                    // The tagged node is resolved only after the dialog closes with OK.
                    var node = historySource.Node.Find(context) as ITaggedObjectTreeNode;
                    if (node == null)
                        return new ReportDataSource[0];

                    // An unknown settings group gives an empty name rather than stopping creation.
                    var settingsGroupName = GetSettingsGroupName(historyManager, historySource);

                    var tag = node.StoredObject.TagDescriptors[historySource.Tag];
                    var td =
                        TagDescriptorLocator.Load(tag, context,
                                                        TagDescriptorLocator.GetPreferredPathType(tag, context));


                    return new ReportDataSource[]
									{
										new TrendDataSource(GetDataSourceName(historySource), settingsGroupName, td, historySource.Attribute, d.TimeSettings)
									};
                }
            }
            return new ReportDataSource[0];
        }

        private static string GetDataSourceName(IHistorySource source)
        {
            // Example: hint path "P", tag "T" and attribute "V" give "P_T_V_" followed by the
            // localized trend suffix.
            var sb = new System.Text.StringBuilder(source.Node.SavedHintPath);
            sb.Append('_');
            sb.Append(source.Tag);
            sb.Append('_');
            sb.Append(source.Attribute);
            sb.Append('_');
            sb.Append(Strings.Trend);
            return sb.ToString();
        }

        private static string GetSettingsGroupName(IHistoricalManager manager, IHistorySource source)
        {
            using (var e = manager.HistorySettingsGroups.GetEnumerator())
            {
                while (e.MoveNext())
                    if (e.Current.Id == source.SettingsGroupId)
                        return e.Current.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// A target is valid exactly when a history source can be obtained for it.
        /// </summary>
        protected override bool IsValidDataSourceTarget(object dataSourceTarget, object context)
        {
            var historySource = GetHistorySource(dataSourceTarget, context);
            return (historySource != null);
        }
    }
}

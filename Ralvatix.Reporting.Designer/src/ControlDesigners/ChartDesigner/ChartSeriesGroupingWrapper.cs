/*
 * Adapts a report chart's series groupings to IChartData and exposes only dynamic groupings, those
 * with no static members, as field buttons. Button indexes count dynamic groupings alone, so
 * GetGroupingIndex maps them to positions in the full Groupings list before a grouping is removed
 * or edited.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
    internal class ChartSeriesGroupingWrapper : IChartData
    {
        private readonly ReportChart m_chart;

        public ChartSeriesGroupingWrapper(ReportChart chart)
        {
            m_chart = chart;
        }

        #region IChartData Members

        public IList<string> GetDataFields()
        {
            List<string> ret = new List<string>(m_chart.Groupings.Count);
            foreach (SeriesGrouping grouping in m_chart.Groupings)
            {
                // Groupings with static members are skipped so the list lines up with
                // GetGroupingIndex; a dynamic grouping without group expressions contributes null.
                if (grouping.StaticMembers.Count == 0)
                    ret.Add(grouping.DynamicMembers.Grouping.GroupExpressions.Count > 0 ? ExpressionUtils.GetFieldName(grouping.DynamicMembers.Grouping.GroupExpressions[0].ToString()) : null);
            }
            return ret;
        }

        public void AddValue(IDropData data)
        {
            AddValue(data, -1);
        }

        public void AddValue(IDropData data, int index)
        {
            SeriesGrouping grouping = new SeriesGrouping();
            // The group is named from the chart name and the dropped field, and the same field
            // expression serves as both group expression and label. The new grouping is appended,
            // and index is not used.
            grouping.DynamicMembers.Grouping.Name = m_chart.Name + "_" + data.Field;
            grouping.DynamicMembers.Grouping.GroupExpressions.Add(new GroupExpression(ExpressionUtils.CreateFieldValueExpression(data)));
            grouping.DynamicMembers.Label = ExpressionUtils.CreateFieldValueExpression(data);
            m_chart.AddSeriesGrouping(m_chart.Groupings.Count, grouping);
        }

        public void RemoveValue(int index)
        {
            m_chart.RemoveSeriesGrouping(GetGroupingIndex(index));
        }

        public void EditValue(int index, IServiceProvider provider)
        {
            Tools.DataSources.IDataSourceDescriptorsCollection collection = null;
            IDataSourcesAndParametersDescriptorsProvider descriptorsProvider = provider.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider)) as IDataSourcesAndParametersDescriptorsProvider;

            if (descriptorsProvider != null)
            {
                collection = descriptorsProvider.DataSourceDescriptors;
            }

            // The dialog edits the grouping object itself rather than a copy, and
            // ReplaceSeriesGrouping runs only on OK. Unlike the series wrapper, a null descriptors
            // collection does not stop editing here.
            index = GetGroupingIndex(index);
            SeriesGrouping grouping = m_chart.Groupings[index];
            using (ChartGroupingDialog dialog = new ChartGroupingDialog(grouping, provider))
            {
                dialog.Table = Utilites.GetTableByName(m_chart.DataSetName, collection);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    m_chart.ReplaceSeriesGrouping(index, grouping);
                }
            }
        }
        #endregion

        /// <summary>
        /// Walks Groupings counting only the dynamic ones. Example: for [dynamic, static, dynamic],
        /// index 1 is decremented at the first, passes over the static one and returns 2. An index
        /// past the last dynamic grouping returns -1.
        /// </summary>
        private int GetGroupingIndex(int index)
        {
            for (int i = 0; i < m_chart.Groupings.Count; i++)
            {
                if (m_chart.Groupings[i].StaticMembers.Count == 0)
                {
                    if (index == 0)
                        return i;
                    index--;
                }
            }
            return -1;
        }

    }
}

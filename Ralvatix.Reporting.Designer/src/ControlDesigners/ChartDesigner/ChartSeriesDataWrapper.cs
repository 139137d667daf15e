/*
 * Adapts a report chart's series to the IChartData contract used by the chart designer, so that
 * field buttons can list, add, remove and edit the chart's value fields. The layout depends on the
 * chart type. Multivalue charts keep every value in the first data point of the first series and
 * share one static member. Other charts hold one series per value, with the field in the first
 * value of the first data point. The private Get/Set pairs hide that split so EditValue can treat
 * both layouts through one index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
    internal class ChartSeriesDataWrapper : IChartData
    {
        private readonly ReportChart m_chart;

        public ChartSeriesDataWrapper(ReportChart chart)
        {
            m_chart = chart;
        }

        #region IChartData Members

        public IList<string> GetDataFields()
        {
            List<string> ret = new List<string>(m_chart.Series.Count);
            // A chart with no series yields an empty list rather than reaching Series[0] below.
            if (m_chart.Series.Count == 0)
                return ret;
            // Bubble charts read two fields and Stock charts read three, all from the first
            // series' first data point; any other chart reads one field per series.
            if (m_chart.ChartType == ChartType.Bubble)
            {
                ret.AddRange(GetDataFieldsForSpecialChartType(2, m_chart.Series[0]));
            }
            else if (m_chart.ChartType == ChartType.Stock)
            {
                ret.AddRange(GetDataFieldsForSpecialChartType(3, m_chart.Series[0]));
            }
            else
            {
                foreach (ChartSeries ser in m_chart.Series)
                    ret.Add(ExpressionUtils.GetFieldName(ser.DataPoints[0].Values[0].Value));
            }
            return ret;
        }

        /// <summary>
        /// Returns stepCount entries, one per value slot of the first data point, with null for an
        /// empty value so positions stay aligned. A series without data points gives an empty list.
        /// </summary>
        private static List<string> GetDataFieldsForSpecialChartType(int stepCount, ChartSeries series)
        {
            List<string> ret = new List<string>();
            if (series.DataPoints.Count > 0)
                for (int i = 0; i < stepCount; i++)
                    ret.Add(!series.DataPoints[0].Values[i].IsEmpty ? ExpressionUtils.GetFieldName(series.DataPoints[0].Values[i].Value) : null);
            return ret;
        }

        public void AddValue(IDropData data)
        {
            // Passes -1 as the index, which only the multivalue path hands on to the chart.
            AddValue(data, -1);
        }

        public void AddValue(IDropData data, int index)
        {
            DataValue value;
            // Multivalue charts hand the new value to the chart at index instead of creating a
            // series.
            if (ChartReportItem.IsChartTypeMultivalue(m_chart.ChartType))
            {
                value = new DataValue{ Value = ExpressionUtils.CreateFieldValueExpression(data)};
                m_chart.SetDataValue(value, index);
                return;
            }
            // Otherwise the field gets its own series with a single data point holding one value,
            // appended after the existing series; index is not used on this path.
            ChartSeries series = new ChartSeries();
            DataPoint dataPoint = new DataPoint();
            value = new DataValue{ Value = ExpressionUtils.CreateFieldValueExpression(data)};
            dataPoint.Values.Add(value);
            series.DataPoints.Add(dataPoint);
            m_chart.AddChartSeries(m_chart.Series.Count, series);
        }

        public void RemoveValue(int index)
        {
            m_chart.RemoveChartSeries(index);
        }

        public void EditValue(int index, IServiceProvider provider)
        {
            Tools.DataSources.IDataSourceDescriptorsCollection collection = null;
            IDataSourcesAndParametersDescriptorsProvider descriptorsProvider = provider.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider)) as IDataSourcesAndParametersDescriptorsProvider;

            if (descriptorsProvider != null)
            {
                collection = descriptorsProvider.DataSourceDescriptors;
            }
            // Without a data source descriptors collection the dialog cannot be given a table, so
            // editing is skipped.
            if (collection == null)
                return;

            // The dialog works on clones, so cancelling leaves the chart untouched; only on OK are
            // the edited copies written back.
            using (ChartValueDialog dialog = new ChartValueDialog((ChartSeries) GetSeries(index).Clone(), (StaticMember) GetStaticMember(index).Clone(), (DataValue) GetDataValue(index).Clone(), provider))
            {
                dialog.ChartType = m_chart.ChartType;
                dialog.Table = Utilites.GetTableByName(m_chart.DataSetName, collection);

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // All three writes share one undo transaction so they undo as a single step.
                    // Create may return null, in which case the writes still happen but nothing is
                    // committed.
                    using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy, Strings.ChartDataChanged))
                    {
                        SetSeries(index, dialog.ChartSeries);
                        SetStaticMember(index, dialog.StaticMember);
                        SetDataValue(index, dialog.DataValue);
                        if (transaction != null)
                            transaction.Commit();
                    }
                }
            }
        }

        private Ralvatix.Tools.UndoServices.UndoPolicy UndoPolicy
        {
            get { return m_chart.Model.UndoPolicy; }
        }

        private void SetDataValue(int index, DataValue value)
        {
            // Example: in a multivalue chart index 2 addresses Series[0].DataPoints[0].Values[2];
            // in other charts it addresses Series[2].DataPoints[0].Values[0].
            if (ChartReportItem.IsChartTypeMultivalue(m_chart.ChartType))
            {
                m_chart.Series[0].DataPoints[0].Values[index] = value;
                return;
            }

            m_chart.Series[index].DataPoints[0].Values[0] = value;
        }

        private DataValue GetDataValue(int index)
        {
            if (ChartReportItem.IsChartTypeMultivalue(m_chart.ChartType))
            {
                return m_chart.Series[0].DataPoints[0].Values[index];
            }

            return m_chart.Series[index].DataPoints[0].Values[0];
        }

        private void SetStaticMember(int index, StaticMember member)
        {
            // Multivalue charts share the first static member for all values, so index is ignored
            // here.
            if (ChartReportItem.IsChartTypeMultivalue(m_chart.ChartType))
            {
                m_chart.Model.StaticSeriesGrouping.StaticMembers[0] = member;
                return;
            }
            
            m_chart.Model.StaticSeriesGrouping.StaticMembers[index] = member;
        }

        private StaticMember GetStaticMember(int index)
        {
            if (ChartReportItem.IsChartTypeMultivalue(m_chart.ChartType))
            {
                // Returns null when no static member exists yet, instead of indexing an empty
                // list.
                return m_chart.Model.StaticSeriesGrouping.StaticMembers.Count > 0 ? m_chart.Model.StaticSeriesGrouping.StaticMembers[0] : null;
            }

            return m_chart.Model.StaticSeriesGrouping.StaticMembers[index];
        }

        private void SetSeries(int index, ChartSeries series)
        {
            if (ChartReportItem.IsChartTypeMultivalue(m_chart.ChartType))
            {
                m_chart.Series[0] = series;
                return;
            }

            m_chart.Series[index] = series;
        }

        private ChartSeries GetSeries(int index)
        {
            if (ChartReportItem.IsChartTypeMultivalue(m_chart.ChartType))
            {
                return m_chart.Series.Count > 0 ? m_chart.Series[0] : null;
            }

            return m_chart.Series[index];
        }
        #endregion
    }
}

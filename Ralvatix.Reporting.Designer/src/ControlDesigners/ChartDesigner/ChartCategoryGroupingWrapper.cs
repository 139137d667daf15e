/*
 * Adapts a chart's category groupings to the IChartData operations that the chart designer calls,
 * so dropped fields, deletions and property edits change the wrapped ReportChart. AddValue turns a
 * dropped field into a new CategoryGrouping, and RemoveValue deletes a grouping by its position.
 * EditValue opens a grouping dialog, which needs data source descriptors taken from the services
 * passed in. GetDataFields reads the field names back in category order.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
	internal class ChartCategoryGroupingWrapper : IChartData
	{
		private readonly ReportChart m_chart;

		public ChartCategoryGroupingWrapper( ReportChart chart )
		{
			m_chart = chart;
		}

		/// <summary>
		/// Yields one entry per category, in category order. Each entry is the field name from that
		/// grouping's first group expression, or null when the grouping has no group expressions.
		/// </summary>
		public IList<string> GetDataFields()
		{
			var list = new List<String>( m_chart.Groupings.Count );

			foreach ( var item in m_chart.Categories )
			{
				var dm = item as DataGrouping;
				list.Add( dm.DynamicMembers.Grouping.GroupExpressions.Count > 0 ? ExpressionUtils.GetFieldName( dm.DynamicMembers.Grouping.GroupExpressions[0].ToString() ) : null );
			}

			return list;
		}

		#region IChartData Members

		public void AddValue( IDropData data )
		{
			AddValue( data, -1 );
		}

		public void AddValue( IDropData data, int index )
		{
			var grouping = new CategoryGrouping();
			// The name joins the chart name and the field with an underscore, so chart "Chart1"
			// and field "Amount" give "Chart1_Amount". The group expression and the label are each
			// built separately from the same dropped field.
			grouping.DynamicMembers.Grouping.Name = m_chart.Name + "_" + data.Field;
			grouping.DynamicMembers.Grouping.GroupExpressions.Add( new GroupExpression( ExpressionUtils.CreateFieldValueExpression( data ) ) );
			grouping.DynamicMembers.Label = ExpressionUtils.CreateFieldValueExpression( data );

			// The new grouping is inserted at the given index, or appended after the last category when the index is negative.
			m_chart.AddCategoriesGrouping( index < 0 ? m_chart.Categories.Count : index, grouping );
		}

		public void RemoveValue( Int32 index )
		{
			m_chart.RemoveCategoriesGrouping( index );
		}

		public void EditValue( Int32 index, IServiceProvider services )
		{
			Ralvatix.Tools.DataSources.IDataSourceDescriptorsCollection descriptors = null;
			var descriptorsProvider = services.GetService( typeof( Ralvatix.Tools.DataSources.IDataSourcesAndParametersDescriptorsProvider ) ) as Ralvatix.Tools.DataSources.IDataSourcesAndParametersDescriptorsProvider;

			if ( descriptorsProvider != null )
			{
				descriptors = descriptorsProvider.DataSourceDescriptors;
			}

			// Without descriptors the dialog cannot be given a table, so the edit quietly does
			// nothing.
			if ( descriptors == null )
			{
				return;
			}

			var item = m_chart.Categories[index];
			var editor = new ChartGroupingDialog( item as DataGrouping, services );
            // The table is looked up by the chart's DataSetName among the descriptors found above.
            editor.Table = Utilites.GetTableByName( m_chart.DataSetName, descriptors );
			using ( editor )
			{
				// On OK the same item is handed back to ReplaceCategoriesGrouping at its own
				// index. On cancel nothing is replaced, and the using block disposes the dialog in
				// both cases.
				if ( editor.ShowDialog() == System.Windows.Forms.DialogResult.OK )
				{
					m_chart.ReplaceCategoriesGrouping( index, item );
				}
			}
		}

		#endregion
	}
}

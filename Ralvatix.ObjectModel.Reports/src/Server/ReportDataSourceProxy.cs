/*
 * Presents a data source definition as a report data source whose schema and data queries both
 * return one copy of the definition's prototype table.
 */
namespace Ralvatix.ObjectModel.Reports.Server 
{
	using System.Data;
	using System.Windows.Forms;
	
	using Ralvatix.Tools;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Reporting.Core.Model;
	using Ralvatix.Reporting.Designer;
		
	using Ralvatix.ObjectModel;


	class ReportDataSourceProxy : ReportDataSource
	{
		readonly DataTable _table;
		public ReportDataSourceProxy (DataSourceDefinition dataSourceDef) : base(dataSourceDef.DataSourceName)
		{
			// DataTable.Clone copies columns and constraints but no rows, so callers get the
			// prototype's structure with no data.
			_table = dataSourceDef.DataTablePrototype.Clone();
		}

		/// <summary>
		/// The parameters are ignored, and every call returns the same instance as QuerySchema.
		/// </summary>
		public override DataTable QueryTable(ReportParameter[] parameters)
		{
			return _table;
		}

		public override DataTable QuerySchema()
		{
			return _table;
		}

		public override Ralvatix.Tools.DataSources.DataSourceDescriptor ToDataSourceDescriptor()
		{
			// A client-side proxy has no descriptor of its own to hand on.
			throw new System.NotSupportedException();
		}
	}
}

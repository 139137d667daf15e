using System.Collections;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Model
{
	/// <summary>
	/// Makes report data sources from what is dropped on a report (a tag, a screen, ...); each
	/// kind of target has its factory, registered by the plug-in that knows it.
	/// </summary>
	public abstract class ReportDataSourceFactory
	{
		private static readonly IList s_factories = new ArrayList();

		protected ReportDataSourceFactory()
		{
		}

		public abstract ReportDataSource[] CreateDataSources( object dataSourceTarget, object context );

		protected abstract bool IsValidDataSourceTarget( object dataSourceTarget, object context );

		public static void RegisterFactory( ReportDataSourceFactory prototype )
		{
			Constraints.CheckNotNull( prototype, "prototype" );
			s_factories.Add( prototype );
		}
	}
}

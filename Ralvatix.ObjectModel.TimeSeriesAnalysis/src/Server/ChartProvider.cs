using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Server
{
	/// <summary>
	///   Remote Entity to provide charts to Process Visualization
	/// </summary>
	public class ChartProvider : MarshalByRefObject
	{
		#region MarshalByRefObject Methods

		// Infinite lifetime so the instance is alive even if we cannot refer to it
		public override object InitializeLifetimeService()
		{
			// A null lease means the remoting infrastructure never collects this object, so remote
			// viewers keep a working reference.
			return null;
		}

		#endregion

		#region GetChart

		/// <summary>
		///   Return a Chart given Pack reference and nodeID
		/// </summary>
		/// <param name="projectItemId"></param>
		/// <param name="treeId"></param> 
		/// <param name="nodeId"></param>
		/// <param name="name"></param>
		/// <returns>ChartInfo or null if not found</returns>
		[SuppressMessage("Microsoft.Security", "CA2130", Justification = "Microsoft.Security")]
		public ChartInfo GetChart(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			// Applies the configured language so messages and formatted strings produced in this
			// call use it.
			HostConfiguration.Instance.ApplyLanguageToThread();
			IChartPresentation presentation =
				GetChartPresentation(projectItemId, treeId, nodeId, name);
			// Only building the ChartInfo is logged and wrapped; lookup failures propagate from
			// GetChartPresentation unchanged.
			try {
				return new ChartInfo(presentation);
			} catch (Exception ex) {
				TimeSeriesAnalysisLog.Trace.TraceData(TraceEventType.Error, 0, ex);
				throw new ObjectModelServerException(StringUtilities.Format(Strings.ChartPresentationErrorWhenLoading, name), ex);
			}
		}

		#endregion

		#region GetChartPresentation

		/// <summary>
		///   Return the Chart Presentation given Pack reference and nodeID
		/// </summary>
		/// <param name="projectItemId"></param>
		/// <param name="treeId"></param> 
		/// <param name="nodeId"></param>
		/// <param name="name"></param>
		/// <returns>ChartPresentation or null if not found</returns>
		public static IChartPresentation GetChartPresentation(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			// Throws instead of returning null when the presentation is missing or not a chart
			// presentation.
			IPresentation presentation =
				ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId).Presentations[name];

			if (presentation == null) {
				throw new ObjectModelServerException(StringUtilities.Format(Strings.PresentationNotFound, name));
			}

			IChartPresentation chartPresentation = presentation as IChartPresentation;
			if (chartPresentation == null) {
				throw new ObjectModelServerException
					(StringUtilities.Format(Strings.ChartPresentationInvalidType, name));
			}

			return chartPresentation;
		}

		#endregion
	}
}

using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Reports
{
	/// <summary>
	/// Maps a report presentation (or its client proxy) to its report, which is the data
	/// sources and parameters runtime provider; null input gives null.
	/// </summary>
	internal sealed class FindValidContexFromReportPresentationToRuntimeProviderStrategy : IObjectProvider
	{
		public object GetObject(object locatorOwner)
		{
			IReportPresentation presentation = locatorOwner as IReportPresentation;
			return presentation != null ? presentation.Report : null;
		}
	}
}

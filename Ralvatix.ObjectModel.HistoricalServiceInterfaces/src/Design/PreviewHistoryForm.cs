using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
	/// <summary>
	/// The history preview under the name its callers use (025, 017, 031, 042): PreviewHistoryFormExReserve,
	/// which takes the same arguments, without the reserve storages (017, 031 and 042 answer no reserve query).
	/// </summary>
	public class PreviewHistoryForm : PreviewHistoryFormExReserve
	{
		public PreviewHistoryForm(ILoadHistoryHelper loadHistoryHelper, IPointDeleteFromHistoryHelper pointDeleteHelper, bool syncAsyncSupport)
			: base(loadHistoryHelper, pointDeleteHelper, syncAsyncSupport, false)
		{
		}
	}
}

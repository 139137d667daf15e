using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
	/// <summary>
	/// The history preview under the name its callers use (025, 017, 031, 042): the same form as
	/// PreviewHistoryFormExReserve, which takes the same arguments.
	/// </summary>
	public class PreviewHistoryForm : PreviewHistoryFormExReserve
	{
		public PreviewHistoryForm(ILoadHistoryHelper loadHistoryHelper, IPointDeleteFromHistoryHelper pointDeleteHelper, bool syncAsyncSupport)
			: base(loadHistoryHelper, pointDeleteHelper, syncAsyncSupport)
		{
		}
	}
}

namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Группа простого события, отправляемого службой истории в журнал событий.
	/// </summary>
	internal static class EventTypes
	{
		/// <summary>Предупреждение.</summary>
		public const int Warning = 2;
	}
}

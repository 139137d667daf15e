using System;
using Ralvatix.TDS.Tools;

namespace Ralvatix.ControlService.DBSettingsInterfaces
{
	
    /// <summary>
	/// Интерфейс для работы с диапазоном событий.
	/// </summary>
	/// <remarks>
	/// Неизвестно какие события и как будут храниться. Возможно в файл, бд, память
	/// но нужны возможности старого способа храниения событий.
	/// </remarks>
	public interface IEventLoggerDBManager
	{
		#region  Методы

		/// <summary>
		/// The isClean and messageCount parameters come with each added event or batch of events.
		/// </summary>
		void AddEvent(ref SEventInfo info, bool isClean, int messageCount);
		
		/// <summary>
		/// The batch form of AddEvent. It takes the same cleanup parameters as the single-event
		/// form.
		/// </summary>
		void AddEvent(ref SEventInfo[] info, bool isClean, int messageCount);
		/// <summary>
		/// Получение события по его ID
		/// </summary>
		/// <param name="id">ID события</param>
		/// <param name="eventInfo">Выходной параметр - информация о событии.</param>
		void GetEventById(int id, out SEventInfo eventInfo);

		/// <summary>
		/// Получить диапазон
		/// </summary>
		/// <param name="beginFromEventId">С события</param>
		/// <param name="range">Какое количество событий</param>
		/// <param name="eventInfos">
		/// Выходной параметр - информация о запроиошенных событиях.
		/// </param>
		void GetEventsByRange(int beginFromEventId, int range, out SEventInfo[] eventInfos);

		/// <summary>
		/// Получить событие по его ID и сколько вернуть событий
		/// </summary>
		/// <param name="startID">Событие, с которого нужно вернуть события.</param>
		/// <param name="number">
		/// Количество возвращаемых событий
		/// (Если нужно получить все события 
		/// существующие после события startId тогда number - 
		/// нужно установить меньше или равно 0)
		/// </param>
		/// <param name="needSerious">Номера серьезностей, которые нужно вернуть</param>
		/// <param name="eventInfos">
		/// Выходной параметр - информация о запрошенных списках событий.
		/// </param>
		void GetEvents(int startID, int[] needSerious, int number, out SEventInfo[] eventInfos);

		/// <summary>
		/// Получить количество событий
		/// </summary>
		Int32 Count
		{
			// Count, FirstEventID and LastEventID together bound the ids that GetEventsByRange can
			// take.
			get;
		}
		/// <summary>
		/// Идентификатор первого события
		/// </summary>
		Int32 FirstEventID
		{
			get;
		}

      /// <summary>
      /// Идентификатор последнего события
      /// </summary>
      Int32 LastEventID
      {
         get;
      }
		#endregion
	}
}

using System;
using Ralvatix.WT.Tools;

namespace OBRETIX.Tools.DataExchange
{
	/// <summary>
	/// Интерфейс, описывающий взаимодействие с конкретным сервером системы
	/// </summary>
	public interface IDataServer
	{
		/// <summary>
		/// Работает ли сервер
		/// </summary>
		bool Ping { get; }

		/// <summary>
		/// Запросить данные с сервера
		/// </summary>
		/// <param name="savedData">Пакет данных с запросом</param>
		/// <returns>Пакет данных с ответом</returns>
		ISavedData RequestData(ISavedData savedData);

		/// <summary>
		/// Передать данные на сервер
		/// </summary>
		/// <param name="savedData">Пакет данных</param>
		void PokeData(ISavedData savedData);
	}

	/// <summary>
	/// Интерфейс, описывающий взаимодействие с несколькими серверами системы
	/// </summary>
	public interface IWideTrackServers :IDisposable
	{
		/// <summary>
		/// Сервер, через который посылается запрос
		/// </summary>
		IDataServer WTServer { get; }

		/// <summary>
		/// Созадет объект для сохренения данных
		/// </summary>
		/// <param name="savedData"></param>
		/// <returns></returns>
		IDataSaver CreateDataSaver(out ISavedData savedData);

		/// <summary>
		/// Возвращает объект для чтения данных
		/// </summary>
		/// <param name="savedData"></param>
		/// <returns></returns>
		IDataLoader CreateDataLoader(ISavedData savedData);

		/// <summary>
		/// Returns the server for a given identifier, as opposed to WTServer, which is the server
		/// requests go through by default.
		/// </summary>
		IDataServer GetProjectServer(Guid serverID);

		/// <summary>
		/// Возвращает имя текущего пользователя 
		/// </summary>
		string CSName { get; }

		/// <summary>
		/// Возвращает логин текущего пользователя 
		/// </summary>
		string Login { get; }
	}
}

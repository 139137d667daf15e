using System;
using Ralvatix.WT.Tools;
using OBRETIX.Tools.DataExchange;

namespace Ralvatix.Tools.ControlCommands
{
	/// <summary>
	/// A named server command: GetStaticInfo describes its fields, Execute runs it with input read
	/// from a tag and writes results to the saver.
	/// </summary>
	public interface IControlCommand
	{
		/// <summary>
		/// Возвращает имя команды
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Возвращает полное описание команды и ее входных параметров 
		/// </summary>
		string Help { get; }
		/// <summary>
		/// Заполняет менанждер начальными значениями входных и выходных полей
		/// </summary>
		/// <param name="vSessionID">Идентификатор сессии</param>
		/// <param name="iSaver">Объект для записи данных</param>
		void GetStaticInfo(Guid vSessionID, IDataSaver iSaver);
		/// <summary>
		/// Выполняет команду на сервере и получает результат
		/// </summary>
		/// <param name="vSessionID">Идентификатор сессии</param>
		/// <param name="iSaver">Объект для записи данных</param>
		/// <param name="iLoader">Тэг с входными данными</param>
		void Execute(Guid vSessionID, IDataSaver iSaver, IDataLoadTag iLoader);
	}
}

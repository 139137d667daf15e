using System;

namespace Ralvatix.TDS.Tools
{
	///<summary>
	/// Класс объектов - параметризированных команд для сервера пользователей
	/// Структура создана для устранения дублирования кода при отправке SecurityMessage
	///</summary>
	public class ParametrizedServerCommandFromUser : IServerCommand
	{
		/// <summary>
		/// Делегат,создающий объект типа SecurityMessage
		/// </summary>
		/// <param name="vUserID">Ид пользователя</param>
		/// <param name="vProjectID">Ид проекта</param>
		public delegate void SMDelegate(Guid vUserID, Guid vProjectID);

		private readonly SMDelegate _pFunc;
		private readonly Guid _vUserID;
		private readonly Guid _vProjectID;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="pFunc">Метод,создающий объект типа SecurityMessage</param>
		/// <param name="vUserID">Идентификатор пользователя</param>
		/// <param name="vProjectID">Идентификатор проекта</param>
		public ParametrizedServerCommandFromUser(SMDelegate pFunc, Guid vUserID, Guid vProjectID)
		{
			this._pFunc = pFunc;
			this._vUserID = vUserID;
			this._vProjectID = vProjectID;			
		}

		/// <summary>
		/// Выполнение команды
		/// </summary>
		public void DoCommand()
		{
			// Arguments are passed as user id then project id, matching the delegate's
			// declared parameter order.
			_pFunc(_vUserID, _vProjectID);
		}
	}
}

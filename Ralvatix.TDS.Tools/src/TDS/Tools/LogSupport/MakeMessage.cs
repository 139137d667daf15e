using System.Collections.Generic;

namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Делегат создающий сообщение в адаптере лога для трассировки.
	/// </summary>
	/// <remarks>
	/// Делегат должен вернуть номер <seealso cref="SysLogMessage.Number"/> создданного сообщения
	/// в логе. В случае если сообщение добавить в лог не удалось то возвращаемое значение
	/// должно быть равно -1.
	/// </remarks>
	/// <param name="pParamList">
	/// Список параметров сообщения каждый параметр предсталяет собой KeyValuePair,
	/// где ключом является номер параметра сообщения, а 
	/// значением  значение параметра сообщения</param>
	/// <returns>
	/// Номер созданного сообщения.
	/// </returns>
	public delegate int MakeMessage(IList<KeyValuePair<int, object>> pParamList);
}

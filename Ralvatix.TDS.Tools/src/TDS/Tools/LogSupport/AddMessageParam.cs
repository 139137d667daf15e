using System.Collections.Generic;

namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Делегат для структур, для добавления параметров в сообщение.
	/// </summary>
	public delegate KeyValuePair<int, object> AddMessageParam();
}

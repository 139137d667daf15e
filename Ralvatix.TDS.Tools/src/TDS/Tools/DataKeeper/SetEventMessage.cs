namespace Ralvatix.TDS.Tools.DataKeeper
{
	/// <summary>
	/// Делегат, обеспечивающий передачу сообщения о событии в адаптер событий
	/// </summary>
	/// <param name="sMessage">Описание события</param>
	/// <param name="sUnion">Группа к которой относится событие</param>
	/// <param name="nSerious">Значимость события</param>
	public delegate void SetEventMessage(string sMessage, string sUnion, EventSerious nSerious);
}

namespace Ralvatix.TDS.Tools.CSManager
{
	/// <summary>
	/// Делегат, обеспечивающий передачу сообщений через метод SendMessage
	/// </summary>
	/// <param name="messageText">Содержимое сообщения</param>
	/// <param name="messageType">Тип сообщения </param>
	public delegate void SendMessageDelegate(string messageText, MessageType messageType);
}

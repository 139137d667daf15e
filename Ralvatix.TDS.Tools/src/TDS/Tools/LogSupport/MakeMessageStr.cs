namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Делегат для создания сообщения содержащего простую строку.
	/// </summary>
	/// <returns>Номер созданного в логе сообщения</returns>
	public delegate string MakeMessageStr();
}

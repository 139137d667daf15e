namespace Ralvatix.ControlService.DBSettingsInterfaces
{
	/// <summary>
	/// Интерфейс управления пользователями в БД контрольного сервера
	/// </summary>
	public interface ISecurityManagerDBManager
	{
	}
}

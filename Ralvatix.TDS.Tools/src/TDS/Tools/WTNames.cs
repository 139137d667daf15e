namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Класс, содержащий имена файлов и сервисов WT-системы.
	/// </summary>
	public class WTNames
	{
		#region WT
		#region FileNames
		/// <summary>
		/// Имя сервиса сервера.
		/// </summary>
		public const string WTServerServiceName = "WideTrackServer";

		/// <summary>
		/// Имя базового файла программы конфигурирования системы.
		/// </summary>
		public const string WTConfiguratorName = "WT.Configurator.X.exe";

		/// <summary>
		/// Имя файла базы данных аутентификации пользователей.
		/// </summary>
		public const string WTSecurityFileName = "WT.Server.dat";

		/// <summary>
		/// Имя файла настроек сервера.
		/// </summary>
		public const string WTServerSettingsName = "WT.Settings.config";

		/// <summary>
		/// Имя файла списка настроек
		/// </summary>
		public const string WTServerSettingsListName = "WT.Server.SettingsList.config";
		#endregion FileNames
		#endregion WT
	}
}

namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Идеи для разделения пути к файлам которые хранит приложение.
	/// </summary>
	public class WTSettingsPath
	{
		/// <summary>
		/// Корневой каталог приложения.
		/// </summary>
		public static readonly string WideTrackOptionsPath = @"SPC RALVATIX\WideTrack 1.2\";
        /// <summary>
        /// Образ подраздела конфигуратора приложения WideTrack.
        /// </summary>
        public static readonly string ConfiguratorPath = @"SPC RALVATIX\WideTrack 1.2\Configurator\";
        /// <summary>
        /// Образ пути к каталогу для хранения файлов поддерживающих работу конфигуратора.
        /// </summary>
        public static readonly string ConfiguratorSettingsPath = @"SPC RALVATIX\WideTrack 1.2\Configurator\Settings\";
        /// <summary>
        /// Образ пути к каталогу настроек сервера управления.
        /// </summary>
        public static readonly string ControlServicePath = System.IO.Path.Combine("SPC RALVATIX", "WideTrack 1.2", "ControlService");
    }
}

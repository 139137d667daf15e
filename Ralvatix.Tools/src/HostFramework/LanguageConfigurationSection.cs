using System.Configuration;

namespace Ralvatix.Tools.HostFramework
{
	/// <summary>
	/// Настройки языка.
	/// </summary>
	internal sealed class LanguageConfigurationSection : ConfigurationSectionWithCachedProperties
	{
		#region Блок полей и свойств

		/// <summary>
		/// Имя секции в конфигурационном файле.
		/// </summary>
		public static readonly string SectionName = "language";

		/// <summary>
		/// Текущий язык.
		/// </summary>
		[ConfigurationProperty("value", IsRequired = true)]
		public string Language
		{
			get { return (string)base["value"]; ; }
			set { base["value"] = value; }
		}
		#endregion Блок полей и свойств

		#region Конструкторы
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LanguageConfigurationSection" />.
		/// </summary>
		public LanguageConfigurationSection()
		{
			// Lets the section live in the per-user roaming and local files. Under the default
			// MachineToApplication, saving it at user level is rejected.
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}
		#endregion Конструкторы
	}
}

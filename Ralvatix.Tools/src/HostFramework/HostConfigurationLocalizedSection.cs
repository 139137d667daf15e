using System.Configuration;

namespace Ralvatix.Tools.HostFramework {
	/// <summary>
	/// Локализированная секция конфигурации.
	/// </summary>
	internal sealed class HostConfigurationLocalizedSection : ConfigurationSectionWithCachedProperties {
		#region Блок полей и свойств

	/// <summary>
	/// Имя секции в конфигурационном файле.
	/// </summary>
	public static readonly string SectionName = "hostConfigurationLocalized";

	/// <summary>
	/// Имя приложения.
	/// </summary>
	[ConfigurationProperty("appName", IsRequired = true)]
	public string Name {
	  // Every string attribute in this section is required, so reading it fails with a
	  // configuration error if any one is missing from the localized file.
	  get {
		return (string)base["appName"];
	  }
	}
	
	/// <summary>
	/// Файл справки.
	/// </summary>
	[ConfigurationProperty("helpFile", IsRequired = true)]
	public string HelpFile {
	  get {
		return (string)base["helpFile"];
	  }
	}

	/// <summary>
	/// Адрес сайта.
	/// </summary>
	[ConfigurationProperty("site", IsRequired = true)]
	public string Site {
	  get {
		return (string)base["site"];
	  }
	}

	/// <summary>
	/// Адрес сайта.
	/// </summary>
	[ConfigurationProperty("selmeNixSite", IsRequired = true)]
	public string SelmeNixSite
	{
		get
		{
			return (string)base["selmeNixSite"];
		}
	}

	/// <summary>
	/// Адрес электронной почты.
	/// </summary>
	[ConfigurationProperty("supportEmail", IsRequired = true)]
	public string SupportEmail
	{
		get
		{
			return (string)base["supportEmail"];
		}
	}

	/// <summary>
	/// Адрес электронной почты.
	/// </summary>
	[ConfigurationProperty("supportEmail2", IsRequired = true)]
	public string SupportEmail2
	{
		get
		{
			return (string)base["supportEmail2"];
		}
	}

	/// <summary>
	/// Описания сборок.
	/// </summary>
	[ConfigurationProperty("assemblyDescriptions")]
	public AssemblyDescriptionConfigurationElementCollection AssemblyDescriptions {
	  // The only optional element. When absent, the collection is empty and no assembly
	  // descriptions are loaded.
	  get {
		return (AssemblyDescriptionConfigurationElementCollection)base["assemblyDescriptions"];
	  }
	}
		#endregion
	}
}

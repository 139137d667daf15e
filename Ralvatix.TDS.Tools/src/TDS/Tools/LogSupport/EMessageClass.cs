namespace Ralvatix.TDS.Tools.LogSupport
{
	/// <summary>
	/// Класс, который добавил сообщение.
	/// </summary>
	public enum EMessageClass
	{
		/// <summary>
		/// Сообщения добавленные сервером проекта. (ядром)
		/// </summary>
		Project_kernel,

		/// <summary>
		/// Сообщения добавленные компонентом проекта.
		/// </summary>
		Project_Component,

		/// <summary>
		/// Сообщения добавленные WT сервером. (ядром)
		/// </summary>
		WTServer_kernel,

		/// <summary>
		/// Сообщения добавленные компонентом WT Сервера.
		/// </summary>
		WTServer_Component,

		/// <summary>
		/// Сообщения добавленные конфигуратором DataRecord.
		/// </summary>
		DRConfigurator,

		/// <summary>
		/// Сообщения добавленные компонентом редактора.
		/// </summary>
		Editor_Component,

		/// <summary>
		/// Сообщения добавленные модулем редактора.
		/// </summary>
		Editor_Module,

		/// <summary>
		/// Сообщения добавленные WEB-сервером.
		/// </summary>
		WEBServer
	}
}

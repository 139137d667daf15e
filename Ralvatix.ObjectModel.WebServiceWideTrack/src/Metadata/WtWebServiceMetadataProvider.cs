using Ralvatix.Clients.WebServiceClient.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Services;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Metadata
{
	/// <summary>
	/// Класс для получения метаданных веб-сервиса немецкого специализированного
	/// ПИ WideTrack
	/// </summary>
	internal class WtWebServiceMetadataProvider : WebServiceMetadataProvider
	{
		#region Инициализация и завершение

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="service">Сервис с описанием</param>
		internal WtWebServiceMetadataProvider (ServiceDescriptor service)
			: base (service, new WtWebServiceImportOptions ()) { }

		#endregion //Инициализация и завершение

		#region ОБЩЕДОСТУПНЫЕ СВОЙСТВА

		/// <summary>
		/// Поддерживает ли архивный сервер асинхронные методы. Архивный сервер ПИ WideTrack
		/// не поддерживает асинхронные методы.
		/// </summary>
		public override bool IsAsyncMethodsSupported
		{
			// Fixed at false for this server. The import options passed to the base constructor
			// are also built with isAsync false.
			get { return false; }
		}

		#endregion //ОБЩЕДОСТУПНЫЕ СВОЙСТВА
	}
}

using System.ServiceModel;

using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =========================
	/// <summary>
	/// Интерфейс конфигурирования контракта службы сбора информации (операции над конфигурацией)
	/// </summary>
	// =========================
	public interface IWTWebServiceRuntimeContractConfig
	{
		/// <summary>
		/// Проверка работоспособности соединения Runtime с сервисом
		/// </summary>
		/// <returns>Информационное сообщение о состоянии соединения</returns>
		string[] RuntimeCheckConnection();
	}
}

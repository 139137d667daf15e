using Ralvatix.Tools;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =========================
	/// <summary>
	/// Интерфейс управления отменой состояния ожидания при асинхронном вызове операций
	/// </summary>
	// =========================
	public interface IWtWebSvcAsyncCanceled
	{
		/// <summary>
		/// Отменить асинхронный запрос
		/// </summary>
		/// <param name="result">Интерфейс состояния ожидания завершения асинхронного запроса</param>
		/// <returns>
		/// true, если запрос был отменен
		/// false, если запрос не был отменен (его невозможно отменить или запрос уже завершен)
		/// </returns>
		bool CancelAsync(IWtWebSvcAsyncResult result);
	}
}

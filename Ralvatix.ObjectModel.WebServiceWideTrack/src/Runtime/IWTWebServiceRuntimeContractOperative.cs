using System.ServiceModel;
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =========================
	/// <summary>
	/// Интерфейс поддержки оперативных данных службы сбора информации
	/// </summary>
	// =========================
	public interface IWTWebServiceRuntimeContractOperative
	{
		/// <summary>
		/// Чтение оперативных данных для массива тэгов
		/// </summary>
		/// <param name="tags">Тэги, для которых выполняется чтение</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <returns>Массив прочитанных данных</returns>
		WtTagValue[] ReadSourceData(WtTagItem[] tags, bool isRefresh);

		/// <summary>
		/// Чтение оперативных данных с атрибутами для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="tagsToAttrs">Тэги, для которых выполняется чтение</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <returns>Массив прочитанных данных</returns>		
		WtTagValues[] ReadSourceDataWithAttributes(IDictionary<WtTagItem, string[]> tagsToAttrs, bool isRefresh);

		/// <summary>
		/// Чтение оперативных данных с атрибутом для тэга
		/// </summary>
		/// <param name="tag">Тэг, к которому принадлежит атрибут</param>
		/// <param name="attribute">Имя атрибута тэга, для которого осуществляется чтение</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <returns>Прочитанные данные</returns>
		WtTagValue ReadSourceDataWithAttribute(WtTagItem tag, string attribute, bool isRefresh);

		/// <summary>
		/// Запись оперативных данных с атрибутами для массива тэгов
		/// </summary>
		/// <param name="tagsToAttrValues">Тэги с атрибутами для записи</param>
		/// <returns>Количество выполненных операций записи</returns>
		int WriteSourceDataWithAttributes(ref WtTagValues[] tagsToAttrValues);

		/// <summary>
		/// Запись оперативных данных с атрибутом для тэга
		/// </summary>
		/// <param name="tagToAttrValue">Тэг с атрибутом для записи</param>
		/// <returns>Количество выполненных операций записи</returns>
		int WriteSourceDataWithAttribute(ref WtTagValue tagToAttrValue);
	}
}

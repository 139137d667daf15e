using System;
using System.ServiceModel;
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =========================
	/// <summary>
	/// Интерфейс поддержки исторических данных (архива) службы сбора информации
	/// </summary>
	// =========================
	public interface IWTWebServiceRuntimeContractHistorical
	{
		/// <summary>
		/// Чтение исторических данных по интервалу времени для массива тэгов
		/// </summary>
		/// <param name="tags">Идентификаторы тэгов, для которых выполняется чтение</param>
		/// <param name="start">Дата начала интервала чтения</param>
		/// <param name="end">Дата окончания интервала чтения</param>
		/// <param name="isIncludeBounds">Признак включения данных строго на границах диапахона: true - включить, false - не включать</param>
		/// <param name="countItems">Желаемое количество читаемых значений. В случае значения равного нулю определяется сервером</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <returns>Массив прочитанных данных</returns>
		WtTagValue[] ReadSourceDataByInterval(WtTagItem[] tags, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh);

		/// <summary>
		/// Чтение исторических данных с атрибутами по интервалу времени для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="tagsToAttrs">Идентификаторы тэгов, для которых выполняется чтение</param>
		/// <param name="start">Дата начала интервала чтения</param>
		/// <param name="end">Дата окончания интервала чтения</param>
		/// <param name="isIncludeBounds">Признак включения данных строго на границах диапахона: true - включить, false - не включать</param>
		/// <param name="countItems">Желаемое количество читаемых значений. В случае значения равного нулю определяется сервером</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <returns>Массив прочитанных данных</returns>		
		WtTagValues[] ReadSourceDataWithAttributesByInterval(IDictionary<WtTagItem, string[]> tagsToAttrs, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh);

		/// <summary>
		/// Чтение исторических данных с атрибутом по интервалу времени для тэга
		/// </summary>
		/// <param name="tag">Идентификатор тэга, к которому принадлежит атрибут</param>
		/// <param name="attribute">Имя атрибута тэга, для которого осуществляется чтение</param>
		/// <param name="start">Дата начала интервала чтения</param>
		/// <param name="end">Дата окончания интервала чтения</param>
		/// <param name="isIncludeBounds">Признак включения данных строго на границах диапахона: true - включить, false - не включать</param>
		/// <param name="countItems">Желаемое количество читаемых значений. В случае значения равного нулю определяется сервером</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <returns>Прочитанные данные</returns>
		WtTagValue ReadSourceDataWithAttributeByInterval(WtTagItem tag, string attribute, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh);
	}
}

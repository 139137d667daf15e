using System;
using System.Collections.Generic;
using System.IO;

namespace Ralvatix.WT.Tools
{
	/// <summary>
	/// Callback that fills a request through the saver before it is sent.
	/// </summary>
	public delegate void CreateRequestDelegete(IDataSaver iSaver);
	/// <summary>
	/// Callback that receives the answer packet as a root tag to read.
	/// </summary>
	public delegate void DoRequestDelegete(IDataLoadTag iAnswer);

	/// <summary>
	/// Перечисление типов загрузки файла
	/// </summary>
	public enum ESavedDataType : int { XMLData = 1, BinaryData = 2, Any = 127 };

	/// <summary>
	/// Предоставляет возможность загружать данные с типизированной сетью тэгов
	/// </summary>
	public interface IDataLoadTag
	{
		/// <summary>
		/// Возвращает номер в таблице имен
		/// </summary>
		int Name { get; }
		/// <summary>
		/// Возвращает все иннерные тэги
		/// </summary>
		IEnumerable<IDataLoadTag> Tags { get; }
		/// <summary>
		/// Возвращает иннерные тэги с определенным типом
		/// </summary>
		/// <param name="type">Тип тэга</param>
		/// <returns></returns>
		IEnumerable<IDataLoadTag> GetTags(int type);
		/// <summary>
		/// Возвращает иннерные данные, вложенные в тэг
		/// </summary>
		/// <returns>Иннерные данные</returns>
		ISavedData GetInnerData();
		/// <summary>
		/// Sibling of GetInnerData that returns the inner data as ISavedData too; the difference is
		/// not visible from this interface.
		/// </summary>
		ISavedData GetTypedInnerData();
		/// <summary>
		/// Возвращает пространство имен в котором лежит тэг
		/// </summary>
		WTTagNamespace Namespace { get; }
		/// <summary>
		/// Возвращает все атрибуты тэга
		/// </summary>
		IEnumerable<int> Attributes { get; }
        /// <summary>
        /// Определяет наличие атрибута
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <returns>Есть ли данный атрибут</returns>
        bool ContainsAttributes(int attributeName);
        /// <summary>
        /// Получает атрибут с типом string
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out string value);
        /// <summary>
        /// Получает атрибут с типом bool
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out bool value);
        /// <summary>
        /// Получает атрибут с типом DateTime
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out DateTime value);
        /// <summary>
        /// Получает атрибут с типом decimal
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out decimal value);
        /// <summary>
        /// Получает атрибут с типом double
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out double value);
        /// <summary>
        /// Получает атрибут с типом float
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out float value);
        /// <summary>
        /// Получает атрибут с типом short
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out short value);
        /// <summary>
        /// Получает атрибут с типом int
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out int value);
        /// <summary>
        /// Получает атрибут с типом long
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out long value);
        /// <summary>
        /// Получает атрибут с типом Guid
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out Guid value);
        /// <summary>
        /// Получает атрибут с типом byte[]
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out byte[] value);
        /// <summary>
        /// Получает атрибут с типом Stream
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out Stream value);
        /// <summary>
        /// Получает атрибут с типом object
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out object value);
        /// <summary>
        /// Получает атрибут с типом TimeSpan
        /// </summary>
        /// <param name="attributeName">Номер имени атрибута из таблицы имен</param>
        /// <param name="value">Значение атрибута</param>
        /// <returns>Был ли получен атрибут</returns>
        bool GetAttribute(int attributeName, out TimeSpan value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out string value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out bool value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out DateTime value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out decimal value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out double value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out float value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out int value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out long value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out Guid value);
		/// <summary>
		/// Получает внутренние данные
		/// </summary>
		/// <param name="value">Данные</param>
		/// <returns>Были ли получены данные</returns>
		bool GetValue(out byte[] value);
    }
}

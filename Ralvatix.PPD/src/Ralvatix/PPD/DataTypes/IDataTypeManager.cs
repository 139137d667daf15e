using System;
using System.Collections.Generic;

using Ralvatix.PPD.ForClients;
using Ralvatix.TDS.Tools.DataTypes;

namespace Ralvatix.PPD.DataTypes
{
	/// <summary>
	/// Contract for the registry of compound data types and the WrapType conversion functions;
	/// every type is identified by the Guid returned when it is added.
	/// </summary>
	public interface IDataTypeManager
	{
        /// <summary>
        /// Добавить тип - протестировать на подобную структуру согласно настройкам
        /// </summary>
        /// <param name="dataTypeInfo">Описание структуры</param>
        /// <param name="attributeInfos">Атрибуты</param>
        /// <param name="bSearchLike">Искать подобную структуру согласно настройкам и вернуть ee Guid(true) или всегда генерировать новую(false)</param>
        /// <returns>Guid типа</returns>
        Guid AddDataType(SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos, bool bSearchLike);
        /// <summary>
        /// Добавление нового типа
        /// </summary>
        /// <param name="dataTypeInfo">Информация о типе</param>
        /// <returns>Уникальный идентификатор для типа</returns>
        Guid AddDataType(DataTypeInfo dataTypeInfo);

        /// <summary>
        /// Bulk registration of several type descriptions; unlike the other overloads it returns no
        /// Guids, so callers must already know the identifiers held in the containers.
        /// </summary>
        void AddDataType(IList<DataTypeContainer> pTypes);
        /// <summary>
        /// Удаление типа
        /// </summary>
        /// <param name="dataTypeGuid">Уникальный идентификатор для типа</param>
        void RemoveDataType(Guid dataTypeGuid);
        /// <summary>
        /// Получить описание структуры и атрибутов по гуиду
        /// </summary>
        void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo, out SAttributeInfo[] attributeInfos);

        /// <summary>
        /// Проверяет сущестование типа
        /// </summary>
        /// <param name="dataTypeGuid">Уникальный идентификатор информации о типе</param>
        bool IsTypeExsist(Guid dataTypeGuid);

        /// <summary>
        /// Получение списка зарегестрированных типов
        /// </summary>
        /// <returns>Массив гуидов</returns>
        Guid[] EnumRegistredTypes();
        #region Работа с функциями WrapType
        /// <summary>
        /// Добавление функции WrapType
        /// </summary>
        /// <param name="function">Функция</param>
        void AddFunction(ref SFunction function);
        /// <summary>
        /// Установка функции WrapType
        /// </summary>
        /// <param name="function">Функция</param>
        void SetFunction(ref SFunction function);
        /// <summary>
        /// Получение всех зарегестрированных в системе функций WrapType
        /// </summary>
        /// <param name="functions">Массив функций</param>
        void GetFunctions(out SFunction[] functions);
        /// <summary>
        /// Получение функции по идентификатору
        /// </summary>
        /// <param name="ID">Идентификатор</param>
        /// <param name="function">Функция</param>
        /// <returns>Была ли найдена функция</returns>
        bool GetFunctionByID(int ID, out SFunction function);
        #endregion
    }
}

using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    /// <summary>
    /// Оперативный тренд параметра
    /// </summary>
    /// <typeparam name="T">Тип значения параметра в тренде</typeparam>
    internal sealed class OperativeAttributeValueTrend<T> : IAttributeValueTrend, IDisposable, IHistorySyncWriter, IHistorySyncUpdate
    {
        #region Поля

        /// <summary>
        /// Хранилище
        /// </summary>
        private readonly IHistoryDataStorage<TrendValue<T>> m_storage;

        /// <summary>
        /// Converts each incoming AttributeValue into a typed point for the storage.
        /// </summary>
        private readonly ToTrendValue<T> m_toTrendValue;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создание оперативного тренда параметра
        /// </summary>
        /// <param name="storage">Хранилище тренда</param>
        /// <param name="toTrendValue">Метод конвертирования в <see cref="TrendValue{T}"/></param>
        /// <param name="attributeType">Тип атрибута в тренде</param>
        public OperativeAttributeValueTrend(IHistoryDataStorage<TrendValue<T>> storage, ToTrendValue<T> toTrendValue, TypeCode attributeType)
        {
            //Инициализация
            m_storage = storage;
            // The attribute type is stored only to be reported back. It does not check that it
            // matches T.
            AttributeType = attributeType;
            m_toTrendValue = toTrendValue;
            //Если тренд закрыт то открыть
            if(m_storage.IsClosed)
            {
                // The storage is opened here so the trend can be used as soon as it is built. A
                // storage that is already open is left as it is.
                m_storage.Open();
            }
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Освободить ресурсы
        /// </summary>
        public void Dispose()
        {
        	//Закрытие тренда
        	m_storage.Dispose();
        }
        #endregion

        #region IAttributeValueTrend members

        /// <summary>
        /// Известен ли тип значений атрибута 
        /// </summary>
        public bool IsAttributeTypeKnown
        {
            get { return AttributeType != TypeCode.Undefined ; }
        }

        /// <summary>
        /// Тип атрибута
        /// </summary>
        public TypeCode AttributeType { get; private set; }

        /// <summary>
        /// Добавить значение
        /// </summary>
        /// <param name="value">Значение</param>
        public void Append(AttributeValue value)
        {
            AppendRange(new List<AttributeValue> { value });
        }

        /// <summary>
        /// Добавить значение
        /// </summary>
        /// <param name="value">Значение</param>
        /// <param name="onlyOperative">Для тренда реального времени. True - запись только текущих значений. False - торендов с хранением истории - запись только накопившихся в кэше значений, которые не записаны в прошлом. Иногда (например, при долгом отсутствии связи с источником данных) в тренде возникают разрывы.</param>
        public void Append(AttributeValue value, bool onlyOperative)
        {
            // The onlyOperative flag is ignored, because an operative trend always just appends.
            AppendRange(new List<AttributeValue> { value });
        }

        /// <summary>
        /// Добавить значения
        /// </summary>
        /// <param name="values">Набор значений</param>
        public void AppendRange(IList<AttributeValue> values)
        {
            // The values are copied into a List so ConvertAll can be used. The whole batch goes to
            // storage in one call, so the storage's time-order check sees it as a single batch.
            m_storage.AppendRange(new List<AttributeValue>(values).ConvertAll<TrendValue<T>>(attrValue => m_toTrendValue(attrValue)));
        }

        /// <summary>
        /// Operative trends only support append and read. Every other change to the data throws.
        /// </summary>
        public void AppendReplaceRange(IList<AttributeValue> values)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Вставить коллекцию значений
        /// </summary>
        /// <param name="points">Коллекция значений</param>
        public void InsertRange(IList<AttributeValue> points)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Заменить коллекцию значений
        /// </summary>
        /// <param name="points">Коллекция значений</param>
        public void ReplaceRange(IList<AttributeValue> points)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Добавить или заменить коллекцию значений
        /// </summary>
        /// <param name="points">Коллекция значений</param>
        public void InsertReplaceRange(IList<AttributeValue> points)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Удалить значения
        /// </summary>
        /// <param name="startTime">Левая граница удаляемого диапазона</param>
        /// <param name="endTime">Правая граница удаляемого диапазона</param>
        public void RemoveRange(DateTime startTime, DateTime endTime)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Запросить значени
        /// </summary>
        public AttributeValue[] Read(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            List<TrendValue<T>> list = new List<TrendValue<T>>(m_storage.ReadRaw(startTime, endTime, count, includeBounds));
            // Each typed point is converted back to an AttributeValue. The order from storage is
            // kept.
            return list.ConvertAll<AttributeValue>(trendValue => trendValue.ToAttributeValue()).ToArray();
        }

        #endregion

        #region IHistorySyncWriter, IHistorySyncUpdate members

        /// <summary>
        /// Does nothing, because an operative trend has no buffer to write out.
        /// </summary>
        public void Flush()
        {
        }

        #endregion
    }
}

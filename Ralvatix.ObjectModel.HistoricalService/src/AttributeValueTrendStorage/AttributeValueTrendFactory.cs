/*
 * Builds attribute-value trends for a given attribute type code by choosing the generic value type
 * T and the matching converter that turns an AttributeValue into a TrendValue<T>. It produces
 * three kinds of trend. Stored trends use a stream storage configured from a settings group and
 * share a task queue. Online trends use an in-memory storage of a given capacity, and null trends
 * use a NullAttributeValueStorage. All three dispatch on the same ten type codes, and Undefined or
 * any other code ends in NotSupportedException. Every converter takes the value's LastChangingTime
 * as the point's time stamp and passes its Quality through unchanged.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    /// <summary>
    /// Фабрика тренда
    /// </summary>
    internal static class AttributeValueTrendFactory
    {
        /// <summary>
        /// Создать сохраненный тренд
        /// </summary>
        /// <param name="tasksQueue">Очередь операций</param>
        /// <param name="id">ID тренда</param>
        /// <param name="streamService">Поток</param>
        /// <param name="attributeType">Тип значения параметра</param>
        /// <param name="settingsGroup">Группа настроек для тенда</param>
        /// <returns>Тренд</returns>
        public static IAttributeValueTrend CreateStoredTrend(IHistorySettingsGroup settingsGroup, TrendStorageTasksQueue tasksQueue, string id, IStreamService streamService, TypeCode attributeType)
        {
            // The same settings group supplies the storage depth limits, through CreateStorage,
            // and the trend's buffer size in points; the attribute type is passed to both the
            // storage and the trend.
            switch (attributeType)
            {
                case TypeCode.Byte:
                    // For Byte the storage is a TrendValueHistoryDataStorage<byte> that carries
                    // the trend id, the stream service and the type code.
                    return new StoredAttributeValueTrend<byte>(CreateStorage<byte>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToByteTrendValue, attributeType);
                case TypeCode.Int16:
                    return new StoredAttributeValueTrend<short>(CreateStorage<short>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToShortTrendValue, attributeType);
                case TypeCode.Int32:
                    return new StoredAttributeValueTrend<int>(CreateStorage<int>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToIntTrendValue, attributeType);
                case TypeCode.Int64:
                    return new StoredAttributeValueTrend<long>(CreateStorage<long>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToLongTrendValue, attributeType);
                case TypeCode.Single:
                    return new StoredAttributeValueTrend<float>(CreateStorage<float>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToSingleTrendValue, attributeType);
                case TypeCode.Double:
                    // Double is the only case routed through a separate helper; the trend that
                    // helper builds has the same shape as the other cases.
                    return GetDoubleAttributeValueTrend(settingsGroup, tasksQueue, id, streamService, attributeType);
                case TypeCode.Decimal:
                    return new StoredAttributeValueTrend<decimal>(CreateStorage<decimal>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToDecimalTrendValue, attributeType);
                case TypeCode.Boolean:
                    return new StoredAttributeValueTrend<bool>(CreateStorage<bool>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToBoolTrendValue, attributeType);
                case TypeCode.DateTime:
                    // A DateTime value is stored as the point's value, separate from the point's
                    // own time stamp, which still comes from LastChangingTime.
                    return new StoredAttributeValueTrend<DateTime>(CreateStorage<DateTime>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToDateTimeTrendValue, attributeType);
                case TypeCode.String:
                    return new StoredAttributeValueTrend<string>(CreateStorage<string>(settingsGroup, id, streamService, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToStringTrendValue, attributeType);
            }
            // Undefined has no case here, so a stored trend can only be created for one of the ten
            // concrete value types.
            throw new NotSupportedException("attributeType");
        }

        /// <summary>
        /// Получить тренд типа double
        /// </summary>
        /// <param name="settingsGroup">Группа настроек для тренда</param>
        /// <param name="tasksQueue">Очередь задач хранения тренда</param>
        /// <param name="id">ID тренда</param>
        /// <param name="streamService">Поток для тренда</param>
        /// <param name="attributeType">Тип атрибута в тренде</param>
        /// <returns>Тренд</returns>
        private static IAttributeValueTrend GetDoubleAttributeValueTrend(IHistorySettingsGroup settingsGroup, TrendStorageTasksQueue tasksQueue, string id, IStreamService streamService, TypeCode attributeType)
        {
            {
                return new StoredAttributeValueTrend<double>(CreateStorage<double>(settingsGroup, id, streamService,
                    attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToDoubleTrendValue, attributeType);
            }
        }


        /// <summary>
        /// Создать онлайн тренд
        /// </summary>
        /// <param name="id">ID тренда</param>
        /// <param name="capacity">Емкость</param>
        /// <param name="attributeType">Тип тренда</param>
        /// <returns>Оперативный тренд</returns>
        public static IAttributeValueTrend CreateOnlineTrend(string id, int capacity, TypeCode attributeType)
        {
            // Online trends keep their points only in memory. Each one gets a fresh
            // AttributeValueMemoryStorage that checks the id with Constraints.CheckNotNullOrEmpty
            // and throws HistoryDataTrendException when an appended batch starts earlier than the
            // last stored time stamp.
            switch (attributeType)
            {
                case TypeCode.Byte:
                    // The operative wrapper opens the storage if it reports itself closed and
                    // supports only appends and reads; its insert, replace and remove calls throw
                    // NotSupportedException.
                    return new OperativeAttributeValueTrend<byte>(new AttributeValueMemoryStorage<byte>(id, capacity), ToByteTrendValue, attributeType);
                case TypeCode.Int16:
                    return new OperativeAttributeValueTrend<short>(new AttributeValueMemoryStorage<short>(id, capacity), ToShortTrendValue, attributeType);
                case TypeCode.Int32:
                    return new OperativeAttributeValueTrend<int>(new AttributeValueMemoryStorage<int>(id, capacity), ToIntTrendValue, attributeType);
                case TypeCode.Int64:
                    return new OperativeAttributeValueTrend<long>(new AttributeValueMemoryStorage<long>(id, capacity), ToLongTrendValue, attributeType);
                case TypeCode.Single:
                    return new OperativeAttributeValueTrend<float>(new AttributeValueMemoryStorage<float>(id, capacity), ToSingleTrendValue, attributeType);
                case TypeCode.Double:
                    // Double online trends are built inline here, unlike the stored case, which
                    // goes through GetDoubleAttributeValueTrend.
                    return new OperativeAttributeValueTrend<double>(new AttributeValueMemoryStorage<double>(id, capacity), ToDoubleTrendValue, attributeType);
                case TypeCode.Decimal:
                    return new OperativeAttributeValueTrend<decimal>(new AttributeValueMemoryStorage<decimal>(id, capacity), ToDecimalTrendValue, attributeType);
                case TypeCode.Boolean:
                    return new OperativeAttributeValueTrend<bool>(new AttributeValueMemoryStorage<bool>(id, capacity), ToBoolTrendValue, attributeType);
                case TypeCode.DateTime:
                    return new OperativeAttributeValueTrend<DateTime>(new AttributeValueMemoryStorage<DateTime>(id, capacity), ToDateTimeTrendValue, attributeType);
                case TypeCode.String:
                    return new OperativeAttributeValueTrend<string>(new AttributeValueMemoryStorage<string>(id, capacity), ToStringTrendValue, attributeType);
            }
            // Unlike the other two factory methods, this one formats the unsupported type code
            // into a resource message.
            throw new NotSupportedException(string.Format(Resources.Strings.AttributeValueTypeNotSupported, attributeType));
        }

        /// <summary>
        /// Создать тренд не поддерживающий хранения данных
        /// </summary>
        /// <param name="attributeType">Тип тренда</param>
        /// <returns>Тренд</returns>
        public static IAttributeValueTrend CreateNullTrend(TypeCode attributeType)
        {
            // Null trends use the same operative wrapper as online trends and so share its
            // append-and-read surface, but their storage takes no id or capacity.
            switch (attributeType)
            {
                case TypeCode.Byte:
                    // Each null case mirrors the online case for the same type code and differs
                    // only in the storage passed to the wrapper.
                    return new OperativeAttributeValueTrend<byte>(new NullAttributeValueStorage<byte>(), ToByteTrendValue, attributeType);
                case TypeCode.Int16:
                    return new OperativeAttributeValueTrend<short>(new NullAttributeValueStorage<short>(), ToShortTrendValue, attributeType);
                case TypeCode.Int32:
                    return new OperativeAttributeValueTrend<int>(new NullAttributeValueStorage<int>(), ToIntTrendValue, attributeType);
                case TypeCode.Int64:
                    return new OperativeAttributeValueTrend<long>(new NullAttributeValueStorage<long>(), ToLongTrendValue, attributeType);
                case TypeCode.Single:
                    return new OperativeAttributeValueTrend<float>(new NullAttributeValueStorage<float>(), ToSingleTrendValue, attributeType);
                case TypeCode.Double:
                    return new OperativeAttributeValueTrend<double>(new NullAttributeValueStorage<double>(), ToDoubleTrendValue, attributeType);
                case TypeCode.Decimal:
                    return new OperativeAttributeValueTrend<decimal>(new NullAttributeValueStorage<decimal>(), ToDecimalTrendValue, attributeType);
                case TypeCode.Boolean:
                    return new OperativeAttributeValueTrend<bool>(new NullAttributeValueStorage<bool>(), ToBoolTrendValue, attributeType);
                case TypeCode.DateTime:
                    return new OperativeAttributeValueTrend<DateTime>(new NullAttributeValueStorage<DateTime>(), ToDateTimeTrendValue, attributeType);
                case TypeCode.String:
                    return new OperativeAttributeValueTrend<string>(new NullAttributeValueStorage<string>(), ToStringTrendValue, attributeType);
            }
            // Type codes outside the ten cases, including Undefined, throw here just as they do in
            // the other two factory methods.
            throw new NotSupportedException("attributeType");
        }

        /// <summary>
        /// Создать хранилище
        /// </summary>
        /// <typeparam name="T">Тип значения в хранилище</typeparam>
        /// <param name="settingsGroup">Группа настроек</param>
        /// <param name="id">ID тренда</param>
        /// <param name="streamService">Потоковый сервис</param>
        /// <param name="attributeType">Тип значения параметра</param>
        /// <returns>Хранилище</returns>
        private static TrendValueHistoryDataStorage<T> CreateStorage<T>(IHistorySettingsGroup settingsGroup, string id, IStreamService streamService, TypeCode attributeType)
        {
            // The storage starts without limits, and each of the three limits below is applied
            // only when its own flag is set, so depth by days, depth by points and file size can
            // be active in any combination.
            TrendValueHistoryDataStorage<T> storage = new TrendValueHistoryDataStorage<T>(id, streamService, attributeType);
            if (settingsGroup.ConstrainTrendDepthByDays)
            {
                // Days become a whole-day TimeSpan; for example, TrendDepthInDays = 30 gives a
                // depth constraint of 30 days, 0 hours, 0 minutes and 0 seconds.
                storage.DepthConstraint = new TimeSpan(settingsGroup.TrendDepthInDays, 0, 0, 0);
            }
            if (settingsGroup.ConstrainTrendDepthByPoints)
            {
                // The point-count limit goes into the storage's Capacity property.
                storage.Capacity = settingsGroup.TrendDepthInPoints;
            }
            if (settingsGroup.ConstrainTrendFileSize)
            {
                // When ConstrainTrendFileSize is false, FileSize is left at the storage's own
                // setting.
                storage.FileSize = settingsGroup.TrendFileSize;
            }
            // CreateStorage itself does not open the storage it returns.
            return storage;
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<byte> ToByteTrendValue(AttributeValue value)
        {
            // Each converter builds a point from LastChangingTime as its time stamp, Quality as it
            // is, and the value read through the accessor that matches T; the factory passes this
            // one wherever T is byte.
            return new TrendValue<byte>(value.LastChangingTime, value.Quality, value.AsByte);
        }
        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<short> ToShortTrendValue(AttributeValue value)
        {
            return new TrendValue<short>(value.LastChangingTime, value.Quality, value.AsInt16);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<int> ToIntTrendValue(AttributeValue value)
        {
            // AsInt32 supplies the value for Int32 trends; the time stamp and quality are taken
            // the same way as in every other converter.
            return new TrendValue<int>(value.LastChangingTime, value.Quality, value.AsInt32);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<long> ToLongTrendValue(AttributeValue value)
        {
            return new TrendValue<long>(value.LastChangingTime, value.Quality, value.AsInt64);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<float> ToSingleTrendValue(AttributeValue value)
        {
            return new TrendValue<float>(value.LastChangingTime, value.Quality, value.AsSingle);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<double> ToDoubleTrendValue(AttributeValue value)
        {
            // For double trends the value comes through AsDouble, and the stored, online and null
            // double trends all use this converter.
            return new TrendValue<double>(value.LastChangingTime, value.Quality, value.AsDouble);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<decimal> ToDecimalTrendValue(AttributeValue value)
        {
            return new TrendValue<decimal>(value.LastChangingTime, value.Quality, value.AsDecimal);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<bool> ToBoolTrendValue(AttributeValue value)
        {
            return new TrendValue<bool>(value.LastChangingTime, value.Quality, value.AsBoolean);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<DateTime> ToDateTimeTrendValue(AttributeValue value)
        {
            // A DateTime attribute yields two times for each point: LastChangingTime as the time
            // stamp and AsDateTime as the value.
            return new TrendValue<DateTime>(value.LastChangingTime, value.Quality, value.AsDateTime);
        }

        /// <summary>
        /// Преобразование <see cref="AttributeValue"/> в <see cref="TrendValue{T}"/>
        /// </summary>
        /// <param name="value">Атрибут</param>
        private static TrendValue<string> ToStringTrendValue(AttributeValue value)
        {
            // String values come through AsString, and the stored, online and null string trends
            // all use this converter.
            return new TrendValue<string>(value.LastChangingTime, value.Quality, value.AsString);
        }
    }
}

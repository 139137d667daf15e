using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows;
using System.Windows.Forms;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
    /// <summary>
    /// Класс предназначен для преобразования параметров OPC HDA тега в параметры Теги, с которыми работает Графическая надстройка
    /// </summary>
    internal static class OPCHDAItemToAttributeValueConverter
    {
        /// <summary>
        /// Конвертировать в локальный тип
        /// </summary>
        /// <param name="item">Данные</param>
        /// <returns>наборы вариантов с локальным типом данных</returns>
        public static AttributeValue[] ToAttributeValue(this ItemData item)
        {
            // An empty array gives an empty result. The loops below read Qualities and Times at
            // the same indexes as DataValues, so the three arrays are expected to be the same
            // length.
            if (item.DataValues.Length < 1)
            {
                return new AttributeValue[0];
            }

            List<AttributeValue> result = new List<AttributeValue>(item.DataValues.Length);
            AttributeValue value;

            // если граничная точка хорошего качества добавлять ее в начало
            if (TryGetBoundAttributeValue(item, 0, out value))
            {
                result.Add(value);
            }

            // все остальные записи - не включая первую и последнюю - граничные
            for (Int32 i = 1; i < item.DataValues.Length - 1; i++)
            {
                result.Add(new AttributeValue(item.DataValues[i])
                {
                    Quality = item.Qualities[i],
                    LastChangingTime = item.Times[i].Ticks
                });
            }

            // если граничная точка хорошего качества добавлять ее в конец
            if ((item.DataValues.Length > 1) && TryGetBoundAttributeValue(item, item.DataValues.Length - 1, out value))
            {
                result.Add(value);
            }

            // сортировать обязательно
            AttributeValueComparer comparer = new AttributeValueComparer
            {
                Order = System.Windows.Forms.SortOrder.Ascending,
                SortField = AttributeValueComparer.SortFieldEnum.TimeStamp
            };
            // The duplicate removal below depends on ascending time order.
            result.Sort(comparer);

            // удаление лишних точек
            // корректировка - удалить точки с одинаковым временем, плохого  качества, оставив только первую точку
            result = CheckAndCorrectDuplicatePoints(result);

            return result.ToArray();
        }

        /// <summary>
        /// Проверка коллекции значений на предмет дубликатов, работает на коллекции отсортированной по значению времени в прямом порядке
        /// </summary>
        /// <param name="points">коллекьция точек</param>
        /// <returns>коллекция проверенных точек</returns>
        public static List<AttributeValue> CheckAndCorrectDuplicatePoints(List<AttributeValue> points)
        {
            // вырожденый случай, когда одна точка или ни одной, нечего проверять
            if (points.Count <= 1)
            {
                return points;
            }

            // новая коллекция для проверенных результатов - без дубликатов
            List<AttributeValue> result = new List<AttributeValue>();

            // первая точка всегда подходит, добавим ее
            result.Add(points[0]);

            // проверка всех остальных
            for (int i = 1; i < points.Count; i++)
            {
                // Strictly greater is required; when times are equal the tick comparison below
                // decides which point is kept.
                if (result[result.Count - 1].TimeStamp < points[i].TimeStamp)
                {
                    // сравниваем по значению времени с точкой, которую мы положили последней:
                    // — если время больше - это нормальная точка, добавляем
                    result.Add(points[i]);
                }
                else if ((result[result.Count - 1].LastChangingTime == points[i].LastChangingTime))
                {
                    // если время точки равно времени предыдущей, тогда игнорируем эту точку, если оказалась плохого качества
                    // или заменяем предыдущую на эту точку хорошего качества
                    if (OPCQualityUtilities.IsGoodQuality(points[i].Quality))
                    {
                        result[result.Count - 1] = points[i];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Попытка получить граничное значение из сервера
        /// </summary>
        /// <param name="item">тег с данными</param>
        /// <param name="boundIndex">индекс для чтения</param>
        /// <param name="value">считанный результат</param>
        /// <returns>был ли считан корректный результат</returns>
        private static Boolean TryGetBoundAttributeValue(ItemData item, Int32 boundIndex, out AttributeValue value)
        {
            // если выполнились условия - игнорировать так как есть плохое качество - нет данных, игнорируем эту точку
            // BAD_CONFIG OR BAD_COMM ERROR - исключать из входного массива
            if (OPCHDAQualityUtilities.IsSpecificQuality(item.Qualities[boundIndex], OPCHDAQualityDetailed.NoBound) ||
               OPCHDAQualityUtilities.IsSpecificQuality(item.Qualities[boundIndex], OPCHDAQualityDetailed.NoData))
            {
                if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
                {
                    OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0,
                        StringUtilities.Format("Исключена граничная точка : время {0}, значение {1}, качество {2}",
                            new DateTime(item.Times[boundIndex].Ticks, DateTimeKind.Utc).ToLocalTime(),
                            item.DataValues[boundIndex], item.Qualities[boundIndex]));
                }

                value = new AttributeValue();
                return false;
            }

            value = new AttributeValue(item.DataValues[boundIndex])
            {
                Quality = item.Qualities[boundIndex],
                LastChangingTime = item.Times[boundIndex].Ticks
            };

            return true;
        }

        /// <summary>
        /// Сделать одинаковое направление данных в мнемосхеме и сервере
        /// </summary>
        /// <param name="startTime">из мнемосхемы</param>
        /// <param name="endTime">из мнемосхемы</param>
        /// <param name="values">от сервера</param>
        public static void CorrectDataDirection(DateTime startTime, DateTime endTime, AttributeValue[] values)
        {
            // не правильное направление
            if ((values.Length > 1) && ((startTime < endTime) !=
                (values[0].LastChangingTime < values[values.Length - 1].LastChangingTime)))
            {
                Array.Reverse(values);
            }
        }

        /// <summary>
        /// Начало опроса архива - записать в трейс стартовые параметры запроса
        /// </summary>
        public static void BeginTraceHDAValues(DateTime startTime, DateTime endTime, Int32 count,
            Boolean isReturnBounds, Int32 cookie)
        {
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                StringBuilder info = new StringBuilder();

                // A cookie of -1 marks a synchronous request; any other value is treated as a
                // transaction id.
                if (cookie == -1)
                {
                    info.AppendLine("Синхронный HDA запрос: ");
                }
                else
                {
                    info.AppendLine(String.Format("Асинхронный HDA запрос: идентификатор транзакции - {0} ", cookie));
                }

                info.Append(StringUtilities.Format("начальное время - {0} конечное время - {1} количество точек - {2} включать границы - {3}",
                    startTime.ToLocalTime(), endTime.ToLocalTime(), count, isReturnBounds, cookie));

                OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0, info);
            }
        }

        /// <summary>
        /// После получения архива - вывести все прочитанные значения
        /// </summary>
        public static void EndTraceHDAValues(this IList<AttributeValue> trendValues, Int32 cookie, String itemId)
        {
            if (OPCHDAClientLog.Trace.Switch.ShouldTrace(TraceEventType.Verbose))
            {
                StringBuilder info = new StringBuilder(String.Format(
                    "Тег {0}. Количество полученных точек - {1} ", itemId, trendValues.Count));

                if (cookie != -1)
                {
                    info.Append(
                        String.Format("идентификатор транзакции - {0} ", cookie));
                }

                if (trendValues.Count > 0)
                {
                    info.AppendLine("");
                    info.AppendLine("Время : Значение : Качество");

                    foreach (AttributeValue value in trendValues)
                    {
                        info.AppendLine(String.Format("UTC {0}(Local {1}) : {3} : {2}",
                            value.LastChangingDateTime, value.LastChangingDateTime.ToLocalTime(),
                            value.Quality, value.AsStringCurrentLocale));
                    }
                }

                // Written at Verbose level, and only built when Verbose tracing is enabled.
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Verbose, 0, info);
            }
        }
    }
}

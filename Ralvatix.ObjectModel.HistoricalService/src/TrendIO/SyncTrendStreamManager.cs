namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
using System;
using System.Collections.Generic;
using Ralvatix.Tools;

/// <summary>
/// Предоставляет потокобезопасные операции над экземпляром <see cref="TrendStream"/>.
/// </summary>
internal class SyncTrendStreamManager
{
    private TrendStream m_trendStream;


    /// <summary>
    /// Создает синхронного менеджера для <see cref="TrendStream"/>.
    /// </summary>
    public SyncTrendStreamManager(TrendStream trendStream)
    {
        m_trendStream = trendStream;
    }


    /// <summary>
    /// Получает значение, указывающее, известен ли тип значения атрибутов в потоке.
    /// </summary>
    public bool IsAttributeTypeKnown
    {
        get { return m_trendStream.IsAttributeTypeKnown; }
    }

    /// <summary>
    /// Получает тип значения атрибутов в потоке.
    /// </summary>
    public AttributeValue.TypeCode AttributeType
    {
        get { return m_trendStream.AttributeType; }
    }


    public void Append(AttributeValue value)
    {
        // Points with no timestamp (0 or less) are silently dropped, since 0 means "unset" in the
        // streams.
        if (value.LastChangingTime > 0)
            m_trendStream.Append(value);
    }

    public void AppendRange(IList<AttributeValue> value)
    {
        m_trendStream.AppendRange(value);
    }

    /// <summary>
    /// Reading goes backward when startTime is after endTime. The result is then still in
    /// start-to-end order, because the array is reversed at the end. Only the index lookup and the
    /// ReadRange call are done under SyncRoot. The array is reversed after the lock is released.
    /// </summary>
    public void Read(DateTime startTime, DateTime endTime, bool includeBounds, out AttributeValue[] values)
    {
        values = null;

        // определяем направление чтения
        bool forwardReading = startTime <= endTime;

        // block firstIndex read
        int firstIndex;
        int lastIndex;
        int pointCount;

        lock (m_trendStream.SyncRoot)
        {
            // проверяем случай, когда в тренде нет ни одной точки (U2-4444)
            if (m_trendStream.PointCount == 0)
            {
                values = new AttributeValue[0];
                return;
            }

            firstIndex = m_trendStream.FindAtTime(startTime);
            lastIndex = m_trendStream.FindAtTime(endTime);

            int trendPointCount = m_trendStream.PointCount;


            // если начальная точка не найдена, определяем ее (U2-4398)
            if (firstIndex < 0)
            {
                // When startTime falls between points, forward reading with bounds starts one
                // point earlier, so the value in effect at startTime is included. The index can
                // become -1 or PointCount and is clamped further down.
                int nextPointIndex = ~firstIndex; // next after not existing point with timestamp == startTime

                if (forwardReading) // если читаем в «прямом» направлении
                    firstIndex = includeBounds ? nextPointIndex - 1 : nextPointIndex;
                else // если читаем в обратном направлении (а это можно делать из истории)
                    firstIndex = includeBounds ? nextPointIndex : nextPointIndex - 1;
            }

            // если конечная точка не найдена, определяем ее
            if (lastIndex >= 0)
            {
                if (!includeBounds) // если конечная точка не требуется в выборку, сдвигаем индекс на единицу
                {
                    lastIndex = forwardReading ? lastIndex - 1 : lastIndex + 1;
                }
            }
            else
            {
                int nextPointIndex = ~lastIndex; // next after not existing point with timestamp == endTime

                if (forwardReading) // если читаем в «прямом» направлении
                    lastIndex = includeBounds ? nextPointIndex : nextPointIndex - 1;
                else // если читаем в обратном направлении (а это можно делать из истории)
                    lastIndex = includeBounds ? nextPointIndex - 1 : nextPointIndex;
            }

            // обработка случаев, когда firstIndex и/или lastIndex за пределами диапазона
            if (firstIndex == -1 && lastIndex == -1
                || firstIndex == trendPointCount && lastIndex == trendPointCount)
            {
                values = new AttributeValue[0];
                return;
            }

            if (forwardReading && firstIndex > lastIndex
                || !forwardReading && lastIndex > firstIndex)
            {
                values = new AttributeValue[0];
                return;
            }

            // Out-of-range ends are clamped onto the first or last point so that ReadRange gets
            // valid indexes.
            if (firstIndex == -1)
                firstIndex = 0;
            else if (firstIndex == trendPointCount)
                firstIndex = trendPointCount - 1;

            if (lastIndex == trendPointCount)
                lastIndex = trendPointCount - 1;
            else if (lastIndex == -1)
                lastIndex = 0;

            // вычисляем количество точек тренда в запрошенном диапазоне

            pointCount = Math.Abs(lastIndex - firstIndex) + 1;

            if (pointCount != 0)
                values = m_trendStream.ReadRange(forwardReading ? firstIndex : lastIndex, pointCount);
        } // block end

        if (values == null)
            values = new AttributeValue[0];

        // реверсируем массив для чтения данных в обратном направлении

        if (!forwardReading && values.Length > 1)
        {
            for (int i = 0; i < values.Length / 2; i++)
            {
                AttributeValue temp = values[i];
                values[i] = values[values.Length - 1 - i];
                values[values.Length - 1 - i] = temp;
            }
        }
    }
}
}

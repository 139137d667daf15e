using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    /// <summary>
    /// Хранилище исторических данных на основе простых байт-строк.
    /// </summary>
    public abstract class HistoryDataStreamStorage<T> : IHistoryDataStorage<T> where T : struct, ITimed
    {
        /// <summary>
        /// Идентификатор хранилища исторических данных сигналов.
        /// </summary>
        public string ID { get; private set; }

        #region protected properties
        
        /// <summary>
        /// Предоставляет сервис файлового или иного хранилища.
        /// </summary>
        protected IStreamService StreamService { get; private set; }

        /// <summary>
        /// Идентификатор поставщика данных StreamStorage.
        /// </summary>
        protected string TempTrendStreamId { get; private set; }

        #endregion

        #region constructors

        /// <summary>
        /// Конструктор хранилища.
        /// </summary>
        /// <param name="storageID">Идентификатор хранилища исторических данных сигналов.</param>
        /// <param name="streamService">Репозиторий потоков данных</param>
        protected HistoryDataStreamStorage(string storageID, IStreamService streamService)
        {
            Constraints.CheckNotNull(streamService, "streamService");

            ID = storageID;
            StreamService = streamService;
            // The temporary stream ID is derived from the storage ID, cut to at most 18 characters
            // plus "_temp".
            TempTrendStreamId = GetNewStorageId(ID, IdExtention);
            IsClosed = true;
        }

        #endregion

        #region Implementation of IHistoryDataStorage

        public void Dispose()
        {
            IsClosed = true;
        }

        /// <summary>
        /// Возвращает или задает количество данных в потоке хранилища.
        /// </summary>
        /// <value>Целое неотрицательное число</value>
        public int Count { get; private set; }

        /// <summary>
        /// Возвращает состояние хранилища.
        /// </summary>
        /// <value>При <b>true</b> - закрыто, при <b>false</b> - открыто.</value>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Добавляет последовательность точек в хранилище.
        /// </summary>
        /// <param name="points">Точки <see cref="ITimed"/>, которые необходимо добавить в хранилище.</param>
        /// <remarks>
        /// Если <paramref name="points"/> не упорядочен по возрастанию временных меток 
        /// или хотя бы одна из временных меток <paramref name="points"/>
        /// меньше временной метки последней добавленной записи, то <see cref="HistoryDataTrendException"/>.
        /// </remarks>
        public virtual void AppendRange(IList<T> points)
        {
            IList<Exception> writingErrors;
            if (!TryGetPoints(ref points, out writingErrors))
                return;

            using (ITrendStream<T> stream = OpenTrendStream(ID))
            {
                // The last timestamp is cached; when unknown it is read from the stream's final
                // point, or MinValue for an empty stream so any point is accepted.
                if (!m_lastPointTimeStamp.HasValue)
                    m_lastPointTimeStamp = stream.Length > 0
                                               ? stream.Read(stream.Length - 1).TimeStamp
                                               : DateTime.MinValue;

                // Points not later than the last stored point are dropped and reported; if all are
                // too old an exception is thrown.
                points = CorrectPoints(points, m_lastPointTimeStamp.Value, writingErrors);
                
                stream.Seek(0, SeekOrigin.End);
                stream.Write(points);
                Count = stream.Length;
            }
            // The cache is updated after the stream is closed, from the last point actually
            // written.
            m_lastPointTimeStamp = points[points.Count - 1].TimeStamp;
            // Rejected points are reported after the good ones have been written, so the write is
            // not undone by this exception.
            PublishWriteErrors(writingErrors);
        }

        private IList<T> CorrectPoints(IList<T> points, DateTime storageLastTimeStamp, ICollection<Exception> errors)
        {
            // If the first new point is already later than the stored tail, the whole list is kept
            // as is.
            if (storageLastTimeStamp < points[0].TimeStamp)
                return points;

            if (storageLastTimeStamp >= points[points.Count - 1].TimeStamp)
                throw new HistoryDataTrendException(string.Format(Strings.TryWriteWrongDataList, ID, points.Count));

            int correctedIndex;
            // When a point equals the stored tail exactly, it is skipped too, so only strictly
            // later points remain.
            if (points.FindNearestPoint(storageLastTimeStamp, false, out correctedIndex)) correctedIndex++;

            for (int i = 0; i < correctedIndex; i++)
                errors.Add(new HistoryDataTrendException(string.Format(Strings.PointTimeStampError, ID, points[i].TimeStamp)));

            // Example: stored tail 10:00, points 09:00, 10:00, 11:00 gives correctedIndex 2; two
            // errors are recorded and only 11:00 is written.
            return HistoryDataListHelper.GetRange(points, correctedIndex, points.Count - correctedIndex);
        }

        /// <summary>
        /// Вставляет данные в хранилище истории. 
        /// Если в хранилище уже есть точка с такой же временной меткой, генерируется <see cref="HistoryDataTrendException"/>.
        /// </summary>
        /// <param name="points">Точки для вставки.</param>
        public virtual void InsertRange(IList<T> points)
        {
            IList<Exception> writingErrors;
            if (!TryGetPoints(ref points, out writingErrors))
                return;

            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
            {
                int indexBeforeFirstPoint;
                int indexAfterLastPoint;
                FindIntervalForEdit(trendStream, points, out indexBeforeFirstPoint, out indexAfterLastPoint);

                // The edited range is [startRemovePos, endRemovePos]; an after-index of -1 means
                // it runs to the stream's end.
                int startRemovePos = indexBeforeFirstPoint + 1;
                int endRemovePos = indexAfterLastPoint == -1 ? trendStream.Length - 1 : indexAfterLastPoint - 1;

                trendStream.Position = startRemovePos;
                IList<T> pointsOnIntervel;
                trendStream.Read(endRemovePos - startRemovePos + 1, out pointsOnIntervel);

                // Passing true makes the merge throw if a new point's timestamp already exists in
                // the range.
                List<T> newPoints = MergePointLists(points, pointsOnIntervel, true);
                InsertInTrendStream(trendStream, indexBeforeFirstPoint, indexAfterLastPoint, newPoints);
            }

            PublishWriteErrors(writingErrors);
        }


        /// <summary>
        /// Заменяет данные в хранилище истории, если вставляемое значение уже существует в хранилище. 
        /// Если для точек нет записей с соответствующими временными метками, генерируется <see cref="HistoryDataTrendException"/>.
        /// </summary>
        /// <param name="points">Точки для замены.</param>
        public virtual void ReplaceRange(IList<T> points)
        {
            // Replace needs existing data; Count comes from Open or the last write.
            if (Count < 1)
                throw new HistoryDataTrendException(Strings.AbsentReplacingPoints);

            IList<Exception> writingErrors;
            if (!TryGetPoints(ref points, out writingErrors))
                return;

            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
            {
                int indexBeforeFirstPoint;
                int indexAfterLastPoint;
                FindIntervalForEdit(trendStream, points, out indexBeforeFirstPoint, out indexAfterLastPoint);

                int startRemovePos = indexBeforeFirstPoint + 1;
                int endRemovePos = indexAfterLastPoint == -1 ? trendStream.Length - 1 : indexAfterLastPoint - 1;

                trendStream.Position = startRemovePos;
                IList<T> pointsOnIntervel;
                trendStream.Read(endRemovePos - startRemovePos + 1, out pointsOnIntervel);

                // Replacement requires the new points to match the stored range one to one by
                // timestamp; any mismatch aborts before writing.
                bool timeStampErrorsExists = !ArrayUtilities.Equals(points, pointsOnIntervel,
                    (item1, item2) => item1.TimeStamp.CompareTo(item2.TimeStamp));

                if (timeStampErrorsExists)
                    throw new HistoryDataTrendException(Strings.AbsentReplacingPoints);

                trendStream.Position = startRemovePos;
                // Points overwrite the range in place, so the stream length does not change.
                trendStream.Write(points);
            }
            // The cache is reset because the tail point may have been replaced.
            m_lastPointTimeStamp = null;
            PublishWriteErrors(writingErrors);
        }

        /// <summary>
        /// Метод вставляет точки если в базе данных такие точки отсутствуют, а также заменяет точки, если такие уже есть в базе
        /// </summary>
        /// <param name="points">Точки данных для вставки\замены</param>
        public virtual void InsertReplaceRange(IList<T> points)
        {
            IList<Exception> writingErrors;
            if (!TryGetPoints(ref points, out writingErrors))
                return;

            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
            {
                int indexBeforeFirstPoint;
                int indexAfterLastPoint;
                FindIntervalForEdit(trendStream, points, out indexBeforeFirstPoint, out indexAfterLastPoint);

                // Определяем границы интервала для вставки значений в поток - [startRemovePos, endRemovePos]
                int startRemovePos = indexBeforeFirstPoint + 1;
                int endRemovePos = indexAfterLastPoint == -1 ? trendStream.Length - 1 : indexAfterLastPoint - 1;

                // Считываем параметры, находившиеся на найденном интервале
                trendStream.Position = startRemovePos;
                IList<T> pointsOnInterval;
                trendStream.Read(endRemovePos - startRemovePos + 1, out pointsOnInterval);

                // A single point with the same timestamp as the single stored point overwrites it
                // in place, and errors are not published on this path.
                if (points.Count == 1 && pointsOnInterval.Count == 1)
                    if (points[0].TimeStamp == pointsOnInterval[0].TimeStamp)
                    {
                        trendStream.Position = startRemovePos;
                        trendStream.Write(points);
                        return;
                    }

                // Passing false makes new points take precedence: stored points with equal
                // timestamps are dropped in the merge.
                List<T> newPoints = MergePointLists(points, pointsOnInterval, false);

                InsertInTrendStream(trendStream, indexBeforeFirstPoint, indexAfterLastPoint, newPoints);
            }

            PublishWriteErrors(writingErrors);
        }

        /// <summary>
        /// Удаляет данные из хранилища.
        /// </summary>
        /// <param name="startTime">Временная метка начала удаляемых  данных.</param>
        /// <param name="endTime">Временная метка окончания удаляемых  данных..</param>
        public virtual void RemoveRange(DateTime startTime, DateTime endTime)
        {
            if (Count < 1)
                return;

            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
            {
                int indexBeforeFirstPoint;
                int indexAfterLastPoint;
                // The range to remove is found like an edit range, then replaced with an empty
                // list.
                FindInterval(trendStream, startTime, endTime, out indexBeforeFirstPoint, out indexAfterLastPoint);
                InsertInTrendStream(trendStream, indexBeforeFirstPoint, indexAfterLastPoint, new List<T>(0));
            }
        }

        /// <summary>
        /// Возвращает контейнер для работы с различными хранилищами потоков.
        /// </summary>
        public ITrendStorageContainer Container
        {
            get { return StreamService; }
        }

        /// <summary>
        /// Осуществляет открытие/создание хранилища.
        /// </summary>
        public virtual void Open()
        {
            IsClosed = false;
            // Opening the stream here also loads Count, which later writes and ReplaceRange rely
            // on.
            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
                Count = trendStream.Length;
        }

        #endregion

        #region Implementation of ITrendStorage

        /// <summary>
        /// Удаляет все данные из хранилища исторических данных.
        /// </summary>
        public virtual void Clear()
        {
            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
                ClearStream(trendStream);
            m_lastPointTimeStamp = null;
            Count = 0;
        }

        #endregion

        #region Implementation of IHistoryDataStorage<T>

        /// <summary>
        /// Возвращает список временных меток начала интервалов чтения в заданном диапазоне.
        /// </summary>
        /// <param name="startTime">Временная метка начала запрошенных данных.</param>
        /// <param name="endTime">Временная метка окончания запрошенных данных.</param>
        /// <param name="count">Количество читаемых данных, если count=0 - читаются все данные.</param>
        /// <param name="includeBounds">Если <see langword="true"/>, то будут включены граничные (ключевые) точки, 
        /// если <see langword="false"/> - только точки попадающие в выборку весь интервал времени (без расширения).</param>
        /// <returns>Временные метки начала интервалов.</returns>
        public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            List<DateTime> listOfNextIntervalStartTimestamp = new List<DateTime>();

            DateTime currentStartTime = startTime;
            // The loop stops when no interval is found, a start time repeats, or the start is
            // MinValue.
            bool nextIntervalStartWhileSatCondition = true;

            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
            {
                while (nextIntervalStartWhileSatCondition)
                {
                    int fromPos;
                    int toPos;

                    bool intervalSuccesfullyGetted = HDATimeIntervalHelper.GetInterval(trendStream, currentStartTime, endTime, includeBounds, count, out fromPos, out toPos);

                    if (intervalSuccesfullyGetted)
                    {
                        trendStream.Position = fromPos;
                        IList<T> intervalStartPoint;
                        trendStream.Read(1, out intervalStartPoint);

                        if (intervalStartPoint != null && intervalStartPoint.Count > 0)
                        {
                            currentStartTime = intervalStartPoint[0].TimeStamp;

                            if (currentStartTime == DateTime.MinValue) // Крайние слева
                                nextIntervalStartWhileSatCondition = false;
                            else if (!listOfNextIntervalStartTimestamp.Contains(currentStartTime))
                                listOfNextIntervalStartTimestamp.Add(currentStartTime);
                            else
                                nextIntervalStartWhileSatCondition = false; //Если в списке временных меток уже есть такая, значит найденный интервал - последний, выходим из цикла дабы исключить зацикливание

                        }
                    }
                    else
                        nextIntervalStartWhileSatCondition = false;
                }
            }

            return listOfNextIntervalStartTimestamp;
        }

        /// <summary>
        /// Читает необработанные данные из хранилища истории.
        /// </summary>
        /// <param name="startTime">Временная метка начала запрошенных данных.</param>
        /// <param name="endTime">Временная метка окончания запрошенных данных.</param>
        /// <param name="count">Максимальное число возвращаемых значений. Должно быть больше 0.</param>
        /// <param name="includeBounds">Если <see langword="true"/>, то будут включены граничные (ключевые) точки, 
        /// если <see langword="false"/> - только точки попадающие в выборку весь интервал времени (без расширения).</param>
        /// <returns>Запрашиваемые данные.</returns>
        public virtual IList<T> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            IList<T> result;
            using (ITrendStream<T> trendStream = OpenTrendStream(ID))
            {
                int fromPos;
                int toPos;
                // An empty list is returned when the helper finds no interval for the request.
                if (!HDATimeIntervalHelper.GetInterval(trendStream, startTime, endTime, includeBounds, count, out fromPos, out toPos))
                    return new List<T>(0);
                trendStream.Position = fromPos;
                // toPos is passed as the number of points to read from fromPos.
                trendStream.Read(toPos, out result);
            }

            // A reversed request (start later than end) returns points in descending time order.
            if (startTime > endTime)
            {
                List<T> list = new List<T>(result);
                list.Reverse();
                result = list;
            }
            return result;
        }

        #endregion

        #region abstract methods

        /// <summary>
        /// Открывает поток данных в хранилище.
        /// </summary>
        /// <param name="streamId">Идентификатор потока данных.</param>
        /// <returns>Тренд, с которым работает данное хранилище истории.</returns>
        protected abstract ITrendStream<T> OpenTrendStream(string streamId);

        #endregion

        #region virtual methods

        /// <summary>
        /// Копирует хранилище истории в указанное.
        /// </summary>
        public virtual void CopyTo(HistoryDataStreamStorage<T> targetStorage)
        {
            if (Count < 1)
                return;

            // определяем число блоков по 1024 элемента
            int blocks = (int)Math.Ceiling(Count / 1024.0);
            using (ITrendStream<T> srcTrendStream = OpenTrendStream(ID))
            {
                // Points are written at the target stream's current position; the target is not
                // cleared first.
                using (ITrendStream<T> dstTrendStream = targetStorage.OpenTrendStream(targetStorage.ID))
                {
                    srcTrendStream.Position = 0;
                    IList<T> points;
                    for (int i = 0; i < blocks - 1; i++)
                    {
                        srcTrendStream.Read(1024, out points);
                        dstTrendStream.Write(points);
                    }

                    int restCount = Count - (blocks - 1) * 1024;
                    srcTrendStream.Read(restCount, out points);
                    dstTrendStream.Write(points);
                }
            }
        }

        /// <summary>
        /// Формирует идентификатор нового потока из
        /// значения идентификатора текущего потока и вспомогательного расширения.
        /// </summary>
        /// <param name="id">Base identifier.</param>
        /// <param name="extention">String to be appended to identifier.</param>
        /// <returns></returns>
        public static string GetNewStorageId(string id, string extention)
        {
            // The base ID is cut to 18 characters; for example a 25-character ID keeps its first
            // 18 before the extension is added.
            string prefix = id.Length > 18 ? id.Substring(0, 18) : id;
            string newId = prefix + extention;

            return newId;
        }

        /// <summary>
        /// Проверяет и возвращает корректные данные для потока,
        /// при этом ошибочные записи переносятся в <paramref name="errors"/>.
        /// </summary>
        protected virtual IList<T> CheckAndCorrectPoints(IList<T> points, out IList<Exception> errors)
        {
            errors = new List<Exception>();
            for (int i = 1; i < points.Count; i++)
            {
                // Points must be strictly increasing in time; equal or descending neighbours
                // reject the whole list.
                if (points[i - 1].TimeStamp >= points[i].TimeStamp)
                    throw new HistoryDataTrendException(string.Format(Strings.WrongPointList, ID));
            }
            return points;
        }


        #endregion
        private const string IdExtention = "_temp";
        private DateTime? m_lastPointTimeStamp;

        #region private methods

        private static List<T> MergePointLists(IEnumerable<T> firstList, IEnumerable<T> secondList,
                                                bool throwException)
        {
            List<T> result = new List<T>(firstList);

            foreach (T second in secondList)
            {
                DateTime pointTimeStamp = second.TimeStamp;

                // Lookup is linear for each point, so merging costs grow with the product of both
                // list sizes.
                bool isInFirst = result.Exists(item => item.TimeStamp == pointTimeStamp);

                if (!isInFirst)
                    result.Add(second);
                else
                    if (throwException)
                        throw new HistoryDataTrendException(string.Format(Strings.PointAlreadyExist, second.TimeStamp));

            }

            // The result is re-sorted by timestamp so stream order stays ascending.
            result.Sort((data1, data2) => data1.TimeStamp.CompareTo(data2.TimeStamp));

            return result;
        }

        private static void FindIntervalForEdit(ITrendStream<T> trendStream, IList<T> points, out int indexBeforeFirstPoint, out int indexAfterLastPoint)
        {
            //если поток пустой, сразу выходим так как в потоке искать нечего
            if (trendStream.Length == 0)
            {
                // For an empty stream both indices are -1, which later means "clear and write from
                // position 0".
                indexAfterLastPoint = -1;
                indexBeforeFirstPoint = -1;
                return;
            }
            //если только одна точка, находим интервал между ближайшими точками и на нем работаем
            if (points.Count == 1)
            {
                FindIntervalForPoint(trendStream, points[0].TimeStamp, out indexBeforeFirstPoint, out indexAfterLastPoint);
                return;
            }
            //если много точек находим интервал под ними и работаем с ним
            FindInterval(trendStream, points[0].TimeStamp, points[points.Count - 1].TimeStamp, out indexBeforeFirstPoint, out indexAfterLastPoint);
        }

        private static void FindIntervalForPoint(ITrendStream<T> trendStream, DateTime timeStamp, out int indexBeforeFirstPoint, out int indexAfterLastPoint)
        {
            // An exact match makes the point's own position the editable range, bounded by its
            // neighbours.
            if (trendStream.FindNearestPoint(timeStamp, true, out indexBeforeFirstPoint))
            {
                indexAfterLastPoint = indexBeforeFirstPoint < trendStream.Length - 1 ? indexBeforeFirstPoint + 1 : -1; // если последняя точка в потоке, сигнализируем об этом значением -1
                indexBeforeFirstPoint = indexBeforeFirstPoint - 1; // указатель на последнюю точку перед интервалом
            }
            else
            {
                // если индекс < 0, значит искомое значение левее первой точки и добавить точки можно в начало потока, 
                // если индекс не отрицательный, искомое значение левее индексной точки и после нее нужно добавить точки
                if (indexBeforeFirstPoint > -1)
                    indexAfterLastPoint = indexBeforeFirstPoint < trendStream.Length - 1 ? indexBeforeFirstPoint + 1 : -1; // если последняя точка в потоке, сигнализируем об этом значением -1
                else
                    indexAfterLastPoint = 0;
            }
        }

        private static void FindInterval(ITrendStream<T> trendStream, DateTime startTime, DateTime endTime, out int indexBeforeFirstPoint, out int indexAfterLastPoint)
        {
            // Если в потоке нет точки, равной startItem, такого индекса pos1, что: для всех i<=pos1: ts[i] <= startTime, для всех i=pos1+1..n-1: ts[i]>startTime;
            // индекс pos2, что: для всех i <= pos2: ts[i] < endTime, для всех i = pos2 + 1 .. n - 1: ts[i] >= endTime;
            if (trendStream.FindNearestPoint(startTime, true, out indexBeforeFirstPoint))
                indexBeforeFirstPoint = indexBeforeFirstPoint - 1;
            // Если в потоке есть точка, равная startTime, то:
            // индекс pos1, что: для всех i <= pos1: ts[i] < startTime, для всех i = pos1 + 1 .. n - 1: ts[i] >= startTime;
            // индекс pos2, что: для всех i <= pos2: ts[i] <= endTime, для всех i = pos2 + 1 .. n - 1: ts[i] > endTime;
            if (trendStream.FindNearestPoint(endTime, false, out indexAfterLastPoint))
                indexAfterLastPoint = indexAfterLastPoint < trendStream.Length - 1 ? indexAfterLastPoint + 1 : -1; // если точка вне интервала, сигнализируем об этом значением -1

        }

        private void InsertInTrendStream(ITrendStream<T> trendStream, int indexBeforFirstPoint, int indexAfterLastPoint, IList<T> points)
        {
            //если поток был полностью пустой, просто добавляем в конец потока все новые значения
            if (indexBeforFirstPoint == -1 && indexAfterLastPoint == -1)
            {
                // Если в потоке есть данные стираем их
                if (trendStream.Length > 0)
                    ClearStream(trendStream);

                AddOrReplacePointsInStream(trendStream, points, 0);
                m_lastPointTimeStamp = null; //Сбрасываем кеширование
                return;
            }

            if (points.Count == 0)
            {
                // Removing nothing at either end of the stream means there is nothing to change.
                if (indexAfterLastPoint == 0
                    || indexBeforFirstPoint == trendStream.Length - 1)
                    return;
            }

            int pointsToRemove = GetPointsCountOnInterval(indexBeforFirstPoint, indexAfterLastPoint, trendStream.Length);

            // When the range runs to the end, the tail is rewritten in place and trimmed if fewer
            // points remain.
            if (indexBeforFirstPoint > -1 && indexAfterLastPoint == -1)
            {
                if (points.Count < pointsToRemove)
                {
                    // Example: 5 points to remove and 2 to write leaves 3 points trimmed from the
                    // end before the overwrite.
                    trendStream.Seek(-(pointsToRemove - points.Count), SeekOrigin.End);
                    trendStream.Trim(); // удаляем оставшиеся точки
                }
                AddOrReplacePointsInStream(trendStream, points, indexBeforFirstPoint + 1);
            }
            else
            {
                // An edit in the middle rebuilds the stream through the temporary stream.
                InsertPointsInStream(trendStream, points, indexBeforFirstPoint, indexAfterLastPoint);
            }

            // The cached last timestamp is reset since the tail may have changed.
            m_lastPointTimeStamp = null; //Сбрасываем кеширование
        }

        private static int GetPointsCountOnInterval(int indexBeforFirstPoint, int indexAfterLastPoint, int count)
        {
            // The assignments to the parameters have no effect for the caller; only the returned
            // count is used.
            int startPosition = indexBeforFirstPoint = indexBeforFirstPoint + 1;
            int endPosition = indexAfterLastPoint <= -1 ? count - 1 : indexAfterLastPoint - 1;
            indexAfterLastPoint = endPosition;

            // Example: before-index 2, after-index 6 gives positions 3 to 5, so 3 points.
            return endPosition - startPosition + 1;
        }

        private void AddOrReplacePointsInStream(ITrendStream<T> trendStream, IList<T> points, int startPosition)
        {
            trendStream.Seek(startPosition, SeekOrigin.Begin);
            trendStream.Write(points);
            Count = trendStream.Length;
        }

        private void InsertPointsInStream(ITrendStream<T> trendStream, IList<T> points, int indexBeforFirstPoint, int indexAfterLastPoint)
        {
            using (ITrendStream<T> tmpTrendStream = OpenTrendStream(TempTrendStreamId))
            {
                // копируем исходный поток до начала интервала вставки
                trendStream.Seek(0, SeekOrigin.Begin);
                if (indexBeforFirstPoint > -1)
                    trendStream.CopyTo(tmpTrendStream, indexBeforFirstPoint + 1);

                tmpTrendStream.Write(points); // допись данных

                trendStream.Seek(indexAfterLastPoint, SeekOrigin.Begin); // переходим на точку интервала
                // Points from indexAfterLastPoint to the end are copied after the new ones.
                trendStream.CopyTo(tmpTrendStream, trendStream.Length - indexAfterLastPoint);

                Count = tmpTrendStream.Length;
            }

            // удаляем исходный поток и ставим временный на его место
            trendStream.Dispose();
            StreamService.DeleteStream(ID);
            // The temporary stream takes the storage ID, so the next edit can reuse the temporary
            // name.
            StreamService.RenameStream(TempTrendStreamId, ID);
        }

        #endregion


        #region helpers

        private bool TryGetPoints(ref IList<T> points, out IList<Exception> errors)
        {
            // An empty input returns false with no errors, so callers write nothing.
            if (points.Count < 1)
            {
                errors = new List<Exception>(0);
                return false;
            }

            points = CheckAndCorrectPoints(points, out errors);
            // If every point was rejected and errors exist, they are raised together at once.
            if (points.Count < 1)
            {
                if (errors.Count > 0)
                    throw new CompoundException(string.Format(Strings.WrongPointList, ID), errors);
                return false;
            }

            return true;
        }

        private void PublishWriteErrors(ICollection<Exception> errors)
        {
            // All collected errors are raised together in one exception.
            if (errors.Count > 0)
                throw new CompoundException(string.Format(Strings.WritePointsListError, ID), errors);
        }

        private static void ClearStream(ITrendStream<T> trendStream)
        {
            // Trimming at position 0 empties the stream.
            trendStream.Position = 0;
            trendStream.Trim();
        }

        #endregion

    }
}

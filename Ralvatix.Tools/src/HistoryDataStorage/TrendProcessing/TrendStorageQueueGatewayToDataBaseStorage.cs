using System;
using System.Collections.Generic;
using System.Threading;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing
{
				public sealed class TrendStorageQueueGatewayToDataBaseStorage<T> : IHistoryDataStorageGateway<T>
								where T : struct, ITimed
				{
								private readonly IHistoryDataStorage<T> m_storage;
								private readonly TrendStorageTasksQueue m_storageTasksQueue;

								/// <summary>
								/// Добавляет массив данных в хранилище, игнорируя совпадения по времени
								/// </summary>
								/// <param name="points">Данные для добавления</param>
								public void AppendRange(IList<T> points)
								{
												AppendRangeToStorageTask<T> task = new AppendRangeToStorageTask<T>(m_storage, points);
												m_storageTasksQueue.EnqueueTask(task);
								}

								/// <summary>
								/// Добавляет массив данных в хранилище не затирая исходные точки с такими же метками времени
								/// </summary>
								/// <param name="points">Данные для добавления</param>
								public void InsertRange(IList<T> points)
								{
												InsertDataInStorageTask<T> task = new InsertDataInStorageTask<T>(m_storage, points);
												m_storageTasksQueue.EnqueueTask(task);
								}

								/// <summary>
								/// Добавляет массив данных в хранилище заменяя исходные точки с такими же метками времени
								/// </summary>
								/// <param name="points">Данные для добавления</param>
								public void ReplaceRange(IList<T> points)
								{
												ReplaceDataInStorageTask<T> task = new ReplaceDataInStorageTask<T>(m_storage, points);
												m_storageTasksQueue.EnqueueTask(task);
								}

								/// <summary>
								/// Добавляет массив данных в хранилище заменяя или игнорируя исходные точки с такими же метками времени
								/// </summary>
								/// <param name="points">Данные для добавления</param>
								public void InsertReplaceRange(IList<T> points)
								{
												InsertReplaceDataInStorageTask<T> task = new InsertReplaceDataInStorageTask<T>(m_storage, points);
												m_storageTasksQueue.EnqueueTask(task);
								}

								/// <summary>
								/// Удаление данных в заданном диапазоне из хранилища
								/// </summary>
								/// <param name="startTime">Начало времени удаления</param>
								/// <param name="endTime">Конец времени удаления</param>
								public void RemoveRange(DateTime startTime, DateTime endTime)
								{
												RemoveDataFromStorageTask<T> task = new RemoveDataFromStorageTask<T>(m_storage, startTime, endTime);
												m_storageTasksQueue.EnqueueTask(task);
								}

								/// <summary>
								/// Асинхронное чтение данных из хранилища за указанный интервал
								/// </summary>
								/// <param name="startTime">Время начала</param>
								/// <param name="endTime">Время конца</param>
								/// <param name="count">Количество данных</param>
								/// <param name="includeBounds">Включить граничные значения</param>
								/// <param name="callback">Метод обратного вызова</param>
								/// <param name="state">Пользовательский параметр</param>
								/// <returns>Асинхронный результат выполнения запроса</returns>
								public IAsyncResult BeginReadRaw(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds, AsyncCallback callback, Object state)
								{
												ReadFromStorageTask<T> task = new ReadFromStorageTask<T>(m_storage, startTime, endTime, count, includeBounds);
												task.CallbackMethod = callback;
												task.AsyncState = state;
												m_storageTasksQueue.EnqueueTask(task);

												return task;
								}

								/// <summary>
								/// Завершение паказчного чтения данных из хранилища
								/// </summary>
								/// <param name="result">Ссылка на результат</param>
								/// <returns>Список полученных данных</returns>
								public IList<T> EndReadRaw(IAsyncResult result)
								{
												ReadFromStorageTask<T> readTask = result as ReadFromStorageTask<T>;
												if (readTask == null)
												{
																throw new ArgumentException(Strings.WrongAsyncResultArg);
												}

												SafeWait(result);
												var t = readTask.HistoryData;
												return t;
								}

								/// <summary>
								/// Очищает хранилище по сути удаляя его
								/// </summary>
								public void Clear()
								{
												ClearStorageTask<T> task = new ClearStorageTask<T>(m_storage);
												m_storageTasksQueue.EnqueueTask(task);
								}

								/// <summary>
								/// Создание коннектора очереди задач с конкретным хранилищем
								/// </summary>
								/// <param name="trendStorage"></param>
								/// <param name="taskQueue"></param>
								public TrendStorageQueueGatewayToDataBaseStorage(IHistoryDataStorage<T> trendStorage, TrendStorageTasksQueue taskQueue)
								{
												Constraints.CheckNotNull(trendStorage, "storage");
												Constraints.CheckNotNull(taskQueue, "taskQueue");

												m_storage = trendStorage;
												m_storageTasksQueue = taskQueue;
								}

								/// <summary>
								/// Удаляет хранилище принудительно
								/// </summary>
								public void Dispose()
								{
												DisposeStorageTask<T> task = new DisposeStorageTask<T>(m_storage);
												m_storageTasksQueue.EnqueueTask(task);

												SafeWait(task);
								}

								/// <summary>
								/// Чтение данных из хранилища за указанный интервал
								/// </summary>
								/// <param name="startTime">Время начала</param>
								/// <param name="endTime">Время конца</param>
								/// <param name="count">Количество данных</param>
								/// <param name="includeBounds">Включить граничные значения</param>
								/// <returns></returns>
								public IList<T> ReadRaw(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds)
								{
												ReadFromStorageTask<T> task = new ReadFromStorageTask<T>(m_storage, startTime, endTime, count, includeBounds);
												m_storageTasksQueue.EnqueueTask(task);
												SafeWait(task);

												return task.HistoryData;
								}

								public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, Int32 count, Boolean includeBounds)
								{
												var task = new NextIntervalStartTimeStampTask<T>(m_storage, startTime, endTime, count, includeBounds);
												m_storageTasksQueue.EnqueueTask(task);
												SafeWait(task);

												return task.NextStartPointTimestamp;
								}

								public IAsyncResult BeginInsertRange(IList<T> points, AsyncCallback callback, Object state)
								{
												InsertDataInStorageTask<T> task = new InsertDataInStorageTask<T>(m_storage, points);
												task.CallbackMethod = callback;
												task.AsyncState = state;
												m_storageTasksQueue.EnqueueTask(task);

												return task;
								}

								public void EndInsertRange(IAsyncResult result)
								{
												SafeWait(result);
								}

								public IAsyncResult BeginReplaceRange(IList<T> points, AsyncCallback callback, Object state)
								{
												ReplaceDataInStorageTask<T> task = new ReplaceDataInStorageTask<T>(m_storage, points);
												task.CallbackMethod = callback;
												task.AsyncState = state;
												m_storageTasksQueue.EnqueueTask(task);

												return task;
								}

								public void EndReplaceRange(IAsyncResult result)
								{
												SafeWait(result);
								}

								public IAsyncResult BeginInsertReplaceRange(IList<T> points, AsyncCallback callback, Object state)
								{
												InsertReplaceDataInStorageTask<T> task = new InsertReplaceDataInStorageTask<T>(m_storage, points);
												task.CallbackMethod = callback;
												task.AsyncState = state;
												m_storageTasksQueue.EnqueueTask(task);

												return task;
								}

								public void EndInsertReplaceRange(IAsyncResult result)
								{
												SafeWait(result);
								}

								public IAsyncResult BeginRemoveRange(DateTime startTime, DateTime endTime, AsyncCallback callback, Object state)
								{
												RemoveDataFromStorageTask<T> task = new RemoveDataFromStorageTask<T>(m_storage, startTime, endTime);
												task.CallbackMethod = callback;
												task.AsyncState = state;
												m_storageTasksQueue.EnqueueTask(task);

												return task;
								}

								public void EndRemoveRange(IAsyncResult result)
								{
												SafeWait(result);
								}

								private static void SafeWait(IAsyncResult result)
								{
												using (WaitHandle handle = result.AsyncWaitHandle)
												{
																handle.WaitOne();
												}
								}
				}
}

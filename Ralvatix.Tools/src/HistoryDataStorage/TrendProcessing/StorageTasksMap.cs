/*
 * Keeps task queues keyed by string id. Each new queue gets the next list index, and a dictionary
 * records the id for that index. Enumeration walks the list in creation order and pairs each queue
 * with its id. GetMapSizeInfo totals the non-empty queues, their tasks and their points. A null id
 * creates no queue and only raises ContainsNullQueue, which Count reports as one queue when no
 * named queue exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing
{
    internal sealed class StorageTasksMap : IEnumerable<KeyValuePair<string, Queue<IStorageTask>>>
    {
        /// <summary>
        /// A queue's position in this list is the key used in m_storageToQueue.
        /// </summary>
        private readonly List<Queue<IStorageTask>> m_taskQueuesList;
        private readonly Dictionary<int, string> m_storageToQueue;

        public StorageTasksMap()
        {
						m_taskQueuesList = new List<Queue<IStorageTask>>();
						m_storageToQueue = new Dictionary<int, string>();
            ContainsNullQueue = false;
        }

        public int Count
        {
            get
            {
                var count = m_taskQueuesList.Count;
                // Example: if only AddQueue(null) was called, the list is empty but Count is 1;
                // once any named queue exists, the null one is not counted.
                if (count == 0 && ContainsNullQueue)
                {
                    return 1;
                }
                return count;
            }
        }

        public bool ContainsNullQueue { get; private set; }

        public bool TryGetQueue(string id, out Queue<IStorageTask> queue)
        {
					// Linear scan over the ids. AddQueue does not reject duplicate ids, and a null
					// id never matches because none is stored.
					foreach (var pair in m_storageToQueue)
					{
							if (pair.Value == id)
							{
									queue = m_taskQueuesList[pair.Key];
									return true;
							}
					}

					queue = null;
					return false;
        }

        public Queue<IStorageTask> AddQueue(string id)
        {
            if (id == null)
            {
                ContainsNullQueue = true;
                return null;
            }

            var queue = new Queue<IStorageTask>();
            m_taskQueuesList.Add(queue);
            // The key is the index just used, e.g. 0 for the first queue.
            m_storageToQueue.Add(m_taskQueuesList.Count-1, id);

            return queue;
        }

        public IEnumerator<KeyValuePair<string, Queue<IStorageTask>>> GetEnumerator()
        {
					for (int i = 0; i < m_taskQueuesList.Count; i++)
					{
							yield return new KeyValuePair<String, Queue<IStorageTask>>(m_storageToQueue[i], m_taskQueuesList[i]);
					}
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void GetMapSizeInfo(out int queueCount, out int tasksCount, out int pointsCount)
        {
            queueCount = 0;
            tasksCount = 0;
            pointsCount = 0;

            foreach (var queue in m_taskQueuesList)
            {
                // Empty queues are left out of all three totals.
                if (queue.Count > 0)
                {
                    queueCount++;
                    tasksCount += queue.Count;
                    foreach (var task in queue)
                    {
                        pointsCount += task.PointsCount;
                    }
                }
            }
        }
    }
}

/*
 * Keeps a per-tag queue of data points, part of which can be moved ("frozen") into an external
 * cache reached through WTMirrorStorage.ComponentInfo and keyed by cache path, project ID and tag
 * ID. Every touch of the in-memory queue is guarded by the spin flag _nSinc, taken with
 * Interlocked.Exchange and released in a finally block. The cache-level operations (ClearContent,
 * Freeze, PackFreezedData, GetQueueValues) also lock the instance. IsFreezed and CountInSwap
 * record how many points sit in the cache. GetQueueValues reads cached points first and memory
 * after, so points frozen earlier come out before points queued later.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD.Components.InputsOutputs
{
    public class СDataQueue
    {
        /// <summary>
        /// Spin flag: 0 means free, 1 means held. Holders yield with Thread.Sleep(0) until it drops
        /// back to 0. The flag is not reentrant, so code that holds it must not call another method
        /// that takes it, or it spins forever; ReadPoints uses m_cQueue directly for that reason.
        /// </summary>
        private Int32 _nSinc;
        public void ClearContent(String path, Guid projectID, Guid tagID)
        {
            lock (this)
            {
                // ClearContent holds both the instance lock and the spin flag. Each point is
                // killed before the queue is emptied.
                while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                    Thread.Sleep(0);

                try
                {
                    foreach (SDataPoint point in m_cQueue)
                        point.Kill();
                    m_cQueue.Clear();
                }
                finally
                {
                    Interlocked.Exchange(ref _nSinc, 0);
                }

                // The cache entry is removed only when the queue is frozen, after the spin flag
                // has been released. The swap count is reset along with it.
                if (IsFreezed)
                {
                    IsFreezed = false;
                    CountInSwap = 0;
                    global::OBRETIX.Tools.WTMirrorStorage.ComponentInfo.RemoveCash(path, projectID, tagID);
                }
            }
        }

        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException on an empty queue. The finally block
        /// still releases the flag in that case.
        /// </summary>
        public void Dequeue(out SDataPoint pData)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                pData = m_cQueue.Dequeue();
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }

        public void Enqueue(SDataPoint pData)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                m_cQueue.Enqueue(pData);
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }

        /// <summary>
        /// Пуста ли очередь?
        /// </summary>
        /// <returns>Пуста ли очередь?</returns>
        public bool IsEmpty()
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                // While the queue is frozen, cached points count as queued. For example, 3 points
                // in memory and 5 in swap make IsEmpty false and PointsInQueue 8.
                return !_isSwapData ? (m_cQueue.Count == 0) : (m_cQueue.Count + _nCountInSwap == 0);
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }

        /// <summary>
        /// Получение количества точек в очереди
        /// </summary>
        public int PointsInQueue
        {
            get
            {
                while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                    Thread.Sleep(0);

                try
                {
                    return !_isSwapData ? m_cQueue.Count : m_cQueue.Count + _nCountInSwap;
                }
                finally
                {
                    Interlocked.Exchange(ref _nSinc, 0);
                }
            }
        }
        /// <summary>
        /// Получение количества точек в очереди
        /// </summary>
        public int PointsNumberInQueue
        {
            get
            {
                while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                    Thread.Sleep(0);

                try
                {
                    // Counts in-memory points only. Freeze relies on this to decide whether there
                    // is anything to move.
                    return m_cQueue.Count;
                }
                finally
                {
                    Interlocked.Exchange(ref _nSinc, 0);
                }
            }
        }

        /// <summary>
        /// Serialises only the in-memory points, each saving itself through the XmlWriter that
        /// XMLDict.WriteXML supplies. Cached points are not included.
        /// </summary>
        public void DampContent(out String pData)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                pData = XMLDict.WriteXML((xwriter) =>
                {
                    foreach (SDataPoint point in m_cQueue)
                        point.Save(xwriter);
                });
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }

        /// <summary>
        /// Очереди
        /// </summary>
        private Queue<SDataPoint> m_cQueue = new Queue<SDataPoint>();

        /// <summary>
        /// Appends to the existing queue rather than replacing it. Only child nodes of a top-level
        /// element named RootEntry are loaded. A null or empty string returns inside the try block,
        /// so the flag is still released.
        /// </summary>
        public void RestoreContent(String pData)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                if (String.IsNullOrEmpty(pData)) return;
                System.Xml.XmlDocument index = new System.Xml.XmlDocument();
                // With no resolver set, external resources referenced by the XML are not fetched.
                index.XmlResolver = null;
                index.LoadXml(pData);
                SDataPoint dataPoint;
                foreach (System.Xml.XmlNode node in index)
                {
                    if (node.Name == "RootEntry")
                        foreach (System.Xml.XmlNode child in node)
                        {
                            dataPoint = new SDataPoint();
                            dataPoint.Load(child);
                            m_cQueue.Enqueue(dataPoint);
                        }
                }
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }


        /// <summary>
        /// Returns a snapshot in queue order and empties the queue only when bRemove is true.
        /// </summary>
        public SDataPoint[] SwapData(Boolean bRemove)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                SDataPoint[] pData = m_cQueue.ToArray();
                if (bRemove)
                    m_cQueue.Clear();
                return pData;
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }

        /// <summary>
        /// The restored points go ahead of whatever is queued now: a queue [c,d] restored with
        /// [a,b] becomes [a,b,c,d]. Null or empty input returns before the flag is taken.
        /// </summary>
        public void RestoreFromSwap(SDataPoint[] pts)
        {
            if (pts == null || pts.Length == 0)
                return;

            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                if (m_cQueue.Count > 0)
                {
                    SDataPoint[] cData = m_cQueue.ToArray();
                    m_cQueue.Clear();
                    m_cQueue = new Queue<SDataPoint>(pts);
                    for (int i = 0; i < cData.Length; i++)
                        m_cQueue.Enqueue(cData[i]);
                }
                else
                    m_cQueue = new Queue<SDataPoint>(pts);
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }

        /// <summary>
        /// The requested count is clamped to what is in memory. For example, asking for 10 with 4
        /// queued returns 4. Zero returns an empty array without taking the flag.
        /// </summary>
        internal SDataPoint[] ReadPoints(int nCount)
        {
            if (nCount == 0)
                return new SDataPoint[0];

            List<SDataPoint> pts = new List<SDataPoint>();
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);

            try
            {
                if (nCount > m_cQueue.Count)
                    nCount = m_cQueue.Count;
                for (int i = 0; i < nCount; i++)
                    pts.Add(m_cQueue.Dequeue());

                return pts.ToArray();
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }

        /// <summary>
        /// These swap fields are read and written without the spin flag. Their consistency comes
        /// only from the instance lock taken by the cache-level methods.
        /// </summary>
        Boolean _isSwapData;
        internal Boolean IsFreezed
        {
            get { return _isSwapData; }
            set { _isSwapData = value; }
        }
        Int32 _nCountInSwap;
        internal Int32 CountInSwap
        {
            get { return _nCountInSwap; }
            set { _nCountInSwap = value; }
        }
        public void Freeze(String path, Guid projectID, Guid tagID)
        {
            // The emptiness check runs before the lock is taken. Points queued between the check
            // and SwapData are still moved.
            if (PointsNumberInQueue > 0)
            {
                lock (this)
                {
                    // The points are removed from memory before the cache write; if AddPoint
                    // throws they are put back in memory.
                    SDataPoint[] pts = SwapData(true);
                    try
                    {
                        try
                        {
                            global::OBRETIX.Tools.WTMirrorStorage.ComponentInfo.AddPoint(path, projectID, tagID, pts);

                            // The swap count accumulates over freezes: freezing 4 points and later
                            // 3 gives CountInSwap 7.
                            CountInSwap += pts.Length;
                            IsFreezed = true;
                        }
                        catch
                        {
                            // On failure the points go back to memory, ahead of points queued
                            // meanwhile, and are not killed; the exception is passed on.
                            RestoreFromSwap(pts);
                            pts = new SDataPoint[0];
                            throw;
                        }
                    }
                    finally
                    {
                        // The points written to the cache are killed, so the array must not be
                        // used afterwards.
                        foreach (SDataPoint o in pts)
                            o.Kill();
                    }
                }
            }
        }

        /// <summary>Метод для компактификации замороженных данных
        /// </summary>
        public void PackFreezedData(String path, Guid projectID, Guid tagID)
        {
            // The store returns the count after compaction, and that value replaces CountInSwap.
            if (CountInSwap > 0)
            {
                lock (this)
                {
                    CountInSwap = global::OBRETIX.Tools.WTMirrorStorage.ComponentInfo.PackFreezedData(path, projectID, tagID);
                }
            }
        }

        /// <summary>
        /// Worked case: count 10, CountInSwap 6, and the store returns 6. CountInSwap drops to 0
        /// and IsFreezed clears, then ReadPoints(4) adds memory points for 10 in total. With count
        /// 0, only what the store returns is given back, because ReadPoints(0) is empty.
        /// </summary>
        public SDataPoint[] GetQueueValues(String path, Guid projectID, Guid tagID, Int32 count)
        {
            if (CountInSwap > 0)
            {
                lock (this)
                {
                    SDataPoint[] pts;
                    try
                    {
                        pts = global::OBRETIX.Tools.WTMirrorStorage.ComponentInfo.GetPoints(path, projectID, tagID, count);
                    }
                    catch 
                    {
                        // If the cache read fails, the queue is marked unfrozen with a zero count
                        // before the exception is rethrown. The cache entry itself is left in
                        // place.
                        CountInSwap = 0;
                        IsFreezed = false;
                        throw;
                    }

                    if (pts != null)
                    {
                        CountInSwap -= pts.Length;
                        if (CountInSwap <= 0)
                        {
                            IsFreezed = false;
                            CountInSwap = 0;
                        }

                        if (pts.Length < count || count == 0)
                        {
                            SDataPoint[] bufs = ReadPoints(count == 0 ? 0 : count - pts.Length);
                            if (bufs == null || bufs.Length == 0)
                                return pts;

                            List<SDataPoint> _pts = new List<SDataPoint>(pts);
                            _pts.AddRange(bufs);
                            return _pts.ToArray();
                        }

                        return pts;
                    }

                    // A null result from the store is treated as an empty cache. Swap state is
                    // reset and reading falls through to memory.
                    CountInSwap = 0;
                    IsFreezed = false;
                }
            }

            // When nothing is in swap, points come from memory alone, up to count.
            return ReadPoints(count);
        }
    }
}

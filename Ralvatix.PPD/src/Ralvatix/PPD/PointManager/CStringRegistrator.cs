/*
 * A process-wide pool of strings addressed by integer position. AllocString hands out a free
 * position, reusing released ones before growing the list, and ReleaseString returns a position
 * for reuse. SetString and GetString access the slot in between. Each method guards the list with
 * a spin lock on _nSinc. nCluster is set to 0 by AllocString and is otherwise ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ralvatix.PPD.PointManager
{
    class CStringRegistrator
    {
        public static readonly CStringRegistrator Instance = new CStringRegistrator();

        List<string> m_sStrList = new List<string>(StringStep);
        int m_nPosition = 0;
        const int StringStep = 10;
        Stack<int> m_pReleased = new Stack<int>();

        int _nSinc = 0;

        public void AllocString(ref int nPos, ref int nCluster)
        {
            // Exchange returns the previous value, so the loop spins, yielding with Sleep(0),
            // until it is the caller that changed 0 to 1. The lock is not reentrant, so calling
            // another method of this class while holding it would spin forever.
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);
            try
            {
                nCluster = 0;
                // Released positions are reused last-in, first-out and reset to empty. For
                // example, releasing 3 and then 7 makes the next two allocations return 7 and then
                // 3.
                if (m_pReleased.Count > 0)
                {
                    nPos = m_pReleased.Pop();
                    m_sStrList[nPos] = string.Empty;
                }
                else
                {
                    nPos = this.m_nPosition;
                    this.m_nPosition++;
                    if (this.m_nPosition == m_sStrList.Count)
                        this.m_sStrList.Capacity = this.m_sStrList.Count + StringStep;
                    this.m_sStrList.Add(string.Empty);
                }
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }
        public void ReleaseString(int nPos, int nCluster)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);
            try
            {
                // There is no duplicate check, so releasing the same position twice puts it on the
                // stack twice, and two later allocations receive the same slot.
                m_pReleased.Push(nPos);
                this.m_sStrList[nPos] = string.Empty;
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }
        public void SetString(int nPos, int nCluster, string sStr)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);
            try
            {
                this.m_sStrList[nPos] = sStr;
            }
            catch (Exception ex)
            {
                // Wraps an out-of-range write, adding the index and the count of positions ever
                // handed out.
                throw new Exception("Index = " + nPos + " From = " + m_nPosition, ex);
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }
        public string GetString(int nPos, int nCluster)
        {
            while (Interlocked.Exchange(ref _nSinc, 1) == 1)
                Thread.Sleep(0);
            try
            {
                return this.m_sStrList[nPos];
            }
            finally
            {
                Interlocked.Exchange(ref _nSinc, 0);
            }
        }
        private CStringRegistrator()
        {
        }

        internal int GetTotalVariantUse()
        {
            // In-use count is positions ever handed out minus those waiting for reuse. For
            // example, 5 allocated and 2 released gives 3.
            return m_nPosition - m_pReleased.Count;
        }
    }
}

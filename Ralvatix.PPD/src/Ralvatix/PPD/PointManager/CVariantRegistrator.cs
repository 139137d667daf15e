/*
 * Keeps value slots for data points in growable pools of fixed size and hands out global indices
 * to them. Callers allocate single slots or linked lists of slots, read or change a slot by index
 * or by walking a list from its head, and give slots back for reuse. Lists are chained through
 * each slot's m_nNextPoint, which holds the next global index or -1 at the end. Released slots go
 * onto a per-pool free stack and are handed out again before any never-used slot.
 */
using System.Collections.Generic;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD.PointManager
{
    /// <summary>
    /// Values live in pools of 65536 slots; a global index is pool*65536+slot, e.g. 131077 is pool
    /// 2 slot 5.
    /// </summary>
    internal class CVariantRegistrator
    {
        /// <summary>
        /// The single shared registrator; every caller in the process works on the same pools.
        /// </summary>
        public static readonly CVariantRegistrator Instance = new CVariantRegistrator();

        private readonly List<CVariantPool> m_pPools = new List<CVariantPool>();
        private CVariantRegistrator()
        {
            // Pool 0 always exists, so the first allocation needs no new pool.
            m_pPools.Add(new CVariantPool());
        }

        /// <summary>
        /// Allocates nCount slots chained through m_nNextPoint and returns the first index, or -1
        /// for a count of zero; func gets the attribute number, the global index and the slot.
        /// </summary>
        public int AllocVariantList(int nCount, SetNumberValueDelegate func)
        {
            // Stays -1 when nCount is zero, which is what the caller gets back in that case.
            int nRes = -1;
            int nPoolPos;
            int nLoc;
            int nIndCurr;
            int nLocCurr = nRes;
            int nIndPrev = nRes;
            nIndCurr = nRes;

            for (int i = 0; i < nCount; i++)
            {
                nPoolPos = -1;
                nLoc = -1;
                lock (this)
                for (int j = 0; j < m_pPools.Count; j++)
                {
                    // Pools are tried in order, so lower pools fill before higher ones are used.
                    if (this.m_pPools[j].GetFree(ref nLoc))
                    {
                        nPoolPos = j;
                        break;
                    }
                }
                if (nPoolPos == -1)
                {
                    // A pool added here is appended, so all earlier global indices stay valid.
                    lock (this)
                    {
                        CVariantPool pool = new CVariantPool();
                        pool.GetFree(ref nLoc);
                        m_pPools.Add(pool);
                        // The pool was just appended, so this is the last position, Count-1.
                        nPoolPos = m_pPools.IndexOf(pool);
                    }
                }
                if (i == 0)
                {
                    // For example, pool 1 slot 4 gives 1*65536+4 = 65540.
                    nRes = nPoolPos * CVariantPool.m_nPoolSize + nLoc;
                    nIndCurr = nRes;
                }
                else
                {
                    nIndCurr = nPoolPos * CVariantPool.m_nPoolSize + nLoc;
                    // nIndPrev holds the previous pool number, not a global index, paired with
                    // nLocCurr as the slot inside it.
                    this.m_pPools[nIndPrev].m_pArray[nLocCurr].m_nNextPoint = nIndCurr;
                }
                // Remembered so the next slot can be linked from this one.
                nIndPrev = nPoolPos;
                nLocCurr = nLoc;
                this.m_pPools[nPoolPos].m_pArray[nLoc].m_debugPtListNumber = i;
                // The callback gets the slot by ref, so what it writes lands in the pool.
                func(i, nIndCurr, ref this.m_pPools[nPoolPos].m_pArray[nLoc]);
            }
            return nRes;
        }
        /// <summary>
        /// Puts a single free slot's global index into nPos, adding a new pool when every existing
        /// one is full; the slot is not linked to anything.
        /// </summary>
        public void AllocVariant(ref int nPos)
        {
            int nCluster;
            lock (this)
            for (int i = 0; i < m_pPools.Count; i++)
            {
                if (m_pPools[i].GetFree(ref nPos))
                {
                    // The pool's local slot becomes global by adding i*65536.
                    nPos = nPos + i * CVariantPool.m_nPoolSize;
                    return;
                }
            }
            CVariantPool pool;
            lock (this)
            {
                pool = new CVariantPool();
                pool.GetFree(ref nPos);
                m_pPools.Add(pool);
                nCluster = m_pPools.IndexOf(pool);
            }
            nPos = nPos + nCluster * CVariantPool.m_nPoolSize;
        }
        public void ReleaseVariant(int nPos)
        {
            // Splits a global index, e.g. 65540 gives pool 1 and slot 4.
            int nCluster = nPos / CVariantPool.m_nPoolSize;
            nPos = nPos - nCluster * CVariantPool.m_nPoolSize;
            // Only this one slot is freed; other slots of a list must be released by their own
            // indices.
            m_pPools[nCluster].ReleaseVariant(nPos);
        }

        /// <summary>
        /// Reads a slot directly by its global index, with no list walk.
        /// </summary>
        public SimpleTypeUnion GetValue(int nPos)
        {
            int nCluster = nPos / CVariantPool.m_nPoolSize;
            nPos = nPos - nCluster * CVariantPool.m_nPoolSize;
            return m_pPools[nCluster].m_pArray[nPos];
        }

        /// <summary>
        /// Walks nPos links from nStart; throws when the chain ends before reaching the requested
        /// attribute.
        /// </summary>
        public SimpleTypeUnion GetValue(int nStart, int nPos)
        {
            int nCluster;
            do
            {
                // The split happens on every pass, so the slot returned below belongs to the pool
                // found in the last pass.
                nCluster = nStart / CVariantPool.m_nPoolSize;
                nStart = nStart - nCluster * CVariantPool.m_nPoolSize;
                if (nPos == 0)
                    break;
                // Example with nPos 2: the first pass moves to the second element, the second pass
                // to the third, and the third pass stops at nPos 0.
                nStart = m_pPools[nCluster].m_pArray[nStart].m_nNextPoint;
                if (nStart == -1)
                    throw new System.ArgumentException("Invalid attribute number");
                nPos--;
            }
            while (nPos >= 0);
            return m_pPools[nCluster].m_pArray[nStart];
        }
        /// <summary>
        /// Walks the list the same way as GetValue and then lets func change the target slot in
        /// place by ref.
        /// </summary>
        public void SetValue(int nStart, int nPos, SetValueDelegate func)
        {
            do
            {
                int nCluster = nStart / CVariantPool.m_nPoolSize;
                nStart = nStart - nCluster * CVariantPool.m_nPoolSize;
                if (nPos == 0)
                {
                    func(ref m_pPools[nCluster].m_pArray[nStart]);
                    return;
                }
                nStart = m_pPools[nCluster].m_pArray[nStart].m_nNextPoint;
                if (nStart == -1)
                    throw new System.ArgumentException("Invalid attribute number");
                nPos--;
            }
            while (nPos >= 0);
        }
        /// <summary>
        /// Changes the slot at a global index in place, with no list walk.
        /// </summary>
        public void SetValue(int nPos, SetValueDelegate func)
        {
            int nCluster = nPos / CVariantPool.m_nPoolSize;
            nPos = nPos - nCluster * CVariantPool.m_nPoolSize;
            func(ref m_pPools[nCluster].m_pArray[nPos]);
        }

        /// <summary>
        /// Scans every slot of every pool, so the cost grows with pool count times 65536.
        /// </summary>
        internal int GetTotalVariantUse()
        {
            int nRes = 0;
            for (int i = 0; i < m_pPools.Count; i++)
                for (int k = 0; k < CVariantPool.m_nPoolSize; k++)
                    nRes += m_pPools[i].m_pArray[k].m_nIsUsed;
            return nRes;
        }

        private class CVariantPool
        {
            /// <summary>
            /// 0x10000 is 65536 slots per pool.
            /// </summary>
            public const int m_nPoolSize = 0x10000;
            public SimpleTypeUnion[] m_pArray = new SimpleTypeUnion[m_nPoolSize];
            /// <summary>
            /// Slots below this count have been handed out at least once; slots above it have never
            /// been used.
            /// </summary>
            public int m_nUse = 0;
            /// <summary>
            /// Released slot numbers; as a stack, the most recently released slot is reused first.
            /// </summary>
            public Stack<int> m_pFree = new Stack<int>(m_nPoolSize);

            /// <summary>
            /// Takes a released slot first, then the next unused one; returns false only when the
            /// pool is full.
            /// </summary>
            public bool GetFree(ref int nFree)
            {
                lock (this)
                {
                    if (m_pFree.Count > 0)
                    {
                        nFree = m_pFree.Pop();
                        // The slot is replaced with a fresh value, so nothing from its last use
                        // carries over.
                        m_pArray[nFree] = new SimpleTypeUnion();
                        m_pArray[nFree].m_nIsUsed = 1;
                        m_pArray[nFree].m_nNextPoint = -1;
                        return true;
                    }
                    if (m_nUse < m_nPoolSize)
                    {
                        nFree = m_nUse;
                        m_nUse++;
                        m_pArray[nFree] = new SimpleTypeUnion();
                        m_pArray[nFree].m_nIsUsed = 1;
                        m_pArray[nFree].m_nNextPoint = -1;
                        return true;
                    }
                }
                return false;
            }
            public void ReleaseVariant(int nPos)
            {
                lock (this)
                {
                    // The used check makes releasing twice harmless and frees the string slot only
                    // once.
                    if (m_pArray[nPos].m_nIsUsed == 1)
                    {
                        // String values also hold a slot in the string registrator, which is
                        // returned here together with this slot.
                        if (m_pArray[nPos].m_nType == ETypeCode.String)
                        {
                            CStringRegistrator.Instance.ReleaseString(m_pArray[nPos].m_nStrPos, m_pArray[nPos].m_nPullNumber);
                        }
                        m_pArray[nPos].m_nIsUsed = 0;
                        m_pArray[nPos].m_nNextPoint = -1;
                        // Once pushed, the slot can be handed out again by GetFree.
                        m_pFree.Push(nPos);
                    }
                }
            }
        }
    }
}

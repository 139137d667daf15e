/*
 * Presents a list of TP items as a read-only list of T, where each element is read on demand
 * through its GetValue property instead of being copied. The indexer, Count and both enumerators
 * all go straight to the wrapped list, so later changes to that list show through the wrapper.
 */
using System.Collections.Generic;

namespace Ralvatix.TDS.Tools.Collections
{
    public class ReadOnlyListWrapper<T, TP> : IReadOnlyList<T>, System.ICloneable where TP : IGetValue<T>
    {
        private readonly IList<TP> m_wrapper;

        public ReadOnlyListWrapper(IList<TP> wrapper)
        {
            m_wrapper = wrapper;
        }

        public T this[int index]
        {
            get { return m_wrapper[index].GetValue; }
        }

        public int Count
        {
            get { return m_wrapper.Count; }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // Both enumerator methods hand the wrapped list's enumerator to ROEnum, which converts
            // each element only when it is read.
            return new ROEnum(m_wrapper.GetEnumerator());
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new ROEnum(m_wrapper.GetEnumerator());
        }

        #region Nested type: ROEnum

        /// <summary>
        /// Forwards MoveNext, Reset and Dispose to the inner enumerator; only Current is
        /// translated, by reading GetValue of the current TP item.
        /// </summary>
        private struct ROEnum : IEnumerator<T>
        {
            private readonly IEnumerator<TP> m_enum;

            public ROEnum(IEnumerator<TP> pEnum)
            {
                m_enum = pEnum;
            }

            #region IEnumerator<T> Members

            public T Current
            {
                get { return m_enum.Current.GetValue; }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                m_enum.Dispose();
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get { return m_enum.Current.GetValue; }
            }

            public bool MoveNext()
            {
                return m_enum.MoveNext();
            }

            public void Reset()
            {
                m_enum.Reset();
            }

            #endregion
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // A shallow copy: the clone shares the same wrapped list and does not copy its items.
            return MemberwiseClone();
        }

        #endregion
    }
}

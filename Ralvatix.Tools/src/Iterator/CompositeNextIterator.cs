/*
 * Walks a tree depth-first with a stack of iterators: an element that can supply its own iterator
 * has it pushed, so its children come before its later siblings. For [A, B] where A yields [a1],
 * calls return A, a1, B, then default.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Iterator
{
    public class CompositeNextIterator<T> : BaseNextIterator<T>
    {
        #region Поля

        private Stack<INextIterator<T>> m_Stack = new Stack<INextIterator<T>>();

        #endregion
        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref= "CompositeNextIterator{T}"/>
        /// на основе указанного списка.
        /// </summary>
        /// <param name="list">Список, содержащий перебираемые элементы.</param>
        public CompositeNextIterator(IList<T> list)
            : base(null)
        {
            // The base gets null so its own list stays empty; the caller's list lives only in this
            // bottom iterator.
            m_Stack.Push(new BaseNextIterator<T>(list));
        }

        #endregion
        #region Реализация интерфейса INextIterator<T>

        public override bool HasNext()
        {
            if (m_Stack.Count == 0)
            {
                return false;
            }

            INextIterator<T> iterator = m_Stack.Peek();
            if (!iterator.HasNext())
            {
                m_Stack.Pop();
                // An exhausted iterator is popped and the check repeats on the one below, resuming
                // the parent where it stopped.
                return HasNext();
            }

            return true;
        }

        public override T NextOrDefault()
        {
            if (HasNext())
            {
                INextIterator<T> iterator = m_Stack.Peek();
                T current = iterator.NextOrDefault();

                // A default value, such as null, is returned but never expanded.
                if (!Object.Equals(current, default(T)) && (current is ISupportNextIterator<T>))
                {
                    ISupportNextIterator<T> element = current as ISupportNextIterator<T>;
                    m_Stack.Push(element.CreateNextIterator());
                }

                return current;
            }

            return default(T);
        }

        #endregion
    }
}

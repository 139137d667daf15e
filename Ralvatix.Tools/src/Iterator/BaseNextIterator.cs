using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Iterator
{
    /// <summary>
    /// Представляет пустой итератор последовательного доступа, не содержащий элементов.
    /// </summary>
    /// <typeparam name="T">Тип перебираемых итератором элементов.</typeparam>
    public class EmptyNextIterator<T> : INextIterator<T>
    {
        #region Реализация интерфейса INextIterator<T>

        /// <summary>
        /// Получает следующий элемент.
        /// </summary>
        /// <returns>Следующий элемент.</returns>
        public virtual T NextOrDefault()
        {
            return default(T);
        }

        /// <summary>
        /// Проверяет наличие последующего элемента.
        /// </summary>
        /// <returns>
        /// <value>
        /// <para>true, если существует последующий элемент,</para>
        /// <para>false, если последующий элемент отсутствует.</para>  
        /// </value>
        /// </returns>
        public virtual bool HasNext()
        {
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Представляет итератор последовательного доступа к элементам.
    /// </summary>
    /// <typeparam name="T">Тип перебираемых итератором элементов.</typeparam>
    public class BaseNextIterator<T> : INextIterator<T>
    {
        #region Поля
        /// <summary>
        /// Последовательность перебираемых элементов.
        /// </summary>
        protected readonly IList<T> m_Items;

        /// <summary>
        /// Текущая позиция.
        /// </summary>
        protected int m_CurrentPosition;

        /// <summary>
        /// Конец обхода.
        /// </summary>
        protected bool m_IsDone;
        #endregion

        #region Конструкторы
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref= "BaseNextIterator{T}"/>
        /// с начальным размером, равным размеру последовательности.
        /// </summary>
        public BaseNextIterator()
            : this(null)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref= "BaseNextIterator{T}"/>
        /// на основе указанного списка.
        /// </summary>
        /// <param name="list">Список, содержащий перебираемые элементы.</param>
        public BaseNextIterator(IList<T> list)
        {
            // The list is held by reference, not copied, so later changes to it are seen during
            // iteration. Null is treated as an empty list.
            m_Items = list ?? new List<T>();

            // -1 means no item has been returned yet; the first NextOrDefault moves to index 0.
            m_CurrentPosition = -1;
            m_IsDone = m_Items.Count <= 0;
        }
        #endregion

        #region Реализация интерфейса INextIterator<T>
        /// <summary>
        /// Получает следующий элемент.
        /// </summary>
        /// <returns>Следующий элемент.</returns>
        public virtual T NextOrDefault()
        {
            // Example for three items: the calls return items 0, 1 and 2, and the fourth returns
            // default(T) and marks the iterator done. A default-valued item is returned like any
            // other, so HasNext, not the return value, tells where the end is.
            if (m_CurrentPosition < m_Items.Count - 1)
            {
                return m_Items[++m_CurrentPosition];
            }

            m_IsDone = true;
            return default(T);
        }

        /// <summary>
        /// Проверяет наличие последующего элемента.
        /// </summary>
        /// <returns>
        /// <value>
        /// <para>true, если существует последующий элемент,</para>
        /// <para>false, если последующий элемент отсутствует.</para>  
        /// </value>
        /// </returns>
        public virtual bool HasNext()
        {
            // Once the end is reached this stays false, even if items are added to the list, until
            // a BaseIterator's FirstOrDefault rewinds it.
            if (m_IsDone)
            {
                return false;
            }

            return m_CurrentPosition < m_Items.Count - 1;
        }
        #endregion
    }
}

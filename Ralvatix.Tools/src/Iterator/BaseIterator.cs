using System.Collections.Generic;

namespace Ralvatix.Tools.Iterator
{
    /// <summary>
    /// Представляет итератор прямого и двойного доступа к элементам.
    /// </summary>
    /// <typeparam name="T">Тип перебираемых итератором элементов.</typeparam>
    public class BaseIterator<T> : BaseNextIterator<T>, IIterator<T>
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref= "BaseIterator{T}"/> 
        /// с начальным размером, равным размеру последовательности.
        /// </summary>
        public BaseIterator() : this(null)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref= "BaseIterator{T}"/>
        /// на основе указанного списка.
        /// </summary>
        /// <param name="list">Список, содержащий перебираемые элементы.</param>
        public BaseIterator(IList<T> list) : base(list)
        {
        }

        #region Реализация интерфейса IIterator<T>

        /// <summary>
        /// Получает первый элемент.
        /// </summary>
        /// <returns>Первый элемент.</returns>
        public virtual T FirstOrDefault()
        {
            // Rewinds to before the start so the increment below lands on index 0. This also lets
            // a finished iterator be walked again.
            m_CurrentPosition = -1;
            m_IsDone = false;

            if (m_Items.Count > 0)
            {
                return m_Items[++m_CurrentPosition];
            }

            // An empty list leaves the position at -1 and reports done at once.
            m_IsDone = true;
            return default(T);
        }

        /// <summary>
        /// Получает текущий элемент.
        /// </summary>
        /// <returns>Текущий элемент.</returns>
        public virtual T CurrentOrDefault()
        {
            // There is no current item before the first FirstOrDefault or NextOrDefault call.
            // After running past the end, the position stays on the last index, so the last item
            // is returned.
            if (m_CurrentPosition <= -1)
            {
                return default(T);
            }

            return m_Items[m_CurrentPosition];
        }

        /// <summary>
        /// Проверяет, достигнут ли конец последовательности.
        /// </summary>
        /// <returns>
        /// <value>
        /// <para>true, если конец последовательности достигнут,</para>
        /// <para>false, если конец последовательности ещё не достигнут.</para>
        /// </value>
        /// </returns>
        public virtual bool IsDone()
        {
            return m_IsDone;
        }

        #endregion
    }
}

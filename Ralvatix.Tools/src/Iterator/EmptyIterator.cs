namespace Ralvatix.Tools.Iterator
{
    /// <summary>
    /// Представляет пустой (нулевой) итератор, не содержащий элементов.
    /// </summary>
    /// <typeparam name="T">Тип перебираемых итератором элементов.</typeparam>
    public class EmptyIterator<T> : EmptyNextIterator<T>, IIterator<T>
    {
        #region Реализация интерфейса IIterator<T>

        /// <summary>
        /// Получает первый элемент.
        /// </summary>
        /// <returns>Первый элемент.</returns>
        public virtual T FirstOrDefault()
        {
            // Always default(T), so this iterator can stand wherever an IIterator<T> is required
            // and yields nothing.
            return default(T);
        }

        /// <summary>
        /// Получает текущий элемент.
        /// </summary>
        /// <returns>Текущий элемент.</returns>
        public virtual T CurrentOrDefault()
        {
            return default(T);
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
            // Always true, in step with HasNext, which always returns false.
            return true;
        }

        #endregion
    }
}

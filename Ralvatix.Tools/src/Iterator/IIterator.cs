namespace Ralvatix.Tools.Iterator
{
    /// <summary>
    /// Реализация паттерна "Итератор".
    /// Метод FirstOrDefault() переводит указатель на начало и возвращает самый первый элемент, если он есть.
    /// CurrentOrDefault() - возвращает элемент, на который указывает итератор на данный момент.
    /// NextOrDefault() - возвращает элемент после указателя, если указатель не был установлен на FirstOrDefault(),
    /// или возвращает первый элемент, если метод FirstOrDefault() был вызван хотя-бы один раз.
    /// Чтобы использовать итератор вначале нужно вызывать FirstOrDefault(), после чего
    /// вызывать NextOrDefault(), или CurrentOrDefault()
    /// Метод IsDone() возвращает true, если больше нет элементов в наборе.
    /// HasNext() - возвращает true, если за текущим элементом есть еще хотя-бы один элемент.
    /// </summary>
    /// <typeparam name="T"> Тип элемента. </typeparam>
    public interface IIterator<T>: INextIterator<T>
    {
        /// <summary>
        /// Перемещает итератор на первый элемент.
        /// </summary>
        /// <returns>
        /// Первый элемент.
        /// </returns>
        T FirstOrDefault();

        /// <summary>
        /// Возвращает элемент, на который указывает итератор.
        /// </summary>
        /// <returns>
        /// Элемент, на который указывает итератор.
        /// </returns>
        T CurrentOrDefault();

        /// <summary>
        /// Возвращает false, если есть еще хотя-бы один элемент.
        /// </summary>
        bool IsDone();
    }

    /// <summary>
    /// Итератор. Идет только в одном направлении.
    /// </summary>
    /// <typeparam name="T"> Тип элемента. </typeparam>
    public interface INextIterator<T>
    {
        /// <summary>
        /// Перемещает итератор на следующую позицию.
        /// </summary>
        /// <returns>
        /// Элемент с новой позиции.
        /// </returns>
        T NextOrDefault();

        /// <summary>
        /// Возвращает true, если есть еще хотя бы один элемент.
        /// </summary>
        bool HasNext();
    }

    /// <summary>
    /// Интерфейс для поддержки паттерна итератор.
    /// </summary>
    /// <typeparam name="T">
    /// Класс с которым идет работа.
    /// </typeparam>
    public interface ISupportIterator<T>
    {
        /// <summary>
        /// Создает итератор.
        /// </summary>
        IIterator<T> CreateIterator();
    }

    /// <summary>
    /// Интерфейс для поддержки паттерна Итератор.
    /// </summary>
    /// <typeparam name="T">
    /// Класс с которым идет работа.
    /// </typeparam>
    public interface ISupportNextIterator<T>
    {
        /// <summary>
        /// Создает итератор.
        /// </summary>
        INextIterator<T> CreateNextIterator();
    }
}

using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream
{
    /// <summary>
    /// Represents the state determined by the size of the file.
    /// </summary>
    /// <returns>Returns true if the size of file execeeds constraint. </returns>
    public delegate bool CheckFileSizeConstraint();

    /// <summary>
    /// Возвращает количество записей, равное или больше потребному для таблицы значений.
    /// Для создания начальных ограничений.
    /// </summary>
    /// <param name="entrySize"> Размер одной записи в потоке.</param>
    /// <param name="valuesCount"> Количество одновременно хранящихся значений.</param>
    /// <returns> Допустимое количество таких записей в таблице.</returns>
    public delegate int GetPossibleValuesCount(int entrySize, int valuesCount);

    /// <summary>
    /// Фабрика ограничений.
    /// </summary>
    public interface ITrendStreamConstraintsFactory<T> where T: struct, ITimed
    {
        /// <summary>
        /// Создает объект, представляющий ограничения.
        /// </summary>
        /// <param name="trendStream"> Поток тренда.</param>
        QueueTrendStreamConstraints<T> Create(ITrendStream<T> trendStream);
    }
}

using System.IO;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
    /// <summary>
    /// Представляет интерфейс упаковки-распаковки атрибутов в бинарный поток.
    /// </summary>
    /// <threadsafety instance="true"/>
    internal interface ITrendFormatter
    {
        /// <summary>
        /// Распаковывает из потока <paramref name="reader"/> новый атрибут-тренд.
        /// </summary>
        /// <param name="reader">Бинарный поток данных.</param>
        AttributeValue Read(BinaryReader reader);

        /// <summary>
        /// Упаковывает атрибут-тренд <paramref name="value"/> в бинарный поток <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Бинарный поток данных.</param>
        /// <param name="value">Атрибут, который требуется упаковать в бинарный поток.</param>
        void Write(BinaryWriter writer, AttributeValue value);
    }
}

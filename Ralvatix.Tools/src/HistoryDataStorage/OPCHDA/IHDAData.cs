namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
    /// <summary>
    /// Интерфейс, описывающий исторические данные для истории, которые предоставляет OPC HDA сервер
    /// </summary>
    public interface IHDAData : ITimed
    {
        /// <summary>
        /// Свойство, показывающее содержит ли исторические данные модифицированные данные.
        /// Необходимо что видеть в каком случае были получены данные
        /// </summary>
        bool HasModified { get; set; }
    }
}

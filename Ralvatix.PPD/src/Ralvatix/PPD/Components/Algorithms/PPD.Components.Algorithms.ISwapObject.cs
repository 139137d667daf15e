namespace Ralvatix.PPD.Components.Algorithms
{   
    /// <summary>
    /// Класс интерфейса для взаимодействия с внешним обработчиком подкачки данных
    /// в обработчик алгоритма
    /// </summary>
    public interface ISwapObject
    {
        /// <summary>
        /// Метод перевода тэгов в режим подкачки в оперативную память
        /// </summary>
        /// <returns>Была ли загруженко хоть одна группа данных</returns>
        bool TagsToSwap();

        /// <summary>
        /// Метод выгрузки выделенных точек в шину данных
        /// </summary>
        /// <returns>Были ли выгружены какие-нибудь точки данных</returns>
        bool UnswapPoints();
    }
}

namespace Ralvatix.SCADA.WebControl.Lib.Parameters
{
    /// <summary>
    /// Интерфейс, описывающий минимальное и максимальное значения
    /// </summary>
    public interface IMaxMin
    {
        /// <summary>
        /// Минимальное значение
        /// </summary>
        object Min { get; set; }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        object Max { get; set; }
    }
}

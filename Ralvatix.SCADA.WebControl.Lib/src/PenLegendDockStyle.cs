namespace Ralvatix.SCADA.WebControl.Lib
{
    /// <summary>
    /// Стиль расположения легенды, в зависимости от стороны расположения
    /// </summary>
    public enum PenLegendDockStyle
    {
        /// <summary>
        /// Сверху
        /// </summary>
        Top = 1,
        /// <summary>
        /// Снизу
        /// </summary>
        Bottom = 2,
        /// <summary>
        /// Слева
        /// </summary>
        Left = 3,
        /// <summary>
        /// Справа
        /// </summary>
        Right = 4

    }
}

using System;
using System.Drawing;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    /// <summary>
    /// Аргументы, описывающего событие смены цвета
    /// </summary>
    public class ColorChangedEventArgs : EventArgs
    {
        #region NewColor
        /// <summary>
        /// Новый цвет
        /// </summary>
        private Color color;

        /// <summary>
        /// Новый цвет
        /// </summary>
        public Color NewColor
        {
            get
            {
                return color;
            }
        }
        #endregion

        #region Конструктор
        /// <summary>
        /// Создаёт новый объект класса <see cref="ColorChangedEventArgs"/> с заданными параметрами
        /// </summary>
        public ColorChangedEventArgs(Color color)
        {
            // The color is set only here, so the event data cannot change after it is raised.
            this.color = color;
        }
        #endregion
    }
}

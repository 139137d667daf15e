using System;
using Ralvatix.SCADA.WebControl.Lib.Resources;

namespace Ralvatix.SCADA.WebControl.Lib
{
    /// <summary>
    /// Режим выбора заголовка
    /// </summary>
    public enum TrendTitleMode
    {
        /// <summary>
        /// Не задавать
        /// </summary>
        [LDisplayName("TrendTitleMode_None")]
        None,
        /// <summary>
        /// Задать заголовка константой
        /// </summary>
        [LDisplayName("TrendTitleMode_Constant")]
        Constant,
        /// <summary>
        /// Задать заголовок, читаемый с атрибута тега
        /// </summary>
        [LDisplayName("TrendTitleMode_Attribute")]
        Attribute
    }
}

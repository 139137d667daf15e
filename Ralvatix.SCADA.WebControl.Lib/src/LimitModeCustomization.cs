using System;

using Ralvatix.SCADA.WebControl.Lib.Resources;

namespace Ralvatix.SCADA.WebControl.Lib
{
    /// <summary>
    /// Типы значение уставок для зоны тренда
    /// </summary>
    public enum LimitModeCustomization
    {
        /// <summary>
        /// Константа
        /// </summary>
        [LDisplayName("LimitKind_Constant")]
        Constant,
        /// <summary>
        /// Аттрибут тега
        /// </summary>
        [LDisplayName("LimitKind_Attribute")]
        Attribute
    }
}

using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Способы вывода строки
    /// </summary>
    [Serializable]
    public enum StringPrintingAlignment
    {
        /// <summary>
        /// По центру
        /// </summary>
        [LDisplayName("Alignment_Center")]
        Center,
        /// <summary>
        /// По левому краю
        /// </summary>
        [LDisplayName("Alignment_Left")]
        Left,
        /// <summary>
        /// По правому краю
        /// </summary>
        [LDisplayName("Alignment_Right")]
        Right
    }
}

using Ralvatix.SCADA.WebControl.Lib.Resources;

namespace Ralvatix.SCADA.WebControl.Lib
{
    /// <summary>
    /// Тип сзагрузки истории для перьев
    /// </summary>
    public enum PenLoadMode
    {
        /// <summary>
        /// Тег подключен напрямую к компоненту
        /// </summary>
        [LDisplayName("PenLoadMode_Constant")]
        Constant,
        /// <summary>
        /// Тег задается через строку связывания
        /// </summary>
        [LDisplayName("PenLoadMode_Binding")]
        Binding
    }
}

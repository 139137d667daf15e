using System;

namespace Ralvatix.SCADA.WebControl.Lib.Parameters
{
    /// <summary>
    /// Значение поля ввода мнемосхемы с допустимым диапазоном.
    /// </summary>
    [Serializable]
    public class WebInputField : WebParameter, IMaxMin
    {
        public object Min { get; set; }

        public object Max { get; set; }
    }
}

using System;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Щелчок по примитиву, реакция которого выполняется на сервере.
    /// </summary>
    [Serializable]
    public sealed class ClickAction : ActionBase
    {
        public ClickAction(string primitiveName)
            : base(primitiveName)
        {
        }
    }
}

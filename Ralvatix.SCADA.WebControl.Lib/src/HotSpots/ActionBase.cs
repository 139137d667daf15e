using System;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Действие, привязанное к примитиву мнемосхемы по его имени.
    /// </summary>
    [Serializable]
    public abstract class ActionBase
    {
        protected ActionBase(string primitiveName)
        {
            PrimitiveName = primitiveName;
        }

        /// <summary>
        /// Имя примитива.
        /// </summary>
        public string PrimitiveName { get; private set; }

        /// <summary>
        /// Причина запрета действия; пусто, если действие разрешено.
        /// </summary>
        public string AccessDeniedMessage { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Базовый класс для горячей точки
    /// </summary>
    [Serializable]
    public abstract class HotSpotBase
    {
        /// <summary>
        /// A hotspot is valid only when bound to a primitive. An empty Actions list does not make
        /// it invalid.
        /// </summary>
        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(PrimitiveFullName); }
        }

        /// <summary>
        /// Полный путь имени примитива
        /// </summary>
        public string PrimitiveFullName { get; set; }

        /// <summary>
        /// Список событий
        /// </summary>
        public IList<Action> Actions { get; set; }
    }
}

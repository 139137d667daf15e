using System;

namespace Ralvatix.Tools.DataSources
{
    /// <summary>
    /// интерфейс описывает объекты, которые могут выдавать события таймера.
    /// </summary>
    public interface IDataSourcesUpdateTimer
    {
        /// <summary>
        /// Handlers get plain EventArgs, and the implementer sets the tick timing.
        /// </summary>
        event EventHandler TimerTick;
    }
}

using System;

namespace Ralvatix.Tools.HistoryDataStorage
{
    /// <summary>
    /// Интерфейс определяющий метку времени
    /// </summary>
    public interface ITimed
    {
        /// <summary>
        /// Every history storage and reader in this namespace constrains its point type T to
        /// ITimed.
        /// </summary>
        DateTime TimeStamp { get; set; }
    }
}

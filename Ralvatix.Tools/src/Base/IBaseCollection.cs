using System;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Provides iteration and search over collection items.
    /// </summary>
    /// <typeparam name="T">Type of item.</typeparam>
    public interface IBaseCollection<T>
    {
        /// <summary>
        /// ForEach and Find take delegates, so callers need not know how items are stored.
        /// </summary>
        void ForEach(Action<T> action);
        T Find(Predicate<T> predicate);
    }
}

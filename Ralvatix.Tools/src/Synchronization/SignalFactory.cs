namespace Ralvatix.Tools.Synchronization
{
    /// <summary>
    /// Class factory for ISignal objects.
    /// </summary>
    public static class SignalFactory
    {
        /// <summary>
        /// Gets a new instance of the <see cref="ISignal&lt;T&gt;" /> interface.
        /// </summary>
        /// <typeparam name="T">The Type of the signal.</typeparam>
        /// <returns>Returns a new instance of <see cref="Signal&lt;T&gt;" />.</returns>
        public static ISignal<T> GetInstanse<T>()
        {
            // Each call returns a separate signal; nothing is shared or cached.
            return new Signal<T>();
        }
    }
}

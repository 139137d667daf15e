namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Provides represenation of a collection of natively named items.
    /// </summary>
    public interface INativeNamedCollection : INamedItemCollection
    {
        /// <summary>
        /// Returns an item name by 0-based index.
        /// </summary>
        /// <param name="index">0-based index of item to get the name for.</param>
        /// <returns>Item name.</returns>
        string NativeNameByIndex(int index);
    }
}

namespace Ralvatix.Tools
{
    /// <summary>
    /// Provides represenation of a collection of named items.
    /// </summary>
    public interface INamedItemCollection
    {
        /// <summary>
        /// Returns a 0-based index of item named as specified in the <paramref name="name"/> parameter.
        /// </summary>
        /// <param name="name">Item name.</param>
        /// <returns>0-based index of item named as specified in the <paramref name="name"/> parameter if that is found and -1 otherwise.</returns>
        int IndexByName(string name);

        /// <summary>
        /// Returns an item name by 0-based index.
        /// </summary>
        /// <param name="index">0-based index of item to get the name for.</param>
        /// <returns>Item name.</returns>
        string NameByIndex(int index);

        /// <summary>
        /// Gets an item with the specified name.
        /// </summary>
        /// <param name="name">Item name.</param>
        /// <returns>Item named as specified in the <paramref name="name"/> parameter.</returns>
        object this[string name] { get; set; }
    }
}

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Provides ability to manage items in collection.
    /// </summary>
    /// <typeparam name="T">Type of item.</typeparam>
    public interface IModelItemBaseCollection<T> : INamelessModelItemBaseCollection<T>, IBaseCollection<T>, IDirtyState, INamedItemCollection
    {
        /// <summary>
        /// Based on provided name creates a unique name within the collection.
        /// </summary>
        /// <param name="baseName">The provided name.</param>
        /// <returns>Unique name.</returns>
        string CreateName(string baseName);

        /// <summary>
        /// Determines whethr the item exists in collection.
        /// </summary>
        /// <param name="name">Name of the item searched.</param>
        /// <returns>true - if item with specified name exists in collection; otherwise, false.</returns>
        bool ContainsName(string name);
    }
}

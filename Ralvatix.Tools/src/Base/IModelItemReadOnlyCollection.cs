namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Read-only list of named model items.
    /// </summary>
    public interface IModelItemReadOnlyCollection<T> : INamelessModelItemReadOnlyCollection<T>, INamedItemCollection
    {
        string CreateName(string baseName);

        bool ContainsName(string name);
    }
}

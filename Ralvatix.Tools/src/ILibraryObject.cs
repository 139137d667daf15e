namespace Ralvatix.Tools
{
    /// <summary>
    /// Marks an object that belongs to a library (a library part or node), not to the project proper.
    /// </summary>
    public interface ILibraryObject
    {
    }
}

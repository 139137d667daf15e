/*
 * Exposes a read-only flag telling whether the object is a library.
 */
namespace Ralvatix.Tools
{
    public interface ILibrarySupport
    {
        bool IsLibrary { get; }
    }
}

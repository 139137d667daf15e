/*
 * Exposes a read-only native name string for an object.
 */
namespace Ralvatix.Tools.Base
{
    public interface INativeNamed
    {
        string NativeName { get; }
    }
}

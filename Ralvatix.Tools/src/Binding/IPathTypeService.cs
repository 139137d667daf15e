/*
 * Reports whether an absolute or relative path type is supported.
 */
namespace Ralvatix.Tools.Binding
{
    public interface IPathTypeService
    {
        bool IsPathTypeSupported(PathType pathType);
    }
}

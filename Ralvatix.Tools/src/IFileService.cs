/*
 * Extends file loading with saving bytes under a name and resolving absolute paths.
 */
namespace Ralvatix.Tools
{
    public interface IFileService : IFileLoadService
    {
        void SaveFile( string fileName, byte[] content );

        string GetAbsolutePath( string fileName );
    }
}

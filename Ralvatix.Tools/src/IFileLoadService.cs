/*
 * Contract for reading a file's bytes by name and testing whether the file exists.
 */
namespace Ralvatix.Tools
{
    public interface IFileLoadService
    {
        byte[] LoadFile( string fileName );

        bool IsFileExist( string fileName );
    }
}

using System;
using System.IO;

namespace Ralvatix.Tools
{
    //Вспомогательный класс для работы с файлами.
    /// <summary>
    /// Auxiliary class for work with files.
    /// </summary>
    public static class FileLoadServiceHelper
    {
        // redirected to the other method version
        public static Byte[] LoadFile(String path)
        {
            // With an empty base, a relative name is left as it is and resolves against the
            // process working directory.
            return LoadFile(String.Empty, path);
        }
        /// <summary>
        /// Loads the file.
        /// </summary>
        /// <param name="pathBase">Base path directory.</param>
        /// <param name="fileName">File name</param>
        /// <returns>Bytes array</returns>
        public static Byte[] LoadFile(String pathBase, String fileName)
        {
            // check and process path macroses
            String FullPath = PathMacroses.IsMustProcessPathMacroses(fileName) 
                ? PathMacroses.ProcessPathMacroses(fileName)
                : CreateAbsoluteName(pathBase, fileName);

            // load file                                                                                
            using (FileStream fs = new FileStream(FullPath, FileMode.Open, FileAccess.Read))
            {                
                // The whole file is read into one array sized from the stream length taken when
                // the file is opened.
                Byte[] byteArray = new Byte[fs.Length];
                fs.Read(byteArray, 0, (int)fs.Length);
                fs.Close();
                return byteArray;
            }
        }

        // redirected to the other method version
        public static bool IsFileExist(String fileName)
        {
            return IsFileExist(string.Empty, fileName);
        }
        /// <summary>
        /// Detects exists of a file.
        /// </summary>
        /// <param name="pathBase">Base path directory.</param>
        /// <param name="fileName">File name</param>
        /// <returns>True if file exists, false - otherwise.</returns>
        public static bool IsFileExist(String pathBase, String fileName)
        {
            // check and process path macroses
            String FullPath = PathMacroses.IsMustProcessPathMacroses(fileName)
                ? PathMacroses.ProcessPathMacroses(fileName)
                : CreateAbsoluteName(pathBase, fileName);

            // File.Exists returns false, not an exception, for a missing file, an invalid path or
            // a path the caller cannot access.
            return File.Exists(FullPath);
        }

        /// <summary>
        /// Создает полный путь к файлу fileName по его относительному пути.
        /// </summary>
        /// <param name="basePath">Путь к родительской директории.</param>
        /// <param name="fileName">Имя файла с его относительным путем.</param>
        /// <returns></returns>
        public static String CreateAbsoluteName(String basePath, String fileName)
        {
            // A rooted fileName ignores basePath. For example, base "C:\Data" with "D:\x.bin"
            // stays "D:\x.bin", while "sub\x.bin" becomes "C:\Data\sub\x.bin". A null or empty
            // base returns fileName unchanged.
            return (String.IsNullOrEmpty(basePath) || Path.IsPathRooted(fileName)
                ? fileName
                : Path.Combine(basePath, fileName));
        }

        /// <summary>
        /// Сохраняет файл на диск.
        /// </summary>
        /// <param name="pathBase">Путь к родительской директории под содержимым.</param>
        /// <param name="fileName">Путь и имя сохраняемого файла.</param>
        /// <param name="content">Файл под содержимым в байтах.</param>
        public static void SaveFile(String pathBase, String fileName, Byte[] content)
        {
            // check and process path macroses
            String FullPath = PathMacroses.IsMustProcessPathMacroses(fileName) 
                ? PathMacroses.ProcessPathMacroses(fileName) 
                : CreateAbsoluteName(pathBase, fileName);

            // create the directory if it does not exist
            String pathDir = Path.GetDirectoryName(FullPath);
            // Path.GetDirectoryName returns null for a root path, and then no directory is
            // created.
            if (pathDir != null)
            {
                if (!Directory.Exists(pathDir))
                {
                    Directory.CreateDirectory(pathDir);
                }
            }

            // save file if exists, just delete it for overwritting
            if (File.Exists(FullPath)) 
            {
                // The old file is deleted first, so OpenOrCreate below starts from an empty file.
                // Shorter content therefore never leaves trailing bytes of the previous file.
                File.Delete(FullPath);
            }

            using (FileStream fs = new FileStream(FullPath, FileMode.OpenOrCreate, FileAccess.Write))
            {
                fs.Write(content, 0, content.Length);                                
            }
        }

        public static String GetAbsolutePath(String fileName)
        {
            // Корневой каталог.
            string basePath = Directory.GetCurrentDirectory();

            if (PathMacroses.IsMustProcessPathMacroses(fileName))
            {
                return PathMacroses.ProcessPathMacroses(fileName);
            }

            return CreateAbsoluteName(basePath, fileName);
        }
    }
}

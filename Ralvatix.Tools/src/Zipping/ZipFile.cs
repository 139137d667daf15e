using System;
using System.IO;

namespace Ralvatix.Tools.Zipping
{
    /// <summary>
    /// Zip archive written to one file: the added files are stored under their own names, without
    /// folders. The compression is handed on to DotNetZip (Ionic.Zip).
    /// </summary>
    public sealed class ZipFile : IDisposable
    {
        private readonly Ionic.Zip.ZipFile m_zipFile;

        public ZipFile(string fileName)
        {
            m_zipFile = File.Exists(fileName) ? Ionic.Zip.ZipFile.Read(fileName) : new Ionic.Zip.ZipFile(fileName);
        }

        public void AddFile(string fileName)
        {
            string entryName = Path.GetFileName(fileName);
            if (m_zipFile.ContainsEntry(entryName))
                m_zipFile.RemoveEntry(entryName);
            m_zipFile.AddFile(fileName, string.Empty);
        }

        public void Save()
        {
            m_zipFile.Save();
        }

        public void Dispose()
        {
            m_zipFile.Dispose();
        }
    }
}

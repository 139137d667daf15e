/*
 * Static helpers for reading and updating named sections of XML settings files and for finding
 * those files. ReadData and WriteData load the whole file into an XmlDocument that has no external
 * resolver and find every element named sKey at any depth. Each match goes to a ReadWriteToXmlNode
 * callback until the callback returns false, and WriteData then writes the document back. ReadData
 * first creates a missing file with an empty Options root, while WriteData starts from a Settings
 * root when the file is empty or unparsable. GetSettingsConfigFile and GetConfigFile return a
 * local path and seed it from the global copy when only that copy exists.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Xml;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;

namespace Ralvatix.TDS.Tools
{
    /// <summary>
    /// The callback gets the owning document, so it can create nodes, and one matched node;
    /// returning false stops the walk over the remaining matches.
    /// </summary>
    public delegate bool ReadWriteToXmlNode(XmlDocument oDocument, XmlNode oOutNode);

    public static class CommonSettings
    {
        /// <summary>
        /// Returns false, without calling func, when no element named sKey exists; otherwise it
        /// returns true even if func stopped early. Changes func makes to the nodes are not saved.
        /// </summary>
        public static Boolean ReadData(String fileName, String sKey, ReadWriteToXmlNode func)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            FileInfo oFileInfo = new FileInfo(fileName);
            if (!oFileInfo.Exists)
            {
                // Gives a missing file an empty Options root, since loading a zero-length file
                // would throw.
                using (FileStream oStream = File.Create(oFileInfo.FullName))
                {
                    XmlTextWriter oWriter = new XmlTextWriter(oStream, Encoding.UTF8);
                    oWriter.Formatting = Formatting.Indented;
                    oWriter.Indentation = 4;
                    oWriter.WriteStartDocument(true);
                    oWriter.WriteStartElement("Options");
                    oWriter.WriteEndElement();
                    oWriter.WriteEndDocument();
                    oWriter.Close();
                }
            }

            // FileShare.Read lets other readers in but keeps writers out while the file is open.
            using (FileStream oCommonFileStream = File.Open(oFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                try
                {
                    oDoc.Load(oCommonFileStream);
                }
                catch (System.Exception ex)
                {
                    // Load errors of any type are logged and rethrown, so the caller sees the
                    // original exception.
                    Log.System.TraceData(TraceEventType.Error, 0, ex);
                    oCommonFileStream.Close();
                    throw;
                }
                // GetElementsByTagName matches at any depth in document order, including the root
                // element if it has the name sKey.
                XmlNodeList oList = oDoc.GetElementsByTagName(sKey);
                if (oList.Count == 0)
                {
                    oCommonFileStream.Close();
                    return false;
                }
                foreach (XmlNode oNode in oList)
                {
                    if (!func(oDoc, oNode))
                    {
                        break;
                    }
                }

                oCommonFileStream.Close();
            }
            return true;
        }

        /// <summary>
        /// OpenOrCreate creates a missing file empty; its load then throws XmlException, which is
        /// logged and swallowed so the Settings root below is added. Exceptions of other types
        /// propagate.
        /// </summary>
        public static void WriteData(String fileName, String sKey, ReadWriteToXmlNode func)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            FileInfo oFileInfo = new FileInfo(fileName);
            if (oFileInfo.Directory != null && !oFileInfo.Directory.Exists)
            {
                oFileInfo.Directory.Create();
            }

            FileStream oFileStream = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            try
            {
                try
                {
                    oDoc.Load(oFileStream);
                }
                catch (XmlException ex)
                {
                    Log.System.TraceData(TraceEventType.Error, 0, ex);
                }

                // Если не содержит таких элементов добавить элемент
                XmlElement oDocumentElement = oDoc.DocumentElement;
                if (oDocumentElement == null)
                {
                    oDocumentElement = oDoc.CreateElement("Settings");
                    oDoc.AppendChild(oDocumentElement);
                }

                XmlNodeList oList = oDoc.GetElementsByTagName(sKey);
                if (oList.Count > 0)
                {
                    foreach (XmlNode oNode in oList)
                    {
                        if (!func(oDoc, oNode))
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // The new element goes to func before it is appended under the root, and
                    // func's return value is ignored on this path.
                    XmlElement oNode = oDoc.CreateElement(sKey);
                    func(oDoc, oNode);
                    oDocumentElement.AppendChild(oNode);
                }

                // Load left the position at the end of the stream; truncating to zero also moves
                // it back to the start, so Save writes from offset 0 and no old bytes remain.
                oFileStream.SetLength(0);
                oDoc.Save(oFileStream);
            }
            finally
            {
                // Closes the stream even when func or Save throws.
                oFileStream.Close();
            }
        }

        /// <summary>
        /// The local path comes from HostConfiguration; the global file is copied only when no
        /// local file exists, and the local path is returned even if neither file exists.
        /// </summary>
        public static String GetSettingsConfigFile(string fileName)
        {
            // Получить файл локальных настроек
            String localConfigFileName = HostConfiguration.Instance.GetLocalSettingsFileName(fileName);
            String dirName = Path.GetDirectoryName(localConfigFileName);
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            if (!File.Exists(localConfigFileName))
            {
                // Проверить наличие общего файла конфигурации
                String globalConfigFileName = HostConfiguration.Instance.GetGlobalSettingsFileName(fileName);

                if (File.Exists(globalConfigFileName))
                {
                    // Если существует скопировать его в локальную директорию
                    File.Copy(globalConfigFileName, localConfigFileName);
                }
            }
            return localConfigFileName;
        }

        /// <summary>
        /// Same as GetSettingsConfigFile, except that both paths are built by combining the
        /// configured settings directories with fileName.
        /// </summary>
        public static String GetConfigFile(string fileName)
        {
            String localFileName = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, fileName);
            String dirName = Path.GetDirectoryName(localFileName);
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            if (!File.Exists(localFileName))
            {
                // Проверить наличие общего файла конфигурации
                String globalFileName = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, fileName);

                if (File.Exists(globalFileName))
                {
                    // Если существует скопировать его в локальную директорию
                    File.Copy(globalFileName, localFileName);
                }
            }
            return localFileName;
        }
    }
}

/*
 * Appends one line of text to a log file at a fixed path, creating the file if it is missing. A
 * static lock makes concurrent calls within the process write one at a time.
 */
using System;
using System.Text;
using System.IO;

namespace Ralvatix.TDS.Tools
{
    public class TraceUtil
    {
        private static object lockObject = new Object();

        #region Public functions

        public static void Trace(String sText)
        {
            lock (lockObject)
            {
                String sLogName = @"c:\MyTest.txt";

                // The lock covers only this process. FileShare.Read lets other processes read the
                // file while it is being appended to.
                if (File.Exists(sLogName))
                {
                    using (FileStream fsStream = File.Open(sLogName, FileMode.Append, FileAccess.Write, FileShare.Read))
                    {
                        AddText(fsStream, sText);
                    }
                }
                else
                {
                    using (FileStream fsStream = File.Create(sLogName))
                    {
                        AddText(fsStream, sText);
                    }
                }
            }
        }

        private static void AddText(FileStream fs, string value)
        {
            // The true argument affects only GetPreamble. GetBytes writes no byte order mark, so
            // each entry is plain UTF-8.
            byte[] info = new UTF8Encoding(true).GetBytes(value);
            // Carriage return and line feed end each entry, so every call produces exactly one
            // line.
            byte[] ToNewString = new byte[] { 13, 10 };
            fs.Write(info, 0, info.Length);
            fs.Write(ToNewString, 0, ToNewString.Length);
        }


        #endregion

    }
}

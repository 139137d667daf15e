/*
 * Keeps system log messages in one binary file, where each record is a 4-byte length, the
 * serialized message and a zero byte. An in-memory list of record start offsets lets messages be
 * read back by number. InitializeStorage must be called first: it creates the lists, and it either
 * creates the file or rebuilds the offsets by scanning it. WriteMessages queues a message and
 * appends all queued messages, Dispose flushes whatever is still queued, and the readers seek to a
 * stored offset and decode one record. When the file passes its size or count limit, BackupLog
 * rotates it into numbered copies and starts an empty file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.Tools.Utilities;
using Ralvatix.WT.Tools.BinaryLoadAndSave;

namespace Ralvatix.TDS.Tools.LogSupport
{
    public class BinaryLogStorage : ILogStorage, IDisposable
    {
        #region Properties

        /// <summary>
        /// Zero, the default, turns off the message-count limit in IsLogOverflow.
        /// </summary>
        public int MaxMessages
        {
            get { return _maxMessages; }
            set
            {
                if (value < Count)
                {
                    _maxMessages = Count;
                }

                _maxMessages = value;
            }
        }

        public int Count
        {
            get { return _messageLocation.Count; }
        }

        /// <summary>
        /// Size limit in bytes. A log file of 10,000,000 bytes or more counts as overflowing.
        /// </summary>
        private readonly long _fileLength = 10000000;
        /// <summary>
        /// BackupLog keeps numbered copies below this number. With a value of 3, copies _1 and _2
        /// remain after a rotation.
        /// </summary>
        private int _maxLogNumber = 2;

        public bool IsLogOverflow
        {
            get
            {
                // FileInfo.Length throws FileNotFoundException if the file is gone. WriteMessages
                // catches that exception to recreate the file.
                var fi = new FileInfo(_fileName);
                if (fi.Length >= _fileLength)
                {
                    return true;
                }
                if ((Count > MaxMessages) && MaxMessages != 0)
                {
                    return true;
                }
                return false;
            }
        }

        public int MaxLogNumber
        {
            get { return _maxLogNumber; }
            set { _maxLogNumber = value; }
        }

        #endregion

        
        #region ILogStorage Members

        public void InitializeStorage(string fileName, bool autoCreateNewLog)
        {
            // Both null and empty names are reported as ArgumentNullException.
            if (fileName == null || fileName.Length == 0)
            {
                throw new ArgumentNullException("fileName");
            }
            _messageLocation = new List<long>();
            _logMessage = new List<SysLogMessage>();
            _fileName = fileName;
            _autoCreateNewLog = autoCreateNewLog;
            var fi = new FileInfo(_fileName);
            // Stored as a full path, so later FileInfo and FileStream calls do not depend on the
            // current directory.
            _fileName = fi.FullName;
            if (!fi.Exists)
            {
                var di = new DirectoryInfo(fi.DirectoryName);
                if (!di.Exists)
                {
                    di.Create();
                }
                // CreateNew makes an empty file, and the record index starts empty.
                using (var logStream = new FileStream(_fileName, FileMode.CreateNew, FileAccess.Write))
                {
                    logStream.Close();
                }
            }
            else
            {
                using (var logStream = new FileStream(_fileName, FileMode.Open, FileAccess.ReadWrite))
                {
                    // Walks the file record by record. A record with a 10-byte payload spans 4 +
                    // 10 + 1 = 15 bytes, so the next offset is 15.
                    while (logStream.Position < logStream.Length - 1)
                    {
                        _messageLocation.Add(logStream.Position);
                        var b = new byte[4];
                        logStream.Read(b, 0, 4);
                        logStream.Position += BitConverter.ToInt32(b, 0);
                        // A byte other than zero, including the -1 returned at end of file after a
                        // truncated last record, empties both the whole file and the index.
                        if (logStream.ReadByte() != 0)
                        {
                            logStream.Seek(0, SeekOrigin.Begin);
                            logStream.SetLength(0);
                            _messageLocation.Clear();
                            break;
                        }

                    }
                    logStream.Close();

                }
                
                // An existing file that is already over a limit is rotated at startup when
                // automatic rotation is on.
                if (IsLogOverflow && _autoCreateNewLog)
                {
                    BackupLog();

                }
            }
        }

        public void WriteMessages(SysLogMessage messageData)
        {
            try
            {
                // With rotation off, an overflow throws OverflowException before the message is
                // queued. This exception is not caught here.
                if (IsLogOverflow)
                {
                    if (_autoCreateNewLog)
                    {
                        BackupLog();
                    }
                    else
                    {
                        throw new OverflowException("Log contain maximum number of message. Try to create new log file");
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // Reinitialising replaces the index before this message is queued. Pending
                // messages are kept.
                var pending = _logMessage;
                InitializeStorage(_fileName, _autoCreateNewLog);
                _logMessage = pending;
            }
            _logMessage.Add(messageData);
            FileStream logStream = null;
            try
            {
                logStream = new FileStream(_fileName, FileMode.Append, FileAccess.Write);
                // Each message leaves the queue once its record is written. After an IOException
                // the remaining messages stay queued for the next write or for Dispose.
                while (_logMessage.Count > 0)
                {
                    // The offset is taken before the record is written, so it points at the length
                    // prefix the readers expect.
                    var position = logStream.Position;
                    var fastStream = new FastMemoryStream();
                    _logMessage[0].Dump(fastStream);

                    var b = fastStream.ToArray();
                    // The length uses BitConverter's machine byte order, which the readers decode
                    // the same way.
                    logStream.Write(BitConverter.GetBytes(b.Length), 0, 4);
                    logStream.Write(b, 0, b.Length);
                    logStream.WriteByte(0);
                    _messageLocation.Add(position);
                    _logMessage.RemoveAt(0);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (logStream != null)
                {
                    logStream.Close();
                    logStream.Dispose();
                }
            }

            // Checked again after writing, so the next write starts with a fresh file.
            if (IsLogOverflow && _autoCreateNewLog)
            {
                BackupLog();
            }
        }

        public IEnumerator<SysLogMessage> GetMessages(int fromNumber, int toNumber)
        {
            // Because this is an iterator, the bounds check and opening the file run only when
            // enumeration starts, not when GetMessages is called.
            Constraints.CheckBounds(fromNumber, 0, Count, "Start message number");

            // The read-only stream stays open until the enumerator finishes or is disposed.
            using (FileStream logStream = new FileStream(_fileName, FileMode.Open, FileAccess.Read))
            {
                // toNumber is exclusive and clamped to Count. With 5 messages, a request from 2 to
                // 10 yields messages 2, 3 and 4.
                var count = toNumber > Count ? Count : toNumber;
                for (int i = fromNumber; i < count; i++)
                {
                    logStream.Position = _messageLocation[i];
                    yield return ReadMessage(logStream);
                }
                logStream.Close();
            }
        }

        /// <summary>
        /// Works like GetMessages but decodes each record with ReadHeader.
        /// </summary>
        public IEnumerator<SysLogMessageHeader> GetHeaders(int fromNumber, int toNumber)
        {
            Constraints.CheckBounds(fromNumber, 0, Count, "Start message number");

            using (FileStream logStream = new FileStream(_fileName, FileMode.Open, FileAccess.Read))
            {
                var count = toNumber > Count ? Count : toNumber;
                for (int i = fromNumber; i < count; i++)
                {
                    logStream.Position = _messageLocation[i];
                    yield return ReadHeader(logStream);
                }
                logStream.Close();
            }

        }

        public SysLogMessage GetMessage(int number)
        {
            Constraints.CheckBounds(number, 0, Count, "Message number");

            using (FileStream logStream = new FileStream(_fileName, FileMode.Open, FileAccess.Read))
            {
                // Offsets come from the index, so the number is the message's position in write
                // order.
                logStream.Position = _messageLocation[number];
                return ReadMessage(logStream);
            }
        }

        public SysLogMessageHeader GetHeader(int number)
        {
            Constraints.CheckBounds(number, 0, Count, "Message number");

            using (FileStream logStream = new FileStream(_fileName, FileMode.Open, FileAccess.Read))
            {
                logStream.Position = _messageLocation[number];
                return ReadHeader(logStream);
            }
        }

        #endregion

        /// <summary>
        /// Backup names join the directory with a backslash, the part of the file name before its
        /// first dot, an underscore, a number and the extension; for example, log.txt gives
        /// log_1.txt and log_2.txt. The file name must therefore contain a dot.
        /// </summary>
        public void BackupLog()
        {
            var fi = new FileInfo(_fileName);
            int z = 1;
            var isAdd = true;
            // Finds the first unused backup number z, stopping at the first gap.
            while (isAdd)
            {
                var copyFileFi = new FileInfo(string.Format("{0}\\{1}_{2}{3}", fi.DirectoryName, fi.Name.Remove(fi.Name.IndexOf('.')), z, fi.Extension));
                if (copyFileFi.Exists)
                    z++;
                else
                    isAdd = false;
            }
            
            // Deletes backups numbered from MaxLogNumber - 1 up to z - 1. With MaxLogNumber 3 and
            // existing copies _1 and _2, z is 3 and only _2 is deleted.
            for (int i = _maxLogNumber - 1; i < z; i++)
            {
                var deleteFi = new FileInfo(string.Format("{0}\\{1}_{2}{3}", fi.DirectoryName, fi.Name.Remove(fi.Name.IndexOf('.')), i, fi.Extension));
                deleteFi.Delete();
            }
            
            // Shifts the remaining backups up by one, highest number first, so no copy overwrites
            // a file that has not moved yet. In the example, _1 becomes _2.
            for (int i = _maxLogNumber - 1; i >= 1; i--)
            {
                var copyFileFi = new FileInfo(string.Format("{0}\\{1}_{2}{3}", fi.DirectoryName, fi.Name.Remove(fi.Name.IndexOf('.')), i, fi.Extension));
                if (copyFileFi.Exists)
                    copyFileFi.CopyTo(string.Format("{0}\\{1}_{2}{3}", fi.DirectoryName, fi.Name.Remove(fi.Name.IndexOf('.')), i + 1, fi.Extension), true);
            }
            // The current log is copied to _1 and then truncated to zero length. The index is
            // reset to match, while queued messages are kept.
            fi.CopyTo(string.Format("{0}\\{1}_{2}{3}", fi.DirectoryName, fi.Name.Remove(fi.Name.IndexOf('.')), 1, fi.Extension), true);
            fi.Create().Close();
            _messageLocation = new List<long>();
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Writes messages still in the queue, such as those left behind by an IOException in
            // WriteMessages, and records their offsets. I/O errors here are swallowed.
            if (_logMessage != null && _logMessage.Count > 0)
            {
                FileStream logstream = null;
                try
                {
                    logstream = new FileStream(_fileName, FileMode.Append, FileAccess.Write);
                    for (int i = 0; i < _logMessage.Count; i++)
                    {
                        _messageLocation.Add(logstream.Position);
                        var fastStream = new FastMemoryStream();
                        _logMessage[i].Dump(fastStream);

                        var b = fastStream.ToArray();
                        logstream.Write(BitConverter.GetBytes(b.Length), 0, 4);
                        logstream.Write(b, 0, b.Length);
                        logstream.WriteByte(0);
                    }
                    logstream.Close();
                }
                catch (IOException)
                {
                }
                finally
                {
                    if (logstream != null)
                    {
                        logstream.Dispose();
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        private SysLogMessage ReadMessage(FileStream logStream)
        {
            var b = new byte[4];
            logStream.Read(b, 0, 4);
            var size = BitConverter.ToInt32(b, 0);
            var buffer = new byte[size];
            logStream.Read(buffer, 0, buffer.Length);
            // The zero terminator marks the record boundary, so a different byte means the offset
            // and the file disagree.
            if (logStream.ReadByte() != 0)
            {
                throw new FormatException("Log File Format");
            }
            var fastStream = new FastMemoryStream(buffer);
            var header = new SysLogMessageHeader();
            // The header is restored first from the payload, and its class picks the message
            // subtype. RestoreData then continues reading from the same stream.
            header.Restore(fastStream);
            SysLogMessage message;
            switch (header._nClass)
            {
                case EMessageClass.Project_kernel:
                    message = new SysLogMessage_Project();
                    break;
                case EMessageClass.Project_Component:
                    message = new SysLogMessage_Component();
                    break;
                case EMessageClass.WTServer_kernel:
                    message = new SysLogMessage_WideTrack();
                    break;
                case EMessageClass.WTServer_Component:
                    message = new SysLogMessage_Module();
                    break;
                default:
                    // Message classes other than the four above are rejected with
                    // NotSupportedException.
                    throw new NotSupportedException("Message type");
            }
            message.RestoreData(fastStream);
            message.Header = header;
            return message;
        }

        /// <summary>
        /// Reads the full payload but decodes only the header, leaving the message body untouched.
        /// </summary>
        private SysLogMessageHeader ReadHeader(FileStream logStream)
        {

            var b = new byte[4];
            logStream.Read(b, 0, 4);
            var size = BitConverter.ToInt32(b, 0);
            var buffer = new byte[size];
            logStream.Read(buffer, 0, buffer.Length);
            if (logStream.ReadByte() != 0)
            {
                throw new FormatException("Log File Format");
            }
            var fastStream = new FastMemoryStream(buffer);
            var header = new SysLogMessageHeader();
            header.Restore(fastStream);
            return header;
        }

        #endregion

        #region Fields

        private int _maxMessages;
        private string _fileName;
        private bool _autoCreateNewLog;
        /// <summary>
        /// Start offset of each record in the file, in write order. Count is the length of this
        /// list.
        /// </summary>
        private List<long> _messageLocation;
        /// <summary>
        /// Messages queued but not yet written to the file.
        /// </summary>
        private List<SysLogMessage> _logMessage;

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.TDSTools
{
    // The system event log and settings files, on files in a temporary folder.
    public class LogAndSettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder, and the
        /// "N" format gives 32 hex digits without dashes for the folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tdstools-" + Guid.NewGuid().ToString("N"));

        public LogAndSettingsTests()
        {
            Directory.CreateDirectory(folder);
            // The program's host creates the trace sources at start; the settings code reports into them.
            if (Log.System == null)
                Log.Create();
        }

        public void Dispose()
        {
            // SystemLog holds its storage in static state that all tests share, so the storage is
            // detached before the folder that holds its file is removed.
            SystemLog.InitLog(null);
            // The recursive delete also removes the backup files and the "sub" folder created by
            // the settings test.
            Directory.Delete(folder, true);
        }

        // The part of a server module that the log asks for its levels and message kind.
        private sealed class Module : ILogSupport
        {
            /// <summary>
            /// At Warning, the first test sees its Error and Critical messages stored and its
            /// Information message dropped.
            /// </summary>
            public LogGravity Level = LogGravity.Warning;
            /// <summary>
            /// Stores the given level for every trace type, so each later GetTraceLevel call
            /// returns it.
            /// </summary>
            public void SetTraceLevel(int nTraceType, LogGravity nGravity) { Level = nGravity; }
            public SysLogMessage MakeMessage() { return new SysLogMessage_WideTrack(); }
            public string ManualTrace(string sInformatonName, string sInformationDescription) { return sInformatonName; }
            public LogGravity GetTraceLevel(int nTraceType) { return Level; }
        }

        [Fact]
        public void SystemLogWritesFilteredMessagesIntoTheBinaryStorage()
        {
            string file = Path.Combine(folder, "System.log");
            var storage = new BinaryLogStorage();
            // A false second argument means no backups, so a full log throws instead of rotating,
            // as FullLogThrowsOrIsBackedUp shows.
            storage.InitializeStorage(file, false);
            SystemLog.InitLog(storage);
            var module = new Module();

            // The format string and its argument are stored as separate parameters 0 and 1 and are
            // not formatted together, as the asserts below read them.
            SystemLog.Message(module, 3, LogGravity.Error, "disk {0} full", "C");
            SystemLog.Message(module, 3, LogGravity.Information, "filtered out");
            SystemLog.Message(module, 4, LogGravity.Critical, new InvalidOperationException("boom"));
            // CanSaveMessage is static, so it is set back to true right after the suppressed call,
            // which is dropped even though Error passes the level check.
            SystemLog.CanSaveMessage = false;
            SystemLog.Message(module, 3, LogGravity.Error, "not saved");
            SystemLog.CanSaveMessage = true;

            // Two of the five messages remain: the Information message fails the Warning level and
            // "not saved" is suppressed.
            Assert.Equal(2, storage.Count);
            SysLogMessage first = storage.GetMessage(0);
            Assert.Equal(LogGravity.Error, first.Gravity);
            Assert.Equal(3, first.TraceType);
            Assert.Equal("disk {0} full", first.GetParameter(0));
            Assert.Equal("C", first.GetParameter(1));
            Assert.Contains("Exception: boom", (string)storage.GetMessage(1).GetParameter(99));
            var headers = new List<LogGravity>();
            // The requested range of ten is larger than what is stored, and the enumerator yields
            // only the two stored headers, in the order they were written.
            IEnumerator<SysLogMessageHeader> e = storage.GetHeaders(0, 10);
            while (e.MoveNext()) headers.Add((LogGravity)e.Current._nTraceLevel);
            Assert.Equal(new[] { LogGravity.Error, LogGravity.Critical }, headers.ToArray());

            // Reopening rebuilds the index from the length-prefixed records.
            var reopened = new BinaryLogStorage();
            reopened.InitializeStorage(file, false);
            Assert.Equal(2, reopened.Count);
            Assert.Equal("C", reopened.GetMessage(0).GetParameter(1));
            // Index 2 is one past the last record; ThrowsAny accepts any exception type derived
            // from ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => reopened.GetMessage(2));
        }

        [Fact]
        public void FullLogThrowsOrIsBackedUp()
        {
            string file = Path.Combine(folder, "Full.log");
            var storage = new BinaryLogStorage();
            storage.InitializeStorage(file, false);
            // A cap of one lets two writes in and then reports IsLogOverflow; with backups off,
            // the third write throws OverflowException.
            storage.MaxMessages = 1;
            storage.WriteMessages(new SysLogMessage_WideTrack());
            storage.WriteMessages(new SysLogMessage_WideTrack());
            Assert.True(storage.IsLogOverflow);
            Assert.Throws<OverflowException>(() => storage.WriteMessages(new SysLogMessage_WideTrack()));

            string rotatingFile = Path.Combine(folder, "Rotating.log");
            var rotating = new BinaryLogStorage();
            // With backups on, the write that overflows moves the file's contents to a numbered
            // backup, leaving the main file empty and Count at 0.
            rotating.InitializeStorage(rotatingFile, true);
            rotating.MaxMessages = 1;
            rotating.WriteMessages(new SysLogMessage_WideTrack());
            rotating.WriteMessages(new SysLogMessage_WideTrack());
            // The backup name is the base name plus "_1", keeping the extension.
            Assert.True(File.Exists(Path.Combine(folder, "Rotating_1.log")));
            Assert.Equal(0, new FileInfo(rotatingFile).Length);
            Assert.Equal(0, rotating.Count);
        }

        [Fact]
        public void BackupsMoveUpOneNumberAndStopAtMaxLogNumber()
        {
            string file = Path.Combine(folder, "Kept.log");
            var storage = new BinaryLogStorage();
            storage.InitializeStorage(file, true);
            // Rotations produce numbered backups, and MaxLogNumber is set to 3 here.
            storage.MaxLogNumber = 3;
            storage.MaxMessages = 1;
            storage.WriteMessages(new SysLogMessage_WideTrack());
            storage.WriteMessages(new SysLogMessage_WideTrack());
            // This first backup holds the two messages written under a cap of one.
            byte[] older = File.ReadAllBytes(Path.Combine(folder, "Kept_1.log"));
            // Raising the cap to two makes the third following write overflow, so Kept_1 shifts to
            // Kept_2 and a new Kept_1 receives three messages.
            storage.MaxMessages = 2;
            storage.WriteMessages(new SysLogMessage_WideTrack());
            storage.WriteMessages(new SysLogMessage_WideTrack());
            storage.WriteMessages(new SysLogMessage_WideTrack());

            Assert.Equal(older, File.ReadAllBytes(Path.Combine(folder, "Kept_2.log")));
            // The messages are all alike, so three records take 3/2 the bytes of two; for example,
            // a 100-byte two-record backup gives a 150-byte new one.
            Assert.Equal(older.Length * 3 / 2, new FileInfo(Path.Combine(folder, "Kept_1.log")).Length);
            // Two rotations leave only Kept_1 and Kept_2, and no Kept_3 appears.
            Assert.False(File.Exists(Path.Combine(folder, "Kept_3.log")));
        }

        [Fact]
        public void CorruptLogFileIsTruncatedOnOpen()
        {
            string file = Path.Combine(folder, "Corrupt.log");
            // These bytes are not read back as a message: opening truncates the file to zero
            // length instead of failing, and writing then starts a fresh log.
            File.WriteAllBytes(file, new byte[] { 2, 0, 0, 0, 9, 9, 7, 1 });
            var storage = new BinaryLogStorage();
            storage.InitializeStorage(file, false);
            Assert.Equal(0, new FileInfo(file).Length);
            Assert.Equal(0, storage.Count);
            storage.WriteMessages(new SysLogMessage_WideTrack());
            Assert.Equal(1, storage.Count);
            // The header's class comes from the message type, and the WideTrack message is
            // recorded as WTServer_kernel.
            Assert.Equal(EMessageClass.WTServer_kernel, storage.GetHeader(0)._nClass);
        }

        [Fact]
        public void PublishExeptionListsTheInnerExceptions()
        {
            // The published text lists the outer exception, then the "InnerExeption:" marker,
            // matched here as the method spells it, then the inner exception.
            string text = SystemLog.PublishExeption(new ApplicationException("outer", new IOException("inner")));
            Assert.Contains("Exception: outer", text);
            Assert.Contains("InnerExeption:", text);
            Assert.Contains("Exception: inner", text);
        }

        [Fact]
        public void CommonSettingsWritesAndReadsANodeByKey()
        {
            // The "sub" folder does not exist yet, and WriteData still writes the file, so it
            // creates the path.
            string file = Path.Combine(folder, "sub", "WT.Settings.config");
            // The callback receives the node stored under the key, cast here to XmlElement so an
            // attribute can be set on it.
            CommonSettings.WriteData(file, "ControlServiceSettings", (doc, node) =>
            {
                ((XmlElement)node).SetAttribute("Port", "8090");
                return true;
            });

            string port = null;
            // ReadData returns true when the key is present and hands its node to the callback,
            // which copies out the Port value.
            Assert.True(CommonSettings.ReadData(file, "ControlServiceSettings", (doc, node) =>
            {
                port = node.Attributes["Port"].Value;
                return true;
            }));
            Assert.Equal("8090", port);
            // An absent key makes ReadData return false without calling into an error.
            Assert.False(CommonSettings.ReadData(file, "Other", (doc, node) => true));

            // A missing file is created empty, and holds no key.
            string absent = Path.Combine(folder, "New.config");
            // A missing file makes ReadData return false and leaves behind a new file whose text
            // is an empty Options element.
            Assert.False(CommonSettings.ReadData(absent, "ControlServiceSettings", (doc, node) => true));
            Assert.Contains("<Options />", File.ReadAllText(absent));
        }
    }
}

/*
 * Round-trips a CompoundStorage section through a temporary file. The first test writes a version
 * number and three pen streams, renames one stream and deletes another, then closes. It reopens
 * the file through CompoundStorage and also through the lower-level Storage API, to confirm
 * exactly what survived. Each test instance gets its own file name from a fresh Guid, and Dispose
 * deletes the file. The empty storage id case checks that the streams then sit at the file's root
 * instead of in a child storage.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Xunit;

namespace Ralvatix.Tests.CompoundFile
{
    // The trend section container as 025 creates it: one file, one child storage per section.
    public class CompoundStorageTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "cs-" + Guid.NewGuid().ToString("N") + ".trd");
        private readonly TraceSource trace = new TraceSource("CompoundStorageTests");

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so a test that never created the file
            // still cleans up.
            File.Delete(this.path);
        }

        private static void Write(Stream stream, params byte[] data)
        {
            // Disposes the stream after writing, so each CreateStream result is closed before the
            // next stream is created or the storage is closed.
            using (stream)
            {
                stream.Write(data, 0, data.Length);
            }
        }

        [Theory]
        [InlineData("Section1")]
        [InlineData("")]
        public void SectionStreamsAndVersionSurviveCloseAndReopen(string storageId)
        {
            CompoundStorage storage = new CompoundStorage(this.path, storageId, this.trace);
            Assert.True(storage.IsNew);
            storage.Open(AccessMode.ReadWrite);
            Assert.Equal(0, storage.ReadVersionFormat());
            storage.WriteVersionFormat(3);
            Write(storage.CreateStream("Pen1"), 1, 2, 3);
            Write(storage.CreateStream("Pen2"), 4);
            Write(storage.CreateStream("Pen3"), 5);
            storage.RenameStream("Pen2", "Pen4");
            storage.DeleteStream("Pen3");
            // Deleting a stream name that does not exist is expected not to throw.
            storage.DeleteStream("Missing");
            storage.Close();
            // After Close, the length the storage reports must equal the file's size on disk.
            Assert.Equal(new FileInfo(this.path).Length, storage.GetStorageLength());

            using (CompoundStorage reopened = new CompoundStorage(this.path, storageId, this.trace))
            {
                Assert.False(reopened.IsNew);
                reopened.Open(AccessMode.Read);
                Assert.Equal(3, reopened.ReadVersionFormat());
                using (Stream pen1 = reopened.OpenStream("Pen1"))
                {
                    Assert.Equal(3, pen1.Length);
                    Assert.Equal(2, new BinaryReader(pen1).ReadBytes(3)[1]);
                }

                using (Stream pen4 = reopened.OpenStream("Pen4"))
                {
                    Assert.Equal(4, pen4.ReadByte());
                }
            }

            using (Storage file = Storage.OpenCompoundFile(this.path, Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
            {
                // With an empty storageId the streams live in the root, so the file itself is
                // checked; otherwise the named child storage is opened.
                Storage section = storageId.Length > 0 ? file.OpenStorage(storageId, Storage.OpenMode.OpenExisting, Storage.AccessMode.Read) : file;
                Assert.True(section.IsExist("Pen1") && section.IsExist("Pen4"));
                Assert.False(section.IsExist("Pen2") || section.IsExist("Pen3"));
                section.Dispose();
            }
        }

        [Fact]
        public void OpenForReadingOfAMissingFileThrows()
        {
            CompoundStorage storage = new CompoundStorage(this.path, "Section1", this.trace);
            Assert.Throws<FileNotFoundException>(() => storage.Open(AccessMode.Read));
            // Opening for reading must not create the missing file as a side effect.
            Assert.False(File.Exists(this.path));
        }
    }
}

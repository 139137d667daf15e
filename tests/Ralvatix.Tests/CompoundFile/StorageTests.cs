/*
 * Exercises Storage, the wrapper over compound files, through write-then-reopen round trips on two
 * temporary files that Dispose deletes. Write and Read are helpers that dispose each stream inside
 * their using blocks; Read copies a whole stream into a MemoryStream. The tests cover a storage
 * nested in the file with a stream inside it, and renaming, deleting, item sizes, element times
 * and ids. They also cover copying one file into another, and how OpenAndCreateIfNotExist differs
 * from CreateNew for files and streams. Finally they check how storage errors map to .NET
 * exceptions whose inner COMException keeps the original error code.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Xunit;
using AccessMode = Ralvatix.Tools.CompoundFile.Storage.AccessMode;
using OpenMode = Ralvatix.Tools.CompoundFile.Storage.OpenMode;

namespace Ralvatix.Tests.CompoundFile
{
    // Compound files are written and read through Storage as 013 and 019 do: storages holding streams,
    // each stream disposed before the storage is committed and disposed.
    public class StorageTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "cf-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string copyPath = Path.Combine(Path.GetTempPath(), "cf-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            File.Delete(this.path);
            File.Delete(this.copyPath);
        }

        /// <summary>
        /// Uses CreateNew, so an existing stream of that name is replaced by an empty one before
        /// the data goes in.
        /// </summary>
        private static void Write(Storage storage, string name, byte[] data)
        {
            using (Stream stream = storage.OpenStream(name, OpenMode.CreateNew, AccessMode.ReadWrite))
            {
                stream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Reads from the stream's current position to its end; a freshly opened stream starts at
        /// zero, so the full contents come back.
        /// </summary>
        private static byte[] Read(Storage storage, string name)
        {
            using (Stream stream = storage.OpenStream(name, OpenMode.OpenExisting, AccessMode.Read))
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        [Fact]
        public void StreamWrittenInAStorageComesBackAfterReopen()
        {
            // The cast to byte wraps: i = 256 gives 0, so the data repeats 0..255. Its length of
            // 10000 is checked again through ElementInfo.Size.
            byte[] data = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.OpenAndCreateIfNotExist, AccessMode.ReadWrite))
            using (Storage tables = file.OpenStorage("Tables", OpenMode.OpenAndCreateIfNotExist, AccessMode.ReadWrite))
            {
                Write(tables, "MetaInfo", data);
                // The child storage is committed before its parent file, the same inner-first
                // order the class comment asks for disposal.
                tables.Commit();
                file.Commit();
            }

            // A standard compound file: the MS-CFB signature heads it.
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }, File.ReadAllBytes(this.path).Take(8));
            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.OpenExisting, AccessMode.Read))
            using (Storage tables = file.OpenStorage("Tables", OpenMode.OpenExisting, AccessMode.Read))
            {
                Assert.Equal(data, Read(tables, "MetaInfo"));
                // Enumerating a Storage yields ElementInfo only for its direct children: the root
                // lists just Tables, not the MetaInfo stream inside it.
                ElementInfo section = Assert.Single(file.Cast<ElementInfo>());
                Assert.Equal(("Tables", ElementInfo.ElementTypeCode.Storage), (section.Name, section.ElementType));
                ElementInfo stream = Assert.Single(tables.Cast<ElementInfo>());
                Assert.Equal(("MetaInfo", ElementInfo.ElementTypeCode.Stream, 10000L), (stream.Name, stream.ElementType, stream.Size));
            }
        }

        [Fact]
        public void ElementsAreRenamedDeletedTimedAndCopied()
        {
            Guid id = Guid.NewGuid();
            DateTime created = new DateTime(2020, 5, 17, 10, 30, 0, DateTimeKind.Utc);
            DateTime modified = new DateTime(2021, 2, 3, 4, 5, 6, DateTimeKind.Utc);
            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.CreateNew, AccessMode.ReadWrite))
            {
                using (Storage section = file.OpenStorage("Section", OpenMode.CreateNew, AccessMode.ReadWrite))
                {
                    // The Id set on the child storage is read back from the parent's ElementInfo
                    // and again from the copy, so CopyTo keeps it.
                    section.Id = id;
                    Write(section, "Data", new byte[] { 7, 8, 9 });
                }

                Write(file, "Old", new byte[] { 1, 2 });
                file.Rename("Old", "New");
                Assert.False(file.IsExist("Old"));
                Assert.Equal(new byte[] { 1, 2 }, Read(file, "New"));
                Assert.Equal(2, file.GetItemSize("New"));
                // GetItemSize answers -1 for a name that is not present instead of throwing.
                Assert.Equal(-1, file.GetItemSize("Old"));
                // Delete returns true when it removed something and false when the name is already
                // gone.
                Assert.True(file.Delete("New"));
                Assert.False(file.Delete("New"));

                file.SetTimes("Section", created, modified, modified);
                ElementInfo info = file.Cast<ElementInfo>().Single(e => e.Name == "Section");
                // Times are compared as file times, which are UTC instants, so a difference in
                // DateTime Kind between the written and the read value does not matter.
                Assert.Equal(created.ToFileTime(), info.CreateTime.ToFileTime());
                Assert.Equal(modified.ToFileTime(), info.ModifyTime.ToFileTime());
                Assert.Equal(id, info.Id);

                using (Storage copy = Storage.OpenCompoundFile(this.copyPath, OpenMode.CreateNew, AccessMode.ReadWrite))
                {
                    // CopyTo copies this storage's whole tree into the other file, which is
                    // committed on its own before it closes.
                    file.CopyTo(copy);
                    copy.Commit();
                }
            }

            using (Storage copy = Storage.OpenCompoundFile(this.copyPath, OpenMode.OpenExisting, AccessMode.Read))
            using (Storage section = copy.OpenStorage("Section", OpenMode.OpenExisting, AccessMode.Read))
            {
                Assert.Equal(id, section.Id);
                Assert.Equal(new byte[] { 7, 8, 9 }, Read(section, "Data"));
            }
        }

        [Fact]
        public void OpenAndCreateIfNotExistKeepsWhatIsThereAndCreateNewReplacesIt()
        {
            // No Commit here; the next open still expects the one-byte stream, so disposal alone
            // keeps the data.
            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.OpenAndCreateIfNotExist, AccessMode.ReadWrite))
            {
                Write(file, "Kept", new byte[] { 1 });
            }

            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.OpenAndCreateIfNotExist, AccessMode.ReadWrite))
            {
                using (Stream stream = file.OpenStream("Kept", OpenMode.OpenAndCreateIfNotExist, AccessMode.ReadWrite))
                {
                    Assert.Equal(1, stream.Length);
                }

                // CreateNew on an existing stream truncates it to zero length instead of failing.
                using (Stream stream = file.OpenStream("Kept", OpenMode.CreateNew, AccessMode.ReadWrite))
                {
                    Assert.Equal(0, stream.Length);
                }
            }

            // CreateNew on the whole file likewise starts an empty file, whatever the file held
            // before.
            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.CreateNew, AccessMode.ReadWrite))
            {
                Assert.Empty(file.Cast<ElementInfo>());
            }
        }

        [Fact]
        public void StorageErrorsBecomeDotNetExceptions()
        {
            FileNotFoundException missing = Assert.Throws<FileNotFoundException>(() => Storage.OpenCompoundFile(this.path, OpenMode.OpenExisting, AccessMode.Read));
            // The message names the path, and the COM error code travels on as the inner
            // exception.
            Assert.Contains(this.path, missing.Message);
            Assert.Equal(unchecked((int)0x80030002), Assert.IsType<COMException>(missing.InnerException).ErrorCode);
            Assert.Throws<ArgumentNullException>(() => Storage.OpenCompoundFile(null, OpenMode.OpenExisting, AccessMode.Read));
            Assert.Throws<ArgumentEmptyException>(() => Storage.OpenCompoundFile(string.Empty, OpenMode.OpenExisting, AccessMode.Read));

            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.CreateNew, AccessMode.ReadWrite))
            {
                // A second open of a file already held open for read-write fails with an
                // IOException.
                IOException shared = Assert.Throws<IOException>(() => Storage.OpenCompoundFile(this.path, OpenMode.OpenAndCreateIfNotExist, AccessMode.ReadWrite));
                Assert.Equal(unchecked((int)0x80030020), ((COMException)shared.InnerException).ErrorCode);
                file.OpenStorage("Section", OpenMode.CreateNew, AccessMode.ReadWrite).Dispose();
                // CreateAndFailIfExist on an existing child storage fails and names that storage
                // in the message.
                IOException exists = Assert.Throws<IOException>(() => file.OpenStorage("Section", OpenMode.CreateAndFailIfExist, AccessMode.ReadWrite));
                Assert.Contains("Section", exists.Message);
                Assert.Equal(unchecked((int)0x80030050), ((COMException)exists.InnerException).ErrorCode);
                Assert.Throws<FileNotFoundException>(() => file.OpenStream("Missing", OpenMode.OpenExisting, AccessMode.Read));
                // A slash in a stream name is refused with an IOException.
                Assert.Throws<IOException>(() => file.OpenStream("a/b", OpenMode.CreateNew, AccessMode.ReadWrite));
                Assert.Throws<ArgumentEmptyException>(() => file.OpenStream(string.Empty, OpenMode.CreateNew, AccessMode.ReadWrite));
                using (file.OpenStream("Open", OpenMode.CreateNew, AccessMode.ReadWrite))
                {
                    // A stream that is still open cannot be opened a second time; the exact
                    // exception type is not pinned down.
                    Assert.ThrowsAny<Exception>(() => file.OpenStream("Open", OpenMode.OpenExisting, AccessMode.Read));
                }
            }

            // The file now exists on disk, so CreateAndFailIfExist on it fails.
            Assert.Throws<IOException>(() => Storage.OpenCompoundFile(this.path, OpenMode.CreateAndFailIfExist, AccessMode.ReadWrite));
            using (Storage file = Storage.OpenCompoundFile(this.path, OpenMode.OpenExisting, AccessMode.Read))
            {
                // A file opened read-only refuses write access with a SecurityException, whether
                // an existing stream is opened or a new one is created.
                Assert.Throws<SecurityException>(() => file.OpenStream("Open", OpenMode.OpenExisting, AccessMode.ReadWrite));
                Assert.Throws<SecurityException>(() => file.OpenStream("New", OpenMode.CreateNew, AccessMode.Write));
            }
        }
    }
}

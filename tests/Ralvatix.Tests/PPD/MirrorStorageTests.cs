/*
 * Tests a compound-file mirror store kept in a fresh temporary folder for each test instance: the
 * constructor creates the folder and Dispose deletes it with everything in it. One test writes a
 * log's info, a component's info and an algorithm's data, closes the store, reopens it on the same
 * folder and name, and reads them back; it also checks that log numbers carry on from where they
 * stopped. Another test checks that shorter algorithm data written over longer data leaves only
 * the shorter bytes. The last test writes a compound file whose "FileInfo" stream holds other text
 * and expects opening it to throw.
 */
using System;
using System.IO;
using OBRETIX.Tools.WTMirrorStorage;
using Xunit;

namespace Ralvatix.Tests.PPD
{
    // The mirror storage compound file with its numbered logs.
    public class MirrorStorageTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each test instance gets its own
        /// folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mirror-" + Guid.NewGuid().ToString("N"));

        public MirrorStorageTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete removes the store's files along with the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LogsSurviveReopening()
        {
            Guid component = Guid.NewGuid();
            Guid algorithm = Guid.NewGuid();
            using (MirrorStorage storage = new MirrorStorage(folder, "mirror"))
            {
                // A new store numbers its logs from 0, so the second CreateNewLog below gives 1.
                DataLog first = storage.CreateNewLog();
                Assert.Equal(0, first.LogNumber);
                first.SetLogInfo(new byte[] { 1, 2, 3 });
                using (ComponentInfo info = first.GetComponentInfo(component, folder))
                {
                    info.SetComponentInfo(new byte[] { 9, 8 });
                    info.SetAlgorithm(algorithm, new byte[] { 7 });
                }
                Assert.Equal(1, storage.CreateNewLog().LogNumber);
            }

            // Reopening with the same folder and name reads the file written above: logs 0 and 1
            // exist, so LastCorrectLogNumber is 1.
            using (MirrorStorage storage = new MirrorStorage(folder, "mirror"))
            {
                Assert.Equal(1, storage.LastCorrectLogNumber);
                int[] invalid;
                // With both logs readable, CheckAllLog returns true and leaves no numbers in the
                // invalid array.
                Assert.True(storage.CheckAllLog(out invalid));
                Assert.Empty(invalid);
                DataLog first = storage.GetLog(0);
                Assert.Equal(new byte[] { 1, 2, 3 }, first.GetLogInfo());
                Assert.True(first.IsComponentExist(component));
                using (ComponentInfo info = first.GetComponentInfo(component, folder))
                {
                    Assert.Equal(new byte[] { 9, 8 }, info.GetComponentInfo());
                    Assert.True(info.AlgorithmExists(algorithm));
                    Assert.Equal(new byte[] { 7 }, info.GetAlgorithm(algorithm));
                }
                // Numbering continues after reopening: logs 0 and 1 exist, so the next one is 2.
                Assert.Equal(2, storage.CreateNewLog().LogNumber);
            }
            // A Guid turned into Converter's string form and back must come out equal.
            Assert.Equal(component, Converter.StringToGuid(Converter.GuidToString(component)));
        }

        [Fact]
        public void ShorterAlgorithmDataReplacesTheLongerOne()
        {
            Guid algorithm = Guid.NewGuid();
            using (MirrorStorage storage = new MirrorStorage(folder, "mirror"))
            using (ComponentInfo info = storage.CreateNewLog().GetComponentInfo(Guid.NewGuid(), folder))
            {
                info.SetAlgorithm(algorithm, new byte[] { 6, 6, 6 });
                // Three bytes are written and then one byte for the same algorithm, so the read
                // must give exactly {7}, with no leftover 6, 6 from the longer write.
                info.SetAlgorithm(algorithm, new byte[] { 7 });
                Assert.Equal(new byte[] { 7 }, info.GetAlgorithm(algorithm));
            }
        }

        [Fact]
        public void OtherFormatIsRefused()
        {
            using (MirrorStorage storage = new MirrorStorage(folder, "good"))
            {
            }
            // Finds the file the first store created by searching every directory under the temp
            // path for a name ending in "good.odb", and takes the first match.
            string good = Directory.GetFiles(Path.GetDirectoryName(folder), "*good.odb", SearchOption.AllDirectories)[0];
            // The new file sits beside it with "other.odb" in place of "good.odb", which is where
            // the store named "other" at the last line looks.
            string other = good.Replace("good.odb", "other.odb");
            using (var file = Ralvatix.Tools.CompoundFile.Storage.OpenCompoundFile(other,
                Ralvatix.Tools.CompoundFile.Storage.OpenMode.CreateNew, Ralvatix.Tools.CompoundFile.Storage.AccessMode.ReadWrite))
            {
                using (Stream stream = file.OpenStream("FileInfo", Ralvatix.Tools.CompoundFile.Storage.OpenMode.CreateNew,
                    Ralvatix.Tools.CompoundFile.Storage.AccessMode.ReadWrite))
                {
                    // The FileInfo stream gets the bytes of "SomethingElse" instead of what
                    // MirrorStorage writes there.
                    byte[] data = Converter.StringToByteArray("SomethingElse");
                    stream.Write(data, 0, data.Length);
                }
                file.Commit();
            }
            // Assert.Throws passes only when exactly System.Exception is thrown, not a derived
            // type.
            Assert.Throws<Exception>(() => new MirrorStorage(folder, "other"));
        }
    }
}

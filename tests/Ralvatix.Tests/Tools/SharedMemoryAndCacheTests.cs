/*
 * Two mailboxes opened with one name and size share a region: the writer's Open creates it, the
 * reader's OpenOnRead attaches after the first write, and each ReadString gets the latest text
 * written. The chunked stream is filled through a StreamWriter that leaves it open, then rewound
 * and read back. The cache test uses the shared Cache.Instance, so keys carry a unique prefix and
 * the items left over are removed.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Ralvatix.Tools.Caching;
using Ralvatix.Tools.IO;
using Xunit;
using SharedMemoryMailbox = Ralvatix.Tools.SharedMemory.SharedMemory;

namespace Ralvatix.Tests.Tools
{
    // The named text mailbox (051 reads what the service writes), the chunked memory stream and the cache's expiry.
    public class SharedMemoryAndCacheTests
    {
        [Fact]
        public void TextWrittenToTheMailboxIsReadThroughAnotherMapping()
        {
            // A unique name keeps this mapping apart from any other run.
            string name = "RalvatixTest" + Guid.NewGuid().ToString("N");
            var writer = new SharedMemoryMailbox(name, 1024);
            var reader = new SharedMemoryMailbox(name, 1024);
            Assert.True(writer.Open());
            try
            {
                writer.WriteString("service started");
                Assert.True(reader.OpenOnRead());
                string message;
                reader.ReadString(out message);
                Assert.Equal("service started", message);

                writer.WriteString("stop");
                reader.ReadString(out message);
                Assert.Equal("stop", message);
                reader.Close();
            }
            finally
            {
                writer.Close();
                // Removes the backing file under /dev/shm so the mapping does not outlive the
                // test.
                System.IO.File.Delete(System.IO.Path.Combine("/dev/shm", name + ".map"));
            }
        }

        // A writer over the chunked memory stream flushes when it is closed; what it wrote stays.
        [Fact]
        public void TextWrittenThroughAWriterStaysInTheChunkedStream()
        {
            var stream = new ChunkedMemoryStream(4);
            // The text is 9 bytes in UTF-8, more than the 4 given to the stream; leaveOpen true
            // keeps the stream usable after the writer is disposed.
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 16, true))
                writer.Write("pump 7 on");
            stream.Position = 0;
            Assert.Equal("pump 7 on", new StreamReader(stream).ReadToEnd());
        }

        [Fact]
        public void ExpiredCacheItemIsGone_DependentItemsGoWithTheirItem()
        {
            Cache cache = Cache.Instance;
            string key = "test-" + Guid.NewGuid().ToString("N");

            cache.AddItem(key + "keep", 1);
            // An absolute expiry already past, so Get finds nothing.
            cache.AddItem(key + "old", 2, DateTime.UtcNow.AddSeconds(-1));
            // Present just after adding; the 150 ms sleep outlasts the 50 ms.
            cache.AddItem(key + "short", 3, TimeSpan.FromMilliseconds(50));
            Assert.Equal(3, cache.Get(key + "short"));
            Thread.Sleep(150);

            Assert.Equal(1, cache.Get(key + "keep"));
            Assert.Null(cache.Get(key + "old"));
            Assert.Null(cache.Get(key + "short"));

            cache.AddItem(key + "part", 4);
            // Depends on the "part" key: Remove returns the removed value 5 and takes "part" with
            // it.
            cache.AddItem(key + "whole", 5, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, new[] { key + "part" });
            Assert.Equal(5, cache.Remove(key + "whole"));
            Assert.Null(cache.Get(key + "part"));
            cache.Remove(key + "keep");
        }
    }
}

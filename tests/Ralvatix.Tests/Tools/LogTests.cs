using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Every trace source made by Log writes XML to "<module>_<source>Log.xml" in the log folder and
    // rotates the file to _old1/_old2 past the size limit.
    // Log holds process-wide settings (size limit, folder): the tests that set them do not run in parallel.
    [Collection("Ralvatix.Tools.Log")]
    public class LogTests
    {
        [Fact]
        public void TracesLandInTheSourcesFileWhichRotatesPastTheSizeLimit()
        {
            Log.Create(4096);
            string name = "RotTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            TraceSource source = Log.CreateTrace(name, SourceLevels.All);

            for (int i = 0; i < 200; i++)
                source.TraceData(TraceEventType.Warning, i, "message number " + i);
            source.Close();

            string[] files = Directory.GetFiles(Log.LogFileFolder, "*_" + name + "Log*.xml");
            try
            {
                Assert.Contains(files, f => f.EndsWith(name + "Log.xml"));
                Assert.Contains(files, f => f.EndsWith(name + "Log_old1.xml"));
                Assert.Contains(files, f => f.EndsWith(name + "Log_old2.xml"));
                string current = files.Single(f => f.EndsWith(name + "Log.xml"));
                Assert.Contains("message number 199", File.ReadAllText(current));
                Assert.True(new FileInfo(files.Single(f => f.EndsWith("_old1.xml"))).Length > 4096);
            }
            finally
            {
                foreach (string file in files)
                    File.Delete(file);
            }
        }
    }
}

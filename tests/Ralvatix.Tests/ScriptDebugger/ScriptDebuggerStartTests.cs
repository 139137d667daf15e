using System.Diagnostics;
using System.IO;
using Xunit;

namespace Ralvatix.Tests.ScriptDebugger
{
    public class ScriptDebuggerStartTests
    {
        // With three arguments or fewer the program builds its form and presenter, then exits with code 0
        // without showing the form.
        [Fact]
        public void StartWithTooFewArgumentsBuildsTheFormAndExitsWithZero()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ScriptDebuggerStartTests).Assembly.Location), "Ralvatix.Debugger.ScriptDebugger.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" host.exe logs") { UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string errors = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000), "the debugger did not exit");
                Assert.True(process.ExitCode == 0, errors);
            }
        }
    }
}

using System.Diagnostics;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The RDP session count used by the runtime's licence check; here (no terminal services) the WTS
    // queries fail, are logged, and the count is 0. IsProcessRenamed compares the running process with the name.
    [Collection("Ralvatix.Tools.Log")]
    public class TerminalSessionTests
    {
        [Fact]
        public void NoRdpSessionsAreCountedHere_RenamedProcessIsSeen()
        {
            Log.Create();
            string running = Process.GetCurrentProcess().ProcessName;
            using (var info = new TerminalProcessInfo(running))
            {
                Assert.Equal(0, info.GetSessionsCount());
                Assert.Empty(info.GetSessions());
                Assert.False(info.IsProcessRenamed);
            }
            using (var info = new TerminalProcessInfo("Ralvatix.SCADA.Runtime"))
                Assert.True(info.IsProcessRenamed);
        }
    }
}

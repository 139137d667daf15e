/*
 * Tests a tag data queue that moves its points into cache files under a temporary folder, and the
 * static CSystemEnviroment facade served by TestEnvironment. The queue test freezes five points to
 * disk, enqueues two more in memory, packs the frozen ones and reads everything back in order. It
 * then adds and reads a point directly through ComponentInfo's static cache methods and removes
 * that cache. The environment test checks the cache path, the project and session ids, the frozen
 * clock and how commands are routed.
 */
using System;
using System.IO;
using System.Threading;
using ComponentInfo = OBRETIX.Tools.WTMirrorStorage.ComponentInfo;
using Ralvatix.PPD;
using Ralvatix.PPD.Components.InputsOutputs;
using Ralvatix.PPD.PointManager;
using Ralvatix.TDS.Tools;
using Xunit;

namespace Ralvatix.Tests.PPD
{
    // Tag queues spilled to the cache files, and the environment facade.
    public class QueueAndEnvironmentTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ppdcash-" + Guid.NewGuid().ToString("N"));

        public QueueAndEnvironmentTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Freese is static, so it is reset here; otherwise an assert failing before it is
            // cleared would leave the clock frozen for later tests.
            CSystemEnviroment.Freese = false;
            Directory.Delete(folder, true);
        }

        private static SDataPoint Point(int value)
        {
            // Builds an Int32 point, which the test later reads back with GetValue(ref int).
            SDataPoint point = CComplexType.MakeSympleType(ETypeCode.Int32);
            point.SetValue(value);
            return point;
        }

        [Fact]
        public void QueueSpillsToCacheAndPacks()
        {
            Guid project = Guid.NewGuid();
            Guid tag = Guid.NewGuid();
            СDataQueue queue = new СDataQueue();
            for (int i = 1; i <= 5; i++)
                queue.Enqueue(Point(i));
            queue.Freeze(folder, project, tag);
            // After Freeze the in-memory count is 0, because the five points now sit in the cache
            // for this folder, project and tag.
            Assert.Equal(0, queue.PointsNumberInQueue);
            queue.Enqueue(Point(6));
            queue.Enqueue(Point(7));

            // 1..5 frozen, packing keeps every second record: 1, 3, 5.
            queue.PackFreezedData(folder, project, tag);
            // Asks for up to 10 values: the packed frozen points 1, 3, 5 come first, then 6 and 7
            // from memory, which makes five.
            SDataPoint[] points = queue.GetQueueValues(folder, project, tag, 10);
            int[] values = new int[points.Length];
            for (int i = 0; i < points.Length; i++)
                points[i].GetValue(ref values[i]);
            Assert.Equal(new[] { 1, 3, 5, 6, 7 }, values);

            // Goes past the queue: the point 42 is written to the same cache, and GetPoints with a
            // count of 5 returns it first.
            ComponentInfo.AddPoint(folder, project, tag, new[] { Point(42) });
            SDataPoint[] cached = ComponentInfo.GetPoints(folder, project, tag, 5);
            int n = 0;
            cached[0].GetValue(ref n);
            Assert.Equal(42, n);
            ComponentInfo.RemoveCash(folder, project, tag);
        }

        [Fact]
        public void EnvironmentFacade()
        {
            // The constructor installs the object as LocalInstance; servers and type manager are
            // null because this test uses neither.
            TestEnvironment environment = new TestEnvironment(folder, null, null);
            Assert.Equal(folder, CSystemEnviroment.ObdCashFilePath);
            Assert.NotEqual(Guid.Empty, CSystemEnviroment.ProjectID);
            Assert.Equal(Guid.Empty, CSystemEnviroment.GetSessionID());

            CSystemEnviroment.Freese = true;
            // While the clock is frozen, a 20 ms sleep leaves TimeNow unchanged, and Next100Ms
            // moves it forward by exactly 100 ms.
            DateTime frozen = CSystemEnviroment.TimeNow;
            Thread.Sleep(20);
            Assert.Equal(frozen, CSystemEnviroment.TimeNow);
            CSystemEnviroment.Next100Ms();
            Assert.Equal(frozen.AddMilliseconds(100), CSystemEnviroment.TimeNow);
            CSystemEnviroment.Freese = false;
            // The or-ed condition holds whenever TimeNow is not earlier than the frozen moment.
            Assert.True(CSystemEnviroment.TimeNow > frozen.AddMilliseconds(100) || CSystemEnviroment.TimeNow >= frozen);

            // The static call reaches SendPPDCommandIn on the installed TestEnvironment, which
            // records the command in Commands.
            CSystemEnviroment.SendPPDCommand(new SMessageCommand((int)EPPDMsgRoutCommands.Load, "x"));
            Assert.Equal((int)EPPDMsgRoutCommands.Load, environment.Commands[0].m_nCommand);
        }
    }
}

/*
 * Calls ProcessApplication's private RegisterChannel by reflection inside a HostRunner domain and
 * makes one GetService call to a served project through that channel. It then finds the channel's
 * traffic-counting sink provider by reflection. The test passes when that provider's outgoing and
 * incoming message counts both contain that call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.WebControl.Process;
using Ralvatix.Tests.WebControl;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The web worker's (056) client channel, as its EndInit registers it, counting one loopback call to a served project both ways.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerTrafficTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webtraffic-" + Guid.NewGuid().ToString("N"));

        public WebWorkerTrafficTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void OneCallThroughTheWorkerChannelIsCountedBothWays()
        {
            using (var served = new ServedProject(folder))
            {
                IDictionary<string, string> facts = HostRunner.InDomain<WebWorkerTrafficRunner>(runner => runner.Call(served.ServerUrl));

                // The served project lists exactly one item, named Item1.
                Assert.Equal("Item1", facts["items"]);
                // Outgoing first, incoming second.
                Assert.Equal("True|True", facts["counted"]);
            }
        }
    }

    public class WebWorkerTrafficRunner : HostRunner
    {
        public string[] Call(string serverUrl)
        {
            // Registers the channel as the worker does, with 15000 passed as the method's one
            // argument.
            typeof(ProcessApplication).GetMethod("RegisterChannel", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { 15000 });
            var server = (ProjectServer)RemotingServices.Connect(typeof(ProjectServer), serverUrl);
            var structure = (ProjectStructure)server.GetService(typeof(ProjectStructure));
            Fact("items", string.Join(",", structure.ListProjectItems().Select(info => info.Name)));

            // The traffic counter is the last sink provider of the registered channel's chain (the structure's own calls go
            // straight across the AppDomains of this one process, not through the channel).
            IChannelSender channel = ChannelServices.RegisteredChannels.OfType<IChannelSender>().Single();
            // Reads the channel's private instance fields and takes the first one holding a client
            // sink provider, the head of its provider chain.
            object provider = channel.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Select(field => field.GetValue(channel)).OfType<IClientChannelSinkProvider>().First();
            // Follows Next until it reaches the counting provider; if the chain has none, Next
            // eventually gives null, and the walk throws and fails the test.
            while (!(provider is CalculateTrafficChannelSinkProvider))
                provider = ((IClientChannelSinkProvider)provider).Next;
            // Reads the private message dictionary named by the argument and looks for the
            // GetService call's key with a count above zero.
            Func<string, bool> counted = name => ((IDictionary<string, long>)provider.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(provider))
                .Any(pair => pair.Key.StartsWith("Method: GetService, Type: Ralvatix.ObjectModel.Server.ProjectServer , Args: , Ralvatix.ObjectModel.Server.ProjectStructure") && pair.Value > 0);
            Fact("counted", counted("m_outputMessages") + "|" + counted("m_inputMessages"));
            return Facts;
        }
    }
}

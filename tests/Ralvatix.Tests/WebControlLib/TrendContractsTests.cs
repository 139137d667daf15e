using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tests.WebControl;
using Xunit;

namespace Ralvatix.Tests.WebControlLib
{
    /// <summary>
    /// The chain's remoting contracts across loopback TCP. The session worker (056, its own process) serves the
    /// chart of a served project; the client asks it as the site does: the chart's regions, then the trend manager of a
    /// region's trend, its TrendInfo and pens, a pen hidden and read back.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class TrendContractsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webtrend-" + Guid.NewGuid().ToString("N"));

        public TrendContractsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TrendInfoAndPensOfTheWorkersChartCrossTheRemotingContractsUnchanged()
        {
            using (var served = new ChartProject(folder))
            {
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker(folder, served.ServerUrl, (worker, uri, sessionId) =>
                    HostRunner.InDomain<TrendClient>(client => client.Run(uri, sessionId, served.ItemId, served.ObjectId))
                        .Select(pair => pair.Key + "=" + pair.Value).ToArray());
                Assert.Equal("C1", facts["region"]);
                Assert.Equal("True", facts["sameTrend"]);
                Assert.Equal("P1", facts["pens"]);
                Assert.Equal("3|True", facts["penBefore"]);
                Assert.Equal("False", facts["penAfter"]);
            }
        }
    }

    public class TrendClient : HostRunner
    {
        public string[] Run(string uri, string sessionId, Guid itemId, Guid objectId)
        {
            // No channel registered here: the first tcp:// proxy loads the machine configuration's client channel, as in the site.
            var worker = (IApplicationServerProcess)RemotingServices.Connect(typeof(IApplicationServerProcess), uri);
            for (int i = 0; i < 120 && !Started(worker); i++)
                Thread.Sleep(500);
            worker.Login(Guid.NewGuid(), "operator", "127.0.0.1", "secret");
            Guid treeId = Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId;
            // The chart's frameset: each region names the chart and its trend ("C1^<trend id>"), as AnalyticalChartPresentation.ashx reads it.
            var presentation = (IServerAnalyticalChartPresentationHandler)worker.GetServiceHandler(new Guid("6BCB5F8F-FE12-40fe-9981-530C41CE01AD"));
            bool containParameters;
            DesktopRegionInfo region = presentation.OpenAnalyticalChartPresentation("operator", sessionId, "Plant", itemId, treeId, objectId, "C1", out containParameters);
            string[] locator = region.Locator.Name.Split('^');
            Fact("region", region.Title);
            var handler = (IServerAnalyticalChartHandler)worker.GetServiceHandler(new Guid("A2EA1254-EA5F-4dd5-9CFA-A7940F0BD182"));
            ITrendManager trend = handler.GetTrendManager("operator", sessionId, "Plant", itemId, treeId, objectId, locator[0], new Guid(locator[1]));
            Fact("sameTrend", trend.TrendInfo.Id == new Guid(locator[1]));
            Fact("pens", string.Join(",", trend.Pens.Select(pen => pen.Name)));
            // The project's pen comes back as it was set there; hidden through the contract, it comes back hidden.
            PenInfo pen = trend.Pens[0];
            Fact("penBefore", pen.LineWidth + "|" + pen.Visible);
            trend.ChangePenVisible(pen.Id);
            Fact("penAfter", trend.Pens.Single(back => back.Id == pen.Id).Visible);
            return Facts;
        }

        private static bool Started(IApplicationServerProcess worker)
        {
            try
            {
                return worker.IsInitializationComplete;
            }
            catch (RemotingException)
            {
                return false;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }
    }
}

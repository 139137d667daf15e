using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tests.WebControl;
using Ralvatix.Tests.WebControlLib;
using Ralvatix.Tools;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The web worker's (056) analytical chart against a served project that records its pen's attribute in history: the
    /// chart's trend manager gives the pen's points of the project's history.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerHistoryTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webhistory-" + Guid.NewGuid().ToString("N"));

        public WebWorkerHistoryTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ChartTrendManagerGivesThePenPointsOfTheProjectsHistory()
        {
            int port = ServedProject.FreePort();
            AppDomain served = AppDomain.CreateDomain("ServedHistory", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (HistoryServedRunner)served.CreateInstanceAndUnwrap(typeof(HistoryServedRunner).Assembly.FullName, typeof(HistoryServedRunner).FullName);
                string[] ids = server.ServeWithHistory(folder, port).Split('|');
                Assert.Equal("1.5;2.5;3.5", ids[2]);
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker<WebWorkerHistoryClient>(folder, "tcp://localhost:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId,
                    (client, uri, sessionId) => client.Points(uri, sessionId, new Guid(ids[0]), new Guid(ids[1])));

                Assert.Equal("P1", facts["pens"]);
                Assert.Equal("1.5;2.5;3.5", facts["points"]);
            }
            finally
            {
                AppDomain.Unload(served);
            }
        }
    }

    /// <summary>ChartProject's served project with the history group G its pen names (compound storage) recording Obj1.T.Value,
    /// three values set in runtime, each in an interval of the chart of its own (the chart reads per interval).</summary>
    internal class HistoryServedRunner : MarshalByRefObject
    {
        public string ServeWithHistory(string folder, int port)
        {
            string ids = new ChartProject.Runner().Serve(folder, port);
            var item = (LocalProjectItem)Project.Instance.ProjectItems[new Guid(ids.Split('|')[0])];
            var node = (ObjectTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[new Guid(ids.Split('|')[1])];
            Project.Instance.IsDesignMode = true;
            var manager = (HistoricalManager)item.GetService(typeof(IHistoricalManager));
            IHistorySettingsGroup group = new HistorySettingsGroupBuilder("G") { FlushPeriod = TimeSpan.FromMilliseconds(200) }.CreateSettingsGroup();
            manager.HistorySettingsGroups.Add(group);
            manager.HistorySources.Add(new HistorySource(Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(node), "T", "Value", group.Id));
            Project.Instance.Save();
            Project.Instance.IsDesignMode = false;
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            foreach (double value in new[] { 1.5, 2.5, 3.5 })
            {
                ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Value", new AttributeValue(value));
                Thread.Sleep(300);
            }
            Thread.Sleep(1000);
            AttributeValue[] values;
            using (var reader = manager.QueryHistorySyncReader(Ralvatix.ObjectModel.Binding.ObjectTreeNodeLocator.Create(node, node, Ralvatix.Tools.Binding.PathType.Absolute), node, "T", "Value", "G"))
                reader.ReadRaw(start, DateTime.UtcNow.AddSeconds(1), 0, false, out values);
            return ids + "|" + string.Join(";", values.Select(v => v.AsString));
        }
    }

    public class WebWorkerHistoryClient : WorkerClient
    {
        public string[] Points(string uri, string sessionId, Guid itemId, Guid objectId)
        {
            IApplicationServerProcess worker = Connect(uri);
            worker.Login(Guid.NewGuid(), "operator", "127.0.0.1", Ralvatix.Tools.Security.SecurityHelper.HashPassword("secret".ToCharArray()));
            Guid treeId = TaggedObjectPrimaryTree.TreeId;
            // As the site's chart page: the chart's region names the chart and its trend ("C1^<trend id>").
            var presentation = (IServerAnalyticalChartPresentationHandler)worker.GetServiceHandler(new Guid("6BCB5F8F-FE12-40fe-9981-530C41CE01AD"));
            bool containParameters;
            string[] locator = presentation.OpenAnalyticalChartPresentation("operator", sessionId, "Plant", itemId, treeId, objectId, "C1", out containParameters).Locator.Name.Split('^');
            var handler = (IServerAnalyticalChartHandler)worker.GetServiceHandler(new Guid("A2EA1254-EA5F-4dd5-9CFA-A7940F0BD182"));
            ITrendManager trend = handler.GetTrendManager("operator", sessionId, "Plant", itemId, treeId, objectId, locator[0], new Guid(locator[1]));
            trend.Initialize();
            // The window is the axis interval (10 minutes) ending at the time given, rounded back: half an interval ahead of now
            // holds the points just recorded well inside it. The pen's reader is asynchronous: the points a read asks for come with a later read, as the site's chart redraws.
            PenInfo[] pens = null;
            PenDataRangeInfo range = null;
            for (int i = 0; i < 50 && (range == null || range.DataPointInfos.Length == 0); i++, Thread.Sleep(100))
            {
                trend.UpdateTrendDataProvider(DateTime.UtcNow.AddTicks(trend.GetTimeSpan(DateTime.UtcNow).Ticks / 2));
                pens = trend.GetTrendDataProviderPens();
                DateTime old;
                range = trend.GetTrendDataProviderData(pens[0], out old);
            }
            Fact("pens", string.Join(",", pens.Select(pen => pen.Name)));
            Fact("points", string.Join(";", range.DataPointInfos.Select(point => point.YValues[0].ToString(System.Globalization.CultureInfo.InvariantCulture))));
            trend.DeInitialize();
            return Facts;
        }
    }
}

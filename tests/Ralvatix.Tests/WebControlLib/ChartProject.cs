using System;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Wizards;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.WebControl;

namespace Ralvatix.Tests.WebControlLib
{
    /// <summary>
    /// The served project of the web worker's tests (scheme S1 on Obj1), with an analytical chart C1 beside the scheme:
    /// one trend with a pen P1, made as the chart wizard makes it. Served in an AppDomain of its own until disposed.
    /// </summary>
    internal class ChartProject : IDisposable
    {
        private readonly AppDomain m_domain;

        public ChartProject(string folder)
            : this(folder, typeof(Runner))
        {
        }

        /// <summary>Serves the project that the given <see cref="Runner"/> makes.</summary>
        protected ChartProject(string folder, Type runnerType)
        {
            Port = ServedProject.FreePort();
            m_domain = AppDomain.CreateDomain(runnerType.DeclaringType.Name, null, AppDomain.CurrentDomain.SetupInformation);
            var runner = (Runner)m_domain.CreateInstanceAndUnwrap(runnerType.Assembly.FullName, runnerType.FullName);
            string[] ids = runner.Serve(folder, Port).Split('|');
            ItemId = new Guid(ids[0]);
            ObjectId = new Guid(ids[1]);
        }

        public Guid ItemId { get; private set; }

        public Guid ObjectId { get; private set; }

        public int Port { get; private set; }

        public string ServerUrl
        {
            get { return "tcp://localhost:" + Port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId; }
        }

        public void Dispose()
        {
            AppDomain.Unload(m_domain);
        }

        public class Runner : MarshalByRefObject
        {
            public virtual string Serve(string folder, int port)
            {
                string ids = new ServedProject.Runner().Serve(folder, port);
                ObjectTreeNode node = ((LocalProjectItem)Project.Instance.ProjectItems[new Guid(ids.Split('|')[0])])
                    .GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[new Guid(ids.Split('|')[1])] as ObjectTreeNode;
                // Added in design mode, as the scheme was, then served again.
                Project.Instance.IsDesignMode = true;
                var owner = (ITaggedObject)((TaggedObjectHolderTreeNode)node).StoredObject;
                var chart = (IChartPresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<AnaliticalChartWizard>().First().AddItem("C1", owner);
                // P1 draws the attribute Value of the object's tag T (tag types live in the library item).
                LocalProjectItem item = (LocalProjectItem)Project.Instance.ProjectItems[new Guid(ids.Split('|')[0])];
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
                var type = new TagDescriptorType();
                type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
                owner.TagDescriptors.Add(new TagDescriptor("T", Ralvatix.ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(item, type)));
                var locator = AttributeDescriptorLocator.Load(owner.TagDescriptors[owner.TagDescriptors.IndexByName("T")], "Value", node, PathType.Absolute);
                Trend trend = chart.Chart.ActiveSettingsGroup.Trends[0];
                trend.Pens.Add(new PenTrend(trend, "P1", new PenSourceInfo(new BindingToAttribute(locator, "G"))) { LineWidth = 3 });
                ((AnaliticalChartPresentation)chart).Save();
                Project.Instance.IsDesignMode = false;
                return ids;
            }
        }
    }
}

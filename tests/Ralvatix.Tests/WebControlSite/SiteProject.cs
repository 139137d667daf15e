using System;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.WebControl;
using Ralvatix.Tests.WebControlLib;

namespace Ralvatix.Tests.WebControlSite
{
    /// <summary>
    /// The served project of the site's tests: the chart project (scheme S1 and chart C1 on Obj1) with a report Rep1 beside
    /// them that holds one snapshot, made as the report wizard and the report's script make them. Served until disposed.
    /// </summary>
    internal sealed class SiteProject : IDisposable
    {
        private readonly AppDomain m_domain;

        public SiteProject(string folder)
        {
            Port = ServedProject.FreePort();
            m_domain = AppDomain.CreateDomain("SiteProject", null, AppDomain.CurrentDomain.SetupInformation);
            var runner = (Runner)m_domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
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
            public string Serve(string folder, int port)
            {
                string ids = new ChartProject.Runner().Serve(folder, port);
                var item = (LocalProjectItem)Project.Instance.ProjectItems[new Guid(ids.Split('|')[0])];
                var node = (TaggedObjectHolderTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[new Guid(ids.Split('|')[1])];
                Project.Instance.IsDesignMode = true;
                var report = (ReportPresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                    .First(wizard => wizard.GetType().Name == "NewReportPresentationWizard").AddItem("Rep1", node.StoredObject);
                Project.Instance.IsDesignMode = false;
                report.SaveDataSnapshot();
                return ids;
            }
        }
    }
}

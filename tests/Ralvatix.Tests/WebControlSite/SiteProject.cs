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
    internal sealed class SiteProject : ChartProject
    {
        public SiteProject(string folder)
            : base(folder, typeof(Runner))
        {
        }

        public new class Runner : ChartProject.Runner
        {
            public override string Serve(string folder, int port)
            {
                string ids = base.Serve(folder, port);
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

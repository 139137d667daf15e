using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// A presentation's parameters and data sources (on the report presentation of 032, made by its
    /// wizard) save and load back, and the tag group source over an object's tags returns their values as a row.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class PresentationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-presentation-" + Guid.NewGuid().ToString("N"));

        public PresentationTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ParametersAndTagGroupSourceLoadBack_TheSourceGivesTheTagValuesAsARow()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<PresentationRunner>(runner => runner.Run(folder));

            Assert.Equal("True", facts["init"]);
            Assert.Equal("Count:Int32", facts["parameters"]);
            Assert.Equal("Group:TagGroupDataSource2Descriptor", facts["dataSources"]);
            Assert.Equal("Obj1_T_Value:Double,Obj1_T_Other:Double", facts["columns"]);
            Assert.Equal("4|6", facts["rows"]);
        }
    }

    public class PresentationRunner : HostRunner
    {
        public string[] Run(string folder)
        {
            Fact("init", StartHost(folder, "Presentation", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.Tools.Scripting", "Ralvatix.Reporting.Core", "Ralvatix.ObjectModel.Reports"));
            return RunScenario(folder, "Scenario");
        }

        private void Scenario(string file)
        {
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            type.AttributeDescriptors.Add(new AttributeDescriptor("Other", "Other", AttributeValue.TypeCode.Double, 0.0));
            var typeNode = new TagDescriptorTypeTreeNode("Analog", type);
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            TaggedObject taggedObject = TaggedObject.Create();
            var tag = new TagDescriptor("T", typeNode.StoredObject);
            taggedObject.TagDescriptors.Add(tag);
            ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
            ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Value", new AttributeValue(4.0));
            ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Other", new AttributeValue(6.0));

            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewReportPresentationWizard");
            var report = (ReportPresentation)wizard.AddItem("Rep1", taggedObject);
            report.ParameterDescriptors.Add(new ViewParameter("Count", typeof(int), 0));
            // The "tag group" data source wizard adds the source; its editor sheet then sets the group.
            var source = (DataSourceDescriptor)WizardBase.GetWizards(DataSourceDescriptorWizard.WizardCategory)
                .OfType<DataSourceDescriptorWizard>().Single(w => w.GetType().Name == "TagGroupDataSource2Wizard").AddItem("Group", report.DataSourceDescriptors);
            source.GetType().GetProperty("TagGroup").SetValue(source, new List<TagDescriptorLocator> { TagDescriptorLocator.Load(tag, node, PathType.Absolute) }, null);
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            IProjectItem reopened = Project.Instance.ProjectItems.Cast<IProjectItem>().Single(i => i.Name == "Item1");
            ObjectTreeNode obj = reopened.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes.Cast<ObjectTreeNode>().Single(n => n.Name == "Obj1");
            var loaded = (ReportPresentation)((ITaggedObjectTreeNode)obj).StoredObject.Presentations.Cast<object>().Single();
            Fact("parameters", string.Join(",", loaded.ParameterDescriptors.Select(p => p.Name + ":" + p.DataType.Name)));
            Fact("dataSources", string.Join(",", loaded.DataSourceDescriptors.Cast<DataSourceDescriptor>().Select(d => d.Name + ":" + d.GetType().Name)));
            DataSource dataSource = loaded.DataSourceDescriptors.Cast<DataSourceDescriptor>().Single().CreateDataSource(loaded.Report);
            DataTable table = dataSource.QueryTable();
            Fact("columns", string.Join(",", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType.Name)));
            Fact("rows", string.Join(";", table.Rows.Cast<DataRow>().Select(row =>
                string.Join("|", row.ItemArray.Select(cell => Convert.ToString(cell, System.Globalization.CultureInfo.InvariantCulture))))));
            dataSource.Dispose();
        }
    }
}

/*
 * Runs three scenarios through HostRunner.InDomain with PresentationRunner, and each scenario
 * records string facts that the tests then assert. Each test passes a folder and the name of one
 * of the runner's private methods. Scenario builds a project containing a tag type, a tagged
 * object, a report presentation, a parameter and a tag group source. It saves and reopens that
 * project, then reads the reloaded parameters and sources and queries the source. ParameterEditor
 * and BoundDefault drive the parameter sheet's editor page on the UI thread, reading its private
 * controls by field name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tests.Programs;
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
        /// <summary>
        /// The GUID in "N" format is 32 hex digits without dashes, so each test instance gets its
        /// own folder and runs cannot share project files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-presentation-" + Guid.NewGuid().ToString("N"));

        public PresentationTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive because the scenarios write project files into the folder; a
            // file still held open makes it throw, and the test then fails.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ParametersAndTagGroupSourceLoadBack_TheSourceGivesTheTagValuesAsARow()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<PresentationRunner>(runner => runner.Run(folder, "Scenario"));

            Assert.Equal("True", facts["init"]);
            // Facts are "Name:TypeName" pairs joined by commas, so this expects exactly one
            // reloaded parameter, Count, typed Int32.
            Assert.Equal("Count:Int32", facts["parameters"]);
            Assert.Equal("Group:TagGroupDataSource2Descriptor", facts["dataSources"]);
            // The expected names join object, tag and attribute with underscores: Obj1, T and
            // Value give Obj1_T_Value, and both columns are Double.
            Assert.Equal("Obj1_T_Value:Double,Obj1_T_Other:Double", facts["columns"]);
            // Rows are joined by ";" and cells by "|", so "4|6" means exactly one row holding the
            // values 4.0 and 6.0 set on the tag in Scenario.
            Assert.Equal("4|6", facts["rows"]);
        }

        [Fact]
        public void ParameterEditorShowsANullDefault_AndHearsTheDefaultEditorItBuildsForANewDataType()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<PresentationRunner>(runner => runner.Run(folder, "ParameterEditor"));

            Assert.Equal("Null", facts["nullDefaultShown"]);
            Assert.Equal("Double", facts["newDataType"]);
            Assert.Equal("True", facts["newDefaultEditorHeard"]);
        }

        [Fact]
        public void DefaultValueEditorKeepsABoundDefaultWhenNullsAreDisallowed()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<PresentationRunner>(runner => runner.Run(folder, "BoundDefault"));

            // "Binded:True" means the default type is still Binded and the default is still the
            // very binding instance that was set.
            Assert.Equal("Binded:True", facts["boundDefaultKept"]);
        }
    }

    public class PresentationRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // The StartHost result is recorded as "init", which the first test expects to be
            // "True"; the strings name the assemblies handed to the host.
            Fact("init", StartHost(folder, "Presentation", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.Tools.Scripting", "Ralvatix.Reporting.Core", "Ralvatix.ObjectModel.Reports"));
            return RunScenario(folder, scenario);
        }

        /// <summary>The page of a parameter in the parameters editor, made by its sheet as the editor's sheet container makes it.</summary>
        private void ParameterEditor(string file)
        {
            Project.Create(file);
            // The sheet type is looked up by its full name in the assembly that holds
            // ParametersEditor; the true passed to CreateInstance below permits a non-public
            // constructor.
            Type sheetType = typeof(ParametersEditor).Assembly.GetType("Ralvatix.ObjectModel.PresentationManaging.Design.ParameterDescriptorSheet");
            UiThread.Run(() =>
            {
                var nullDefault = (IParameterDescriptorSheet)Activator.CreateInstance(sheetType, true);
                nullDefault.ParameterDescriptor = new ViewParameter("Empty", typeof(int), 0) { DefaultValueType = ParameterValueType.Nullable };
                using (Control page = nullDefault.CreateEditor())
                    Fact("nullDefaultShown", ModalDriver.Field<ComboBox>(ModalDriver.Field<Control>(page, "m_defaultValueControl"), "m_defValueTypeComboBox").Text);

                var sheet = (IParameterDescriptorSheet)Activator.CreateInstance(sheetType, true);
                sheet.ParameterDescriptor = new ViewParameter("Count", typeof(int), 0);
                // The page is added to the form, so disposing the form at the end of this block
                // also disposes the page.
                using (var form = new Form())
                {
                    Control page = sheet.CreateEditor();
                    form.Controls.Add(page);
                    // The user picks another data type, which rebuilds the default value editor.
                    ModalDriver.Field<ComboBox>(page, "m_dataTypeComboBox").SelectedItem = AttributeValue.TypeCode.Double;
                    // The descriptor's DataType is read back after the combo change, so Double
                    // shows that the selection reached the descriptor.
                    Fact("newDataType", sheet.ParameterDescriptor.DataType.Name);
                    Control editor = ModalDriver.Field<Control>(page, "m_defaultValueControl");
                    // Reads the event's delegate field on the rebuilt editor; a handler whose
                    // target is the page shows that the page subscribed to the new editor.
                    var heard = ModalDriver.Field<Delegate>(editor, "ParameterValueChanged");
                    Fact("newDefaultEditorHeard", heard != null && heard.GetInvocationList().Any(handler => handler.Target == page));
                }
            });
        }

        /// <summary>The default value editor of a parameter whose default is bound, told that nulls are not allowed.</summary>
        private void BoundDefault(string file)
        {
            Project.Create(file);
            Type sheetType = typeof(ParametersEditor).Assembly.GetType("Ralvatix.ObjectModel.PresentationManaging.Design.ParameterDescriptorSheet");
            UiThread.Run(() =>
            {
                var sheet = (IParameterDescriptorSheet)Activator.CreateInstance(sheetType, true);
                var binding = new ParameterBinderValue();
                sheet.ParameterDescriptor = new ViewParameter("Bound", typeof(int), 0) { DefaultValueType = ParameterValueType.Binded, DefaultValue = binding };
                // Context is set by reflection to the open project before CreateEditor, which
                // builds the page that shows the bound default.
                sheetType.GetProperty("Context").SetValue(sheet, Project.Instance, null);
                using (Control page = sheet.CreateEditor())
                {
                    // Disallowing nulls must not change the Binded default; the fact below
                    // compares the binding by reference.
                    ModalDriver.Field<ParameterDefaultValueControl>(page, "m_defaultValueControl").AllowNullValue(false);
                    Fact("boundDefaultKept", sheet.ParameterDescriptor.DefaultValueType + ":" + (sheet.ParameterDescriptor.DefaultValue == binding));
                }
            });
        }

        private void Scenario(string file)
        {
            Project.Create(file);
            // A library item holds the tag type "Analog" with two Double attributes, Value and
            // Other, both defaulting to 0.0.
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
            // The tag refers to the stored object of the type node, not to the TagDescriptorType
            // instance itself.
            var tag = new TagDescriptor("T", typeNode.StoredObject);
            taggedObject.TagDescriptors.Add(tag);
            ObjectTreeNode node = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
            ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Value", new AttributeValue(4.0));
            ((ITaggedObjectTreeNode)node).DataAccess.SetValue("T", "Other", new AttributeValue(6.0));

            // First picks the report wizard by its runtime type name among all presentation
            // wizards and throws if there is none.
            NewPresentationWizard wizard = WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(w => w.GetType().Name == "NewReportPresentationWizard");
            // The report is added for taggedObject; after reloading it is found through that
            // object's Presentations.
            var report = (ReportPresentation)wizard.AddItem("Rep1", taggedObject);
            report.ParameterDescriptors.Add(new ViewParameter("Count", typeof(int), 0));
            // The "tag group" data source wizard adds the source; its editor sheet then sets the group.
            var source = (DataSourceDescriptor)WizardBase.GetWizards(DataSourceDescriptorWizard.WizardCategory)
                .OfType<DataSourceDescriptorWizard>().Single(w => w.GetType().Name == "TagGroupDataSource2Wizard").AddItem("Group", report.DataSourceDescriptors);
            // TagGroup is set by reflection to a single absolute-path locator for tag T on node
            // Obj1, which yields one column per attribute.
            source.GetType().GetProperty("TagGroup").SetValue(source, new List<TagDescriptorLocator> { TagDescriptorLocator.Load(tag, node, PathType.Absolute) }, null);
            Project.Instance.Save();
            // Saving and then disposing before Open ensures that everything read afterwards comes
            // from the saved file.
            Project.Instance.Dispose();

            Project.Open(file);
            IProjectItem reopened = Project.Instance.ProjectItems.Cast<IProjectItem>().Single(i => i.Name == "Item1");
            ObjectTreeNode obj = reopened.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes.Cast<ObjectTreeNode>().Single(n => n.Name == "Obj1");
            // Single throws unless the reloaded object has exactly one presentation.
            var loaded = (ReportPresentation)((ITaggedObjectTreeNode)obj).StoredObject.Presentations.Cast<object>().Single();
            Fact("parameters", string.Join(",", loaded.ParameterDescriptors.Select(p => p.Name + ":" + p.DataType.Name)));
            Fact("dataSources", string.Join(",", loaded.DataSourceDescriptors.Cast<DataSourceDescriptor>().Select(d => d.Name + ":" + d.GetType().Name)));
            // The source is built against the loaded report; the descriptor list must hold exactly
            // one entry.
            DataSource dataSource = loaded.DataSourceDescriptors.Cast<DataSourceDescriptor>().Single().CreateDataSource(loaded.Report);
            DataTable table = dataSource.QueryTable();
            Fact("columns", string.Join(",", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType.Name)));
            // The invariant culture makes 4.0 render as "4" whatever the machine's decimal
            // settings are.
            Fact("rows", string.Join(";", table.Rows.Cast<DataRow>().Select(row =>
                string.Join("|", row.ItemArray.Select(cell => Convert.ToString(cell, System.Globalization.CultureInfo.InvariantCulture))))));
            dataSource.Dispose();
        }
    }
}

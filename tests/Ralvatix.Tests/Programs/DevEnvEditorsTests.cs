using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>Editors that DevEnv opens on a project's items, as a user opens them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvEditorsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenveditors-" + Guid.NewGuid().ToString("N"));

        public DevEnvEditorsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NewTagsBindingEditorOpensAtItsDesignedSize()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvEditorsRunner>(runner => runner.TagBinding(folder)));

            Assert.Equal("shown=True fits=True", DevEnvTests.Describe(facts, "shown", "fits"));
        }
    }

    public class DevEnvEditorsRunner : DevEnvHostRunner
    {
        /// <summary>A new emulated tag T of Obj1; a double click on its binding cell (the tag list's TagBindingEditAction) opens
        /// its binding editor, whose layout section is then new.</summary>
        public string[] TagBinding(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject);
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard.WizardCategory)
                    .OfType<Ralvatix.ObjectModel.Wizards.NewTagDescriptorWizard>().First(w => w.GetType().Name == "NewTagDescriptorSawtoothWizard").AddItem("T", taggedObject);
                var tag = taggedObject.TagDescriptors[taggedObject.TagDescriptors.IndexByName("T")];
                ModalDriver.Run(() => new Ralvatix.ObjectModel.SortingFiltering.TagBindingEditAction().DoAction(tag, "TagBinder"),
                    ModalDriver.On<Ralvatix.ObjectModel.Binding.Design.TagBinderEditorForm>(form =>
                    {
                        Fact("shown", form.Visible);
                        Fact("fits", form.Width > 200 && form.Height > 200 && form.Width < 2000 && form.Height < 2000);
                        form.DialogResult = DialogResult.Cancel;
                    }));
                Project.Instance.Save();
            });
        }
    }
}

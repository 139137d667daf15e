using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Exporters.Exporter80020;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Xunit;
using LicenseException = Ralvatix.Tools.Security.LicenseException;
using LicenseManager = Ralvatix.Tools.Security.LicenseManager;

namespace Ralvatix.Tests.ObjectModelExporters
{
    /// <summary>
    /// The 80020 exporter plug-in as the host loads it: each scenario runs the real ApplicationHost in an AppDomain of
    /// its own with the initializers of Ralvatix.Tools, Ralvatix.DataBase, Ralvatix.ObjectModel, the alarm and
    /// history services and Ralvatix.ObjectModel.Exporters.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ExportersTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "exporters-" + Guid.NewGuid().ToString("N"));

        public ExportersTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        private IDictionary<string, string> Run(string scenario, string registration = "", bool isTrial = true)
        {
            return HostRunner.InDomain<ExportersHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void WizardAddsAnExporterWithItsFourSetupTags()
        {
            IDictionary<string, string> facts = Run("Wizard");

            Assert.Equal("True", facts["init"]);
            Assert.Equal("Exporter80020Object", facts["added"]);
            Assert.Equal("EmailPublicationSetup;ExporterSetup;FileSetup;FolderPublicationSetup", facts["tags"]);
            Assert.Equal("60/1251", facts["defaults"]);
        }

        [Fact]
        public void ModelWithConsumerPointAndChannelSurvivesSaveAndReopen_CloneIsDeep()
        {
            IDictionary<string, string> facts = Run("SaveLoad");

            Assert.Equal("C1/1234567890/P1/123456789012345/01/Active/G/T.Value", facts["loaded"]);
            Assert.Equal("True", facts["cloneIsDeep"]);
        }

        [Fact]
        public void TrialAdmitsTheExporter_ARegistrationWithoutItRefusesAProjectWithOne()
        {
            IDictionary<string, string> trial = Run("Licence");
            Assert.Equal("ok", trial["check"]);

            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("ok", registered["checkWithoutExporter"]);
            Assert.Equal("LicenseException", registered["check"]);
        }
    }

    public class ExportersHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            Fact("init", StartHost(folder, "Exporters", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel",
                "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.HistoricalService", "Ralvatix.ObjectModel.Exporters"));
            return RunScenario(folder, scenario);
        }

        private static ObjectTreeNode CreateProject(string file, out LocalProjectItem item)
        {
            Project.Create(file);
            // Tag types live in the library item: the exporter's setup tags need one.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Library", ProjectItemType.Library));
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
        }

        private static Exporter80020Object AddExporter(ObjectTreeNode root)
        {
            var wizard = (Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard)Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard")
                .First(w => w.GetType().Name == "Exporter80020Wizard");
            return (Exporter80020Object)((ITreeNode)wizard.AddItem("Exp1", root)).StoredObject;
        }

        /// <summary>An object "Obj1" with tag T (attribute Value), and an exporter with one consumer, point and channel
        /// bound to T.Value in the history group G.</summary>
        private static Exporter80020Object CreateExporterOverAPen(string file, out ObjectTreeNode objectNode)
        {
            LocalProjectItem item;
            ObjectTreeNode root = CreateProject(file, out item);
            TaggedObject taggedObject = TaggedObject.Create();
            var type = new TagDescriptorType();
            type.AttributeDescriptors.Add(new AttributeDescriptor("Value", "Value", AttributeValue.TypeCode.Double, 0.0));
            taggedObject.TagDescriptors.Add(new TagDescriptor("T", Ralvatix.ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(item, type)));
            objectNode = root.AddTaggedObject("Obj1", taggedObject);
            Exporter80020Object exporter = AddExporter(root);
            exporter.SenderInn = "1234567890";
            exporter.SenderName = "Plant";
            var consumer = new Consumer { Name = "C1" };
            exporter.ExporterModel.Consumers.Add(consumer);
            consumer.INN = "1234567890";
            var point = new MeasuringPoint { Name = "P1" };
            consumer.MeasuringPoints.Add(point);
            point.Code = "123456789012345";
            point.MeasuringChannels.Add(new MeasuringChannel
            {
                Locator = AttributeDescriptorLocator.Load(taggedObject.TagDescriptors["T"], "Value"),
                HistoryGroupName = "G",
                Code = "01",
                Description = "Active"
            });
            return exporter;
        }

        private void Wizard(string file)
        {
            LocalProjectItem item;
            Exporter80020Object exporter = AddExporter(CreateProject(file, out item));
            Fact("added", exporter.GetType().Name);
            Fact("tags", string.Join(";", exporter.TagDescriptors.Cast<TagDescriptor>().Select(tag => tag.Name).OrderBy(name => name)));
            TagDescriptor setup = exporter.TagDescriptors["ExporterSetup"];
            Fact("defaults", setup.AttributeDescriptors["Interval"].DefaultValue.AsInt32 + "/" + setup.AttributeDescriptors["CodePage"].DefaultValue.AsInt32);
        }

        private void SaveLoad(string file)
        {
            ObjectTreeNode objectNode;
            Exporter80020Object exporter = CreateExporterOverAPen(file, out objectNode);
            var clone = (Exporter80020Object)exporter.Clone();
            clone.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0].Code = "02";
            Fact("cloneIsDeep", exporter.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0].Code == "01"
                && clone.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0] != exporter.ExporterModel.Consumers[0].MeasuringPoints[0].MeasuringChannels[0]);
            Guid itemId = exporter.ProjectItem.Id;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            var loaded = (Exporter80020Object)Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap.Values
                .Cast<ObjectTreeNode>().Select(n => ((ITreeNode)n).StoredObject).OfType<Exporter80020Object>().Single();
            Consumer consumer = loaded.ExporterModel.Consumers.Single();
            MeasuringPoint point = consumer.MeasuringPoints.Single();
            MeasuringChannel channel = point.MeasuringChannels.Single();
            Fact("loaded", string.Join("/", consumer.Name, consumer.INN, point.Name, point.Code, channel.Code, channel.Description,
                channel.HistoryGroupName, channel.Locator.TagDescriptorName + "." + channel.Locator.AttributeDescriptorName));
        }

        private void Licence(string file)
        {
            LocalProjectItem item;
            ObjectTreeNode root = CreateProject(file, out item);
            Fact("checkWithoutExporter", Check());
            AddExporter(root);
            Fact("check", Check());
        }

        private static string Check()
        {
            try
            {
                LicenseManager.CheckLicense();
                return "ok";
            }
            catch (LicenseException e)
            {
                return e.GetType().Name;
            }
        }
    }
}

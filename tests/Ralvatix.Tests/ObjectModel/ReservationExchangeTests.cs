using System;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.Wizards;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// The slave's exchange with the master: two runtimes with their UI (the exchange services run only
    /// then); the slave's services poll the master over the reservation channel at their fixed periods (inputs
    /// 5 s, acks and data-source parameters 15 s, alarm log 30 s; the first poll one period after the slave's
    /// start) and apply what the master queued to the slave's own objects.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ReservationExchangeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "reservationexchange-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void AnInputValueQueuedOnTheMasterIsSetOnTheSlaveAtItsNextPoll()
        {
            using (var pair = new ReservationPair<InputExchangeRunner>(folder))
            {
                Assert.Equal("Master/Slave", pair.FirstStatus + "/" + pair.SecondStatus);

                pair.First.InputOnMaster(42.5);
                Assert.Equal("42.5", pair.Second.WaitForValue("42.5", 12000));
            }
        }

        [Fact]
        public void AnAlarmAckedAndAParameterSetOnTheMasterReachTheSlaveAtItsNextPoll()
        {
            using (var pair = new ReservationPair<AckParameterExchangeRunner>(folder))
            {
                Assert.Equal("Master/Slave", pair.FirstStatus + "/" + pair.SecondStatus);
                Assert.Equal("0", pair.Second.OpenScheme());
                Assert.Equal("True/False", pair.Second.Alarm(85f));
                Assert.Equal("True/False", pair.First.Alarm(85f));

                pair.First.AckOnMaster();
                pair.First.SetParameter(9);
                Assert.Equal("True/True", pair.Second.WaitAcked(22000));
                Assert.Equal("9", pair.Second.WaitForParameter("9", 22000));
            }
        }

        [Fact]
        public void AnAlarmLoggedOnTheMasterReachesTheSlavesAlarmLogAtItsNextPoll()
        {
            using (var pair = new ReservationPair<AlarmExchangeRunner>(folder))
            {
                Assert.Equal("Master/Slave", pair.FirstStatus + "/" + pair.SecondStatus);
                // An alarm that clears unacked is logged on the master (and queued for the slave).
                pair.First.Alarm(85f);
                Assert.Equal("False/False", pair.First.Alarm(50f));
                string logged = pair.First.WaitLogged("", 0);
                Assert.StartsWith("T1", logged);

                Assert.Equal(logged, pair.Second.WaitLogged(logged, 36000));
            }
        }
    }

    public class InputExchangeRunner : ReservationRunner
    {
        protected override bool IsUIEnabled
        {
            get { return true; }
        }

        protected override void Populate(LocalProjectItem item)
        {
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            var typeNode = new TagDescriptorTypeTreeNode("Setpoint", new TagDescriptorType());
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            typeNode.StoredObject.AttributeDescriptors.Add(new AttributeDescriptor("SP", AttributeValue.TypeCode.Double));
            var node = (TaggedObjectHolderTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Tank", TaggedObject.Create());
            node.StoredObject.TagDescriptors.Add(new TagDescriptor("T1", typeNode.StoredObject));
        }

        private static ITaggedObjectDataAccess Tank
        {
            get { return ((ITaggedObjectTreeNode)Item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes.Cast<ObjectTreeNode>().First()).DataAccess; }
        }

        /// <summary>The master keeps an operator's input for the standby (its runtime's IReserveUpdateDataAccess).</summary>
        public void InputOnMaster(double value)
        {
            ((IReserveUpdateDataAccess)Tank).SetValueFromMaster("T1", "SP", new AttributeValue(value));
        }

        public string WaitForValue(string expected, int milliseconds)
        {
            return Wait(() => Tank.GetValue("T1", "SP").AsString, expected, milliseconds);
        }
    }

    /// <summary>An object "Tank" with a tag T1 of a library type that has the level alarm its wizard makes; alarms are logged.</summary>
    public class AlarmExchangeRunner : ReservationRunner
    {
        private static readonly string[] ScriptAssemblies =
        {
            "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
            "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces", "Ralvatix.ObjectModel.NotificationServiceInterfaces"
        };

        protected override bool IsUIEnabled
        {
            get { return true; }
        }

        /// <summary>As in the runtime's config, the assemblies that the level alarm's condition scripts compile against are vital.</summary>
        protected override string[] Assemblies
        {
            get { return ScriptAssemblies.Select(name => name + "\" vital=\"true").Concat(new[] { "Ralvatix.ObjectModel.AlarmService" }).ToArray(); }
        }

        protected override void StartHost(string folder)
        {
            base.StartHost(folder);
            // Scripts find the product's assemblies beside the program or in the local settings folder (see RuntimeTests).
            string settings = Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            foreach (string name in ScriptAssemblies.Concat(new[] { "Ralvatix.Clients.OPCClient" }))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), Path.Combine(settings, name + ".dll"), true);
        }

        protected override void Populate(LocalProjectItem item)
        {
            item.IsRecordingAlarmLog = true;
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            AddLevelTank(library, item);
        }

        protected static ITaggedObjectTreeNode Tank
        {
            get { return (ITaggedObjectTreeNode)Item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes.Cast<ObjectTreeNode>().First(); }
        }

        private static IAlarmCondition Condition
        {
            get { return Tank.ConditionsAccess.GetCondition("T1", "Level"); }
        }

        /// <summary>The level's limits and value set (high limit 80); gives the alarm's "active/acked" once it follows.</summary>
        public string Alarm(float value)
        {
            Tank.DataAccess.SetValue("T1", "HH", new AttributeValue(95f));
            Tank.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
            Tank.DataAccess.SetValue("T1", "L", new AttributeValue(20f));
            Tank.DataAccess.SetValue("T1", "LL", new AttributeValue(5f));
            Tank.DataAccess.SetValue("T1", "Value", new AttributeValue(value));
            return Wait(() => Condition.Active + "/" + Condition.Acked, (value > 80f) + "/False", 5000);
        }

        /// <summary>An operator acks the alarm, through the item's acknowledgement service (019's AlarmConditionServices).</summary>
        public void AckOnMaster()
        {
            ((IAlarmAcknowledgementService)Item.GetService(typeof(IAlarmAcknowledgementService))).AckCondition(Tank, "T1", Condition, "op", "seen");
        }

        public string WaitAcked(int milliseconds)
        {
            return Wait(() => Condition.Active + "/" + Condition.Acked, "True/True", milliseconds);
        }

        /// <summary>The tags of the object's alarm log (its saved conditions), one per entry.</summary>
        public string WaitLogged(string expected, int milliseconds)
        {
            return Wait(() => string.Join(",", (((IDirectConditionsAccess)Tank.DataAccess).GetSavedConditions() ?? new System.Collections.Generic.List<IAlarmLogItem>()).Select(c => c.TagName)), expected, milliseconds);
        }
    }

    /// <summary>The alarm object with a scheme "S1" that has a runtime parameter "Count" (the SCADA core's mnemoscheme).</summary>
    public class AckParameterExchangeRunner : AlarmExchangeRunner
    {
        protected override string[] Assemblies
        {
            get { return base.Assemblies.Concat(new[] { "Ralvatix.GraphicEngine", "Ralvatix.GraphicEngine.Manager", "Ralvatix.GraphicEngine.Primitives", "Ralvatix.SCADA.Core" }).ToArray(); }
        }

        protected override void Populate(LocalProjectItem item)
        {
            base.Populate(item);
            var scheme = (MnemoSchemePresentation)WizardBase.GetWizards(NewPresentationWizard.WizardCategory).OfType<NewPresentationWizard>()
                .First(wizard => wizard.GetType().Name == "NewMnemoschemeWizard").AddItem("S1", ((TaggedObjectHolderTreeNode)Tank).StoredObject);
            scheme.ParameterDescriptors.Add(new ViewParameter("Count", typeof(int), 0));
            scheme.Save();
        }

        /// <summary>
        /// The scheme as the window that shows it holds it: the presentation keeps a loaded scheme only weakly, and
        /// one loaded again after a collection starts its parameters at their defaults.
        /// </summary>
        private static Ralvatix.GraphicEngine.Mnemoscheme s_shown;

        private static IRuntimeParameter Count
        {
            get
            {
                IPresentation scheme = Tank.PeekObject().Presentations["S1"];
                return scheme.GetRuntimeProvider().GetRuntimeParameters().Cast<IRuntimeParameter>().First(p => p.Name == "Count");
            }
        }

        /// <summary>An operator opens the scheme (the runtime's window shows the presentation's own scheme); gives "Count".</summary>
        public string OpenScheme()
        {
            s_shown = ((MnemoSchemePresentation)Tank.PeekObject().Presentations["S1"]).Mnemoscheme;
            return Convert.ToString(Count.Value.ResultValue.Value);
        }

        /// <summary>An operator sets the scheme's parameter (as its runtime parameters panel does).</summary>
        public void SetParameter(int value)
        {
            Count.SetValue(value);
        }

        public string WaitForParameter(string expected, int milliseconds)
        {
            // A collection may come at any time in a long run: the value must stay with the scheme that is shown.
            return Wait(() => { GC.Collect(); return Convert.ToString(Count.Value.ResultValue.Value); }, expected, milliseconds);
        }
    }
}

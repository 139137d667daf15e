using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tests.ObjectModel;
using Xunit;

namespace Ralvatix.Tests.OPCDAConnector
{
    /// <summary>
    /// Redundancy: a master/standby pair with a DA connector, both reading the one DA server (the stand-in
    /// of stubs/OPCServer). The standby's connector runs its groups as a slave; when it takes over (the project's
    /// ChangeServerStatus to Master) the connector restarts its groups, which checks the server first: with the
    /// server stopped meanwhile, the connector and the new master's project turn non-operable at once
    /// (the connector's own status check comes only every 30 s).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCDAReservationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opcdareserve-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void StandbyTakingOverRestartsItsConnector_WithTheServerStoppedItTurnsNonOperable()
        {
            OPCDAClient.OPCDAClientTests.WithServer(items =>
            {
                using (var pair = new ReservationPair<OPCDAReserveRunner>(folder))
                {
                    Assert.Equal("Master/Slave", pair.FirstStatus + "/" + pair.SecondStatus);
                    Assert.Equal("7/Operability", pair.Second.WaitForPump());

                    File.Move(items, items + ".stopped"); // the DA server stops (see stubs/OPCServer/opcda.c)
                    pair.MasterDown();
                    Assert.Equal("Master/Nonoperability/Nonoperability", pair.Second.WaitForNonOperable(10000));
                    File.Delete(items + ".stopped");
                }
            });
        }
    }

    public class OPCDAReserveRunner : ReservationRunner
    {
        protected override string[] Assemblies
        {
            get { return base.Assemblies.Concat(new[] { "Ralvatix.ObjectModel.OPCDAConnector" }).ToArray(); }
        }

        protected override void Populate(LocalProjectItem item)
        {
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCDAConnector");
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var connector = (TaggedObject)assembly.GetType("Ralvatix.ObjectModel.OPCDAConnector.OPCDAConnectorObject").GetMethod("Create")
                .Invoke(null, new object[] { OPCDAClient.OPCDAClientTests.ServerId, "Plant.DA.1", "Plant DA server", "" });
            root.Nodes.Add(((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector));
            connector.GetType().GetProperty("ReadInterval").SetValue(connector, 100);
            connector.GetType().GetMethod("UpdateTagDescriptorsFromOPCDATags").Invoke(connector, new object[]
            {
                new[] { new Clients.OPCDAClient.OPCItem { ItemId = "Plant.Pump", AccessPath = "" } }
            });
        }

        private static TaggedObjectRuntime Connector
        {
            get { return (TaggedObjectRuntime)((ITaggedObjectTreeNode)Item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes.Cast<ObjectTreeNode>().First()).DataAccess; }
        }

        public string WaitForPump()
        {
            return Wait(() => Connector.GetValue("Plant_Pump", "Value").AsString + "/" + Connector.GetCurrentStatus().Value, "7/Operability", 10000);
        }

        public string WaitForNonOperable(int milliseconds)
        {
            return Wait(() => Project.Instance.ServerStatus + "/" + Connector.GetCurrentStatus().Value + "/" + Project.Instance.GetWorkingStatus().Value,
                "Master/Nonoperability/Nonoperability", milliseconds);
        }
    }
}

/*
 * Tests the client of the server's data-type manager, with a module registered for data-type
 * requests that keeps types in a dictionary. The constructor wires a ServerHost, a main and a
 * project DataServer, and a client bound to the project. Module answers three request signals and
 * records every signal it receives. The test checks both the effect on the dictionary and the
 * exact sequence of requests the client sends.
 */
using System;
using System.Collections.Generic;
using Ralvatix.PPD.DataTypes;
using Ralvatix.PPD.ForClients;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.DataTypes;
using Ralvatix.WT.Tools;
using WideTrackServer;
using Xunit;

namespace Ralvatix.Tests.PPD
{
    // The client of the server's data-type manager, against the server stand-in with a
    // data-type module that keeps registered types in a dictionary.
    public class DataTypeManagerClientTests
    {
        /// <summary>
        /// These are the ids the module has registered, and the test reads them directly as well as
        /// through the client.
        /// </summary>
        private readonly Dictionary<Guid, string> registered = new Dictionary<Guid, string>();
        /// <summary>
        /// This records each signal received, in arrival order, so the test can check which
        /// requests were sent.
        /// </summary>
        private readonly List<int> commands = new List<int>();
        private readonly DataTypeManagerClient client;

        public DataTypeManagerClientTests()
        {
            ServerHost host = new ServerHost();
            // Every request of type ptDataTypes that reaches the host goes to Module.
            host.RegisterModule((int)RequestType.ptDataTypes, Module);
            Guid project = Guid.NewGuid();
            WideTrackServers servers = new WideTrackServers(new DataServer(host, Guid.Empty), "user");
            // The client is built for this project id, so its requests go through the project
            // server added here.
            servers.AddProjectServer(project, new DataServer(host, Guid.Empty));
            client = new DataTypeManagerClient(servers, project);
        }

        private void Module(Guid session, IDataLoadTag query, IDataSaver answer)
        {
            int command;
            // Signals other than the three handled below are still recorded but get an empty
            // answer.
            query.GetAttribute(WData.sSignal, out command);
            commands.Add(command);
            switch ((RequestSignal)command)
            {
                case RequestSignal.AddComplexType:
                    // Each add registers a new id, so two adds never return the same type id.
                    Guid id = Guid.NewGuid();
                    registered.Add(id, "type");
                    answer.WriteAttribute(NameTag.ID, id);
                    break;
                case RequestSignal.IsTypeExsist:
                    Guid asked;
                    query.GetAttribute(NameTag.ID, out asked);
                    answer.WriteAttribute(WData.bExsist, registered.ContainsKey(asked));
                    break;
                case RequestSignal.RemoveDataType:
                    Guid removed;
                    query.GetAttribute(NameTag.ID, out removed);
                    // Removing an id that is not registered leaves the dictionary unchanged and
                    // does not throw.
                    registered.Remove(removed);
                    break;
            }
        }

        private static DataTypeContainer Container(string attribute)
        {
            SAttributeInfo[] attrs = { new SAttributeInfo { nId = 1, sName = attribute, nType = ETypeCode.Double, bIsDefault = true } };
            // Only the attribute array of this container is used, to give each added type a single
            // Double attribute.
            return new DataTypeContainer(new SCompoundTypeInfo(), attrs, true);
        }

        [Fact]
        public void TypesAreAddedCheckedAndRemoved()
        {
            Guid first = client.AddDataType(new SCompoundTypeInfo(), Container("Level")._pAttrInfo, false);
            Guid second = client.AddDataType(new SCompoundTypeInfo(), Container("Flow")._pAttrInfo, true);
            Assert.NotEqual(first, second);
            // This reads the dictionary directly, so it adds no request to commands.
            Assert.True(registered.ContainsKey(first));
            Assert.True(client.IsTypeExsist(second));
            client.RemoveDataType(second);
            Assert.False(client.IsTypeExsist(second));
            // Each client call sends exactly one request: two adds, a check, the removal, then a
            // check after the removal.
            Assert.Equal(new[] { (int)RequestSignal.AddComplexType, (int)RequestSignal.AddComplexType, (int)RequestSignal.IsTypeExsist,
                (int)RequestSignal.RemoveDataType, (int)RequestSignal.IsTypeExsist }, commands);
        }
    }
}

/*
 * Subclasses CSystemEnviroment for tests; the constructor sets the instance as LocalInstance, so
 * the base class's static members reach these overrides. Sent commands and messages are recorded
 * in lists instead of being delivered. The cache path, servers and type manager come from
 * constructor arguments, the project id is a fresh Guid, and mirror storage is given out only once
 * Mirror has been assigned.
 */
using System;
using System.Collections.Generic;
using OBRETIX.Tools.DataExchange;
using OBRETIX.Tools.WTMirrorStorage;
using Ralvatix.PPD;
using Ralvatix.TDS.Tools;

namespace Ralvatix.Tests.PPD
{
    // The server's environment, which the server derives from CSystemEnviroment and installs as the instance.
    internal sealed class TestEnvironment : CSystemEnviroment
    {
        public readonly List<SMessageCommand> Commands = new List<SMessageCommand>();
        public readonly List<SEventInfo> Messages = new List<SEventInfo>();
        public MirrorStorage Mirror;
        private readonly string cashPath;
        /// <summary>
        /// A fresh Guid for each instance, so ProjectID is never Guid.Empty, as
        /// QueueAndEnvironmentTests checks.
        /// </summary>
        private readonly Guid projectID = Guid.NewGuid();
        private readonly IWideTrackServers servers;
        private readonly IDataTypeManager typeManager;

        public TestEnvironment(string cashPath, IWideTrackServers servers, IDataTypeManager typeManager)
        {
            this.cashPath = cashPath;
            this.servers = servers;
            this.typeManager = typeManager;
            LocalInstance = this;
        }

        protected override void SendPPDCommandIn(SMessageCommand sMessageCommand) { Commands.Add(sMessageCommand); }
        protected override void SendMessage(SEventInfo sEvent) { Messages.Add(sEvent); }
        public override string _ObdCashFilePath { get { return cashPath; } }
        protected override IWideTrackServers GetThisPCIn() { return servers; }
        protected override IDataTypeManager TypeManager { get { return typeManager; } }
        protected override bool _GetMirrorStorage(GetStorageDelegate pFunc)
        {
            // While Mirror is null the delegate is not called, and false tells the caller that no
            // storage is available.
            if (Mirror == null) return false;
            pFunc(Mirror);
            return true;
        }
        protected override Guid _ProjectID { get { return projectID; } }
    }
}

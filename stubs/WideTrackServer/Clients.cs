// Stand-in for the client side of the WideTrack server connection (part of the missing server program):
// OBRETIX.Tools.DataExchange.IWideTrackServers with its IDataServer objects, as a client module is handed
// them. Each IDataServer sends its packets to a TDS.Tools.IServer (the server's Remoting entry object,
// or the server itself) under the session of the logged-in user.
using System;
using System.Collections.Generic;
using System.IO;
using OBRETIX.Tools.DataExchange;
using Ralvatix.TDS.Tools;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;

namespace WideTrackServer
{
    public class DataServer : IDataServer
    {
        private readonly IServer _server;
        private readonly Guid _session;

        public DataServer(IServer server, Guid session)
        {
            _server = server;
            _session = session;
        }

        public bool Ping
        {
            get { return _server.Ping(); }
        }

        /// <summary>
        /// The answer comes back in the format of the request.
        /// </summary>
        public ISavedData RequestData(ISavedData savedData)
        {
            if (savedData is XMLSavedData)
                return new XMLSavedData(_server.RequestData(((XMLSavedData)savedData).Value, _session));
            using (Stream answer = _server.RequestData(((BINSavedData)savedData).Value, _session))
                return new BINSavedData(answer);
        }

        public void PokeData(ISavedData savedData)
        {
            WTDataExchange.Instanсe.PokeData(_server, _session, savedData);
        }
    }

    public class WideTrackServers : IWideTrackServers
    {
        private readonly Dictionary<Guid, IDataServer> _projectServers = new Dictionary<Guid, IDataServer>();

        public WideTrackServers(IDataServer wtServer, string login)
        {
            WTServer = wtServer;
            Login = login;
        }

        public void AddProjectServer(Guid serverID, IDataServer server)
        {
            _projectServers[serverID] = server;
        }

        public IDataServer WTServer { get; private set; }

        public string Login { get; private set; }

        public string CSName
        {
            get { return Environment.MachineName; }
        }

        public IDataSaver CreateDataSaver(out ISavedData savedData)
        {
            return WTDataExchange.Instanсe.CreateDataSaver(out savedData);
        }

        public IDataLoader CreateDataLoader(ISavedData savedData)
        {
            return WTDataExchange.Instanсe.CreateDataLoader(savedData);
        }

        public IDataServer GetProjectServer(Guid serverID)
        {
            return _projectServers[serverID];
        }

        public void Dispose()
        {
        }
    }
}

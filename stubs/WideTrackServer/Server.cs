// Stand-in for the WideTrack server host program (not in the repository): what the clients, through
// the Remoting entry object Ralvatix.TDS.Tools.Server, talk to. It implements TDS.Tools.IServer: a WTXml
// request packet in, the answer packet back in the request's format. Each request element 7 goes to
// the module registered for its module id (attribute 104); the answer holds one element 7 per handled
// request, with the module id and sub id (105) of the request and what the module writes into it.
// A poked packet goes to the modules the same way, with no answer. No module is built in: the host
// registers the ones it runs.
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.TDS.Tools;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;

namespace WideTrackServer
{
    /// <summary>
    /// Answers one request element (7) of a packet: reads the query, writes the answer's content.
    /// </summary>
    public delegate void ModuleHandler(Guid session, IDataLoadTag query, IDataSaver answer);

    public class ServerHost : IServer
    {
        private readonly Dictionary<int, ModuleHandler> _modules = new Dictionary<int, ModuleHandler>();

        public void RegisterModule(int module, ModuleHandler handler)
        {
            _modules[module] = handler;
        }

        #region IServer

        public Stream RequestData(Stream inData, Guid vSessionID)
        {
            ISavedData answer = Answer(new BINSavedData(inData), vSessionID);
            return ((BINSavedData)answer).Value;
        }

        public string RequestData(string inData, Guid vSessionID)
        {
            return ((XMLSavedData)Answer(new XMLSavedData(inData), vSessionID)).Value;
        }

        public void PokeData(Stream inData, Guid vSessionID)
        {
            Answer(new BINSavedData(inData), vSessionID).Dispose();
        }

        public void PokeData(string inData, Guid vSessionID)
        {
            Answer(new XMLSavedData(inData), vSessionID).Dispose();
        }

        public bool Ping()
        {
            return true;
        }

        #endregion

        private ISavedData Answer(ISavedData request, Guid session)
        {
            ISavedData answer;
            using (IDataLoader loader = WTDataExchange.CreateLoader(request))
            using (IDataSaver saver = WTDataExchange.CreateSaver(out answer, request.GetDataType()))
            {
                foreach (IDataLoadTag query in loader.RootTag.GetTags(EDefault.Query))
                {
                    int module, subID;
                    query.GetAttribute(104, out module);
                    query.GetAttribute(105, out subID);
                    ModuleHandler handler;
                    if (!_modules.TryGetValue(module, out handler))
                        continue;
                    saver.WriteStartElement(EDefault.Query);
                    saver.WriteAttribute(104, module);
                    saver.WriteAttribute(105, subID);
                    handler(session, query, saver);
                    saver.WriteEndElement();
                }
            }
            return answer;
        }
    }
}

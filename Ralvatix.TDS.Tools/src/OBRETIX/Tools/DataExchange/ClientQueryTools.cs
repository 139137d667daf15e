/*
 * Builds query requests for a server and walks the replies it sends back. PrepareRquest opens a
 * Query element, writes the module, a sub-query number of 0 and, in one overload, the command,
 * lets the callback fill the body, then closes the element; the saver is disposed before the
 * filled data is returned. DoRequest sends that data to a project server picked by Guid or to
 * WTServer, and passes each top-level Query tag of the reply to a callback. CreateDataLoader picks
 * an XML or binary loader by the data's type.
 */
using System;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.XMLDataLoadAndSave;

namespace OBRETIX.Tools.DataExchange
{
    public static class ClientQueryTools
    {
        /// <summary>
        /// For module 7 and command 3 the element starts with Module=7, nQuery=0 and Command=3;
        /// anything pFunc writes lands inside it, before WriteEndElement closes it.
        /// </summary>
        public static ISavedData PrepareRquest(IWideTrackServers pServer, int nModule, int nCommand, CreateRequestDelegete pFunc)
        {
            int nSubID = 0;
            ISavedData pIData;
            using (IDataSaver oSaver = pServer.CreateDataSaver(out pIData))
            {
                oSaver.WriteStartElement(EDefault.Query);
                oSaver.WriteAttribute(EDefault.Module, nModule);
                oSaver.WriteAttribute(EDefault.nQuery, nSubID);
                oSaver.WriteAttribute(EDefault.Command, nCommand);

                if (pFunc != null)
                {
                    pFunc(oSaver);
                }

                oSaver.WriteEndElement();
            }
            return pIData;
        }

        /// <summary>
        /// Same as the overload above but writes no Command attribute; with a null pFunc the result
        /// is a bare Query element with only Module and nQuery.
        /// </summary>
        public static ISavedData PrepareRquest(IWideTrackServers pServer, int nModule, CreateRequestDelegete pFunc)
        {
            int nSubID = 0;
            ISavedData pIData;
            using (IDataSaver oSaver = pServer.CreateDataSaver(out pIData))
            {
                oSaver.WriteStartElement(EDefault.Query);
                oSaver.WriteAttribute(EDefault.Module, nModule);
                oSaver.WriteAttribute(EDefault.nQuery, nSubID);

                if (pFunc != null)
                {
                    pFunc(oSaver);
                }

                oSaver.WriteEndElement();
            }
            return pIData;
        }

        /// <summary>
        /// Only root child tags named Query reach pFunc and other tags are skipped; a null pFunc
        /// still sends the request. The reply and its loader are disposed once the loop ends, so
        /// pFunc should read each tag during its own call.
        /// </summary>
        public static void DoRequest(IWideTrackServers pServer, Guid vServer, ISavedData iData, DoRequestDelegete pFunc)
        {
            using (ISavedData pOData = pServer.GetProjectServer(vServer).RequestData(iData))
            {
                using (IDataLoader pLoader = pServer.CreateDataLoader(pOData))
                {
                    foreach (IDataLoadTag oTag in pLoader.RootTag.Tags)
                    {
                        if (oTag.Name == EDefault.Query)
                        {
                            int nSubID;
                            oTag.GetAttribute(EDefault.nQuery, out nSubID);
                            if (pFunc != null)
                            {
                                pFunc(oTag);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as the overload above, but the request goes to pServer.WTServer rather than a
        /// project server chosen by Guid.
        /// </summary>
        public static void DoRequest(IWideTrackServers pServer, ISavedData iData, DoRequestDelegete pFunc)
        {
            using (ISavedData pOData = pServer.WTServer.RequestData(iData))
            {
                using (IDataLoader pLoader = pServer.CreateDataLoader(pOData))
                {
                    foreach (IDataLoadTag oTag in pLoader.RootTag.Tags)
                    {
                        if (oTag.Name == EDefault.Query)
                        {
                            int nSubID;
                            oTag.GetAttribute(EDefault.nQuery, out nSubID);
                            if (pFunc != null)
                            {
                                pFunc(oTag);
                            }
                        }
                    }
                }
            }
        }

        public static IDataLoader CreateDataLoader(ISavedData savedData)
        {
            // Only XMLData gets the XML loader; every other type is read as binary.
            if (savedData.GetDataType() == ESavedDataType.XMLData)
            {
                IDataLoader pLoader = new Ralvatix.WT.Tools.XMLDataLoader(savedData);
                return pLoader;
            }
            else
            {
                IDataLoader pLoader = new Ralvatix.WT.Tools.BinaryLoadAndSave.BINDataLoader(savedData);
                return pLoader;
            }
        }
    }
}

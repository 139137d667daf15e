/*
 * Lets callers write PrepareRquest and DoRequest directly on an IWideTrackServers. Each extension
 * passes its arguments unchanged, in the same order, to the matching ClientQueryTools overload and
 * returns that overload's result.
 */
using System;
using OBRETIX.Tools.DataExchange;

namespace Ralvatix.WT.Tools.DataExchange
{
    /// <summary>
    /// Request calls of ClientQueryTools in the form its callers write them: on the IWideTrackServers.
    /// </summary>
    public static class ClientQueryExtensions
    {
        public static ISavedData PrepareRquest(this IWideTrackServers pServer, int nModule, int nCommand, CreateRequestDelegete pFunc)
        {
            return ClientQueryTools.PrepareRquest(pServer, nModule, nCommand, pFunc);
        }

        /// <summary>
        /// The overloads without a command number or server Guid go to the ClientQueryTools
        /// overloads that also lack them.
        /// </summary>
        public static ISavedData PrepareRquest(this IWideTrackServers pServer, int nModule, CreateRequestDelegete pFunc)
        {
            return ClientQueryTools.PrepareRquest(pServer, nModule, pFunc);
        }

        public static void DoRequest(this IWideTrackServers pServer, Guid vServer, ISavedData iData, DoRequestDelegete pFunc)
        {
            ClientQueryTools.DoRequest(pServer, vServer, iData, pFunc);
        }

        public static void DoRequest(this IWideTrackServers pServer, ISavedData iData, DoRequestDelegete pFunc)
        {
            ClientQueryTools.DoRequest(pServer, iData, pFunc);
        }
    }
}

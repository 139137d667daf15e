/*
 * Answers the server-selection callback by asking an OPCServerList for the named computer's
 * servers in the given categories and collecting them into a list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Clients.OPCClient.Design
{
    // callback implementation
    public sealed class SelectOPCServerCallback : ISelectOPCServerCallback
    {
        // callback interface implementation
        public List<OPCServerInfo> GetServerNames(string computerName, params Guid[] categories)
        {
            // Each call builds a new list, so callers never share results.
            List<OPCServerInfo> info = new List<OPCServerInfo>();

            // query specified server names using helper class
            using (OPCServerList list = new OPCServerList(computerName))
                foreach (OPCServerInfo s in list.QueryServerNames(categories))
                    info.Add(s);

            // Entries are gathered before the using block disposes the OPCServerList.
            return info;
        }
    }
}

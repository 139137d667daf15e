/*
 * Opens a connection to one OPC HDA server, named by its class id and computer name, queries its
 * status and packs the reported values into an OPCHDAHistorianStatus; the connection lasts only
 * for that one call.
 */
using System;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
    public class GetOPCHDAServerStatusCallback : IGetOPCHDAServerStatusCallback
    {
        public OPCHDAHistorianStatus GetServerStatus(Guid serverId, string computerName)
        {
            OPCHDAHistorianStatus retVal = null;
            // Disposed at the end of the block even when QueryStatus throws, so the exception
            // reaches the caller with the connection already released.
            using (OPCHDAServer server = new OPCHDAServer(serverId, computerName))
            {
                //getting data
                OPCHDAServerStatus status;
                DateTime startTime;
                DateTime currentTime;
                int majorVersion;
                int minorVersion;
                int buildNumber;
                long maxReturnValues;
                string vendorInfo;
                string statusString;
                server.QueryStatus(
                    out status,
                    out startTime,
                    out currentTime,
                    out majorVersion,
                    out minorVersion,
                    out buildNumber,
                    out maxReturnValues,
                    out vendorInfo,
                    out statusString);
                // The version parts are narrowed from int to short and the maximum return count
                // from long to int, to fit the widths this constructor takes.
                retVal = new OPCHDAHistorianStatus(status, startTime, currentTime, (short)majorVersion, (short)minorVersion, (short)buildNumber, (int)maxReturnValues, vendorInfo, statusString);
            }
            return retVal;
        }  
    }
}

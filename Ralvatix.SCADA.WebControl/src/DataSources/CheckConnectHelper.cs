/*
 * Looks up the URL of a named data source, connects to the ProjectServer there through .NET
 * Remoting, and counts a non-null ProjectStructure service as success. Any exception, including a
 * failed lookup, is logged as a warning and counts as failure. The outcome is shown in a message
 * box owned by the given control and then returned.
 */
using System;
using System.Runtime.Remoting;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.WebControl.Resources;

namespace Ralvatix.SCADA.WebControl.DataSources
{
    /// <summary>
    /// Checks that the project server of a configured data source answers.
    /// </summary>
    internal static class CheckConnectHelper
    {
        public static bool CheckConnect(string dataSource, DataSourcesControl owner)
        {
            bool success;
            try
            {
                string url = owner.DataSources.GetDataSourceUrl(dataSource);
                var server = (ProjectServer)RemotingServices.Connect(typeof(ProjectServer), url);
                // RemotingServices.Connect only creates a proxy; this GetService call is the first
                // real round trip to the server.
                success = server.GetService(typeof(ProjectStructure)) != null;
            }
            catch (Exception e)
            {
                WebControlLog.Trace.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, e.ToString());
                success = false;
            }
            MessageBox.Show(owner, success ? Strings.CheckConnectSuccess : Strings.CheckConnectUnseccess,
                Strings.CheckConnectCaption, MessageBoxButtons.OK,
                success ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            return success;
        }
    }
}

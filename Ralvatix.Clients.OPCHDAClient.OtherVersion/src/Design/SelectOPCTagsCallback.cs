/*
 * Serves an OPC tag selection UI by browsing and validating items on one OPC HDA server. A single
 * server connection is opened on first use and shared by all later calls. Any failure disposes it,
 * so the next call opens a fresh one, and Dispose closes it. GetBranches and GetTags both go
 * through BrowseOPCHDAItems, which walks a new browser down a branch path, lets a delegate read
 * items there, and then walks back up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.UI;
using Ralvatix.Tools.Logging;
namespace Ralvatix.Clients.OPCHDAClient.Design
{
    public class SelectOPCTagsCallback : IDisposable, ISelectOPCTagsCallback 
    {
        private readonly string _computerName;
        private OPCServerInfo _opcServerInfo;

        /// <summary>
        /// Null until the first call needs it, and null again after a failure or Dispose.
        /// </summary>
        private OPCHDAServer _server;

        public SelectOPCTagsCallback(string computerName, OPCServerInfo opcServerInfo)
        {
            _computerName = computerName;
            _opcServerInfo = opcServerInfo;
        }
        #region IDisposable Members

        /// <summary>
        /// Closes the OPC Server if is open.
        /// </summary>
        public void Dispose()
        {
            CloseOPCServer();
        }

        #endregion
        #region ISelectOPCTagsCallback Members

        public ICollection<string> GetBranches(IEnumerable<string> branch)
        {
            List<string> retVal = new List<string>();
            this.BrowseOPCHDAItems(branch, delegate(OPCHDAServerBrowser browser)
                                               {
                                                   // Only branch names at the browsed position are
                                                   // collected, not the branches beneath them.
                                                   foreach (string id in browser.GetItemIds(OPCHDABrowseType.Branch))
                                                   {
                                                       retVal.Add(id);
                                                   }
                                               });
            return retVal;
        }

        public ICollection<OPCHDATagItem> GetTags(IEnumerable<string> branch)
        {
            List<OPCHDATagItem> retVal = new List<OPCHDATagItem>();
            this.BrowseOPCHDAItems(branch, delegate(OPCHDAServerBrowser browser)
                                               {
                                                   foreach (string id in browser.GetItemIds(OPCHDABrowseType.Leaf))
                                                   {
                                                       // The browse name is kept as Id, and the server's
                                                       // full item id for it is kept as FullId.
                                                       string itemId = browser.GetItemId(id);
                                                       OPCHDATagItem item = new OPCHDATagItem() { Id = id, FullId = itemId };
                                                       retVal.Add(item);
                                                   }
                                               });
            return retVal;
        }

        public void VerifyTags(OPCHDATagItem[] itemsIds, out int[] errors)
        {
            try
            {
                this.EnsureOPCServer();
                this._server.ValidateItems(itemsIds, out errors);
            }
            catch {
                // The rethrow leaves errors unassigned for the caller; the shared connection is
                // dropped so the next call reconnects.
                CloseOPCServer();
                throw;
            }
        }
        #endregion


        /// <summary>
        /// Ensures the OPC server is opened.
        /// </summary>
        private void EnsureOPCServer()
        {
            if (_server == null)
            {
                _server = new OPCHDAServer(_opcServerInfo.Id, _computerName);
            }
        }
        /// <summary>
        /// Closes the OPC server.
        /// </summary>
        private void CloseOPCServer()
        {
            if (_server != null)
            {
                _server.Dispose();
                _server = null;
            }
        }

        /// <summary>
        /// The browser is created with no filters, so nothing is excluded from what the delegate
        /// sees.
        /// </summary>
        private void BrowseOPCHDAItems(IEnumerable<string> branch, BrowseOPCHDAItemsDelegate browseDelegate)
        {
            try
            {
                this.EnsureOPCServer();

                //Create the browser
                OPCHDAServerBrowser browser = _server.CreateServerBrowser(new FilterInfo[0]);
                // Counts only the descents that succeeded, so the climb back up matches them. For
                // the path ["A", "B"] it ends at 2, and the finally block then moves up twice.
                int browsed = 0;
                if (branch != null)
                {
                    foreach (string currentBranch in branch)
                    {
                        // A failure here happens outside the inner try, so there is no climb back;
                        // the outer catch closes the server instead.
                        browser.ChangeBrowsePosition(OPCHDABrowseDirection.Down, currentBranch);
                        browsed++;
                    }
                }
                try
                {
                    //browsing the branch
                    browseDelegate.Invoke(browser);
                }
                finally
                {
                    //going to the position before browsing
                    if (branch != null)
                    {
                        // Each upward step is attempted on its own, so one failed step is logged
                        // and the remaining steps are still tried.
                        for (int i = 0; i < browsed; i++)
                        {
                            try
                            {
                                browser.ChangeBrowsePosition(OPCHDABrowseDirection.Up, string.Empty);
                            }
                            catch (Exception ex)
                            {
                                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure, including one thrown from the delegate, drops the shared connection
                // before the exception is rethrown with its stack trace intact.
                CloseOPCServer();
                throw;
            }
        }

        #region Nested type: BrowseOPCHDAItemsDelegate
        /// <summary>
        /// Called with the browser positioned at the requested branch; the unwinding undoes only
        /// the descents made before this call, not any move the delegate makes.
        /// </summary>
        private delegate void BrowseOPCHDAItemsDelegate(OPCHDAServerBrowser browser);
        #endregion
    }
}

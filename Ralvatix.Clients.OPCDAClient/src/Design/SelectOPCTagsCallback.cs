/*
 * Browses an OPC server's address space and validates item definitions for a tag-selection caller,
 * keeping one OPCServer connection that is opened lazily and reused across calls. GetBranches and
 * GetTags both go through BrowseOPCItems, which moves down to the requested branch, runs a
 * callback against the browser and then moves back up. VerifyTags and GetAccessPaths call
 * EnsureOPCServer directly. Whenever a server call throws, the connection is disposed and cleared
 * so the next call opens a fresh one; Dispose closes it the same way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Interfaces;

namespace Ralvatix.Clients.OPCDAClient.Design
{
    public class SelectOPCTagsCallback : IDisposable, ISelectOPCTagsCallback
    {
        private readonly string _computerName;
        private OPCServerInfo _opcServerInfo;
        /// <summary>
        /// Null until EnsureOPCServer runs and set back to null by CloseOPCServer, so any later
        /// call can reopen it.
        /// </summary>
        private OPCServer _server;

        public SelectOPCTagsCallback(string computerName, OPCServerInfo opcServerInfo)
        {
            _computerName = computerName;
            _opcServerInfo = opcServerInfo;
        }

        public void Dispose()
        {
            CloseOPCServer();
        }

        /// <summary>
        /// Returns the child branch names at the position reached by following branch from the
        /// root; a flat namespace has no branches, so the list comes back empty.
        /// </summary>
        public IList<string> GetBranches(IList<string> branch)
        {
            var list = new List<string>();
            BrowseOPCItems(branch,
                browser =>
                {
                    if (browser.OPCNamespaceType == OPCNamespaceType.Flat) return;
                    foreach (var node in browser.GetItemIds(OPCBrowseType.Branch, string.Empty, 0, 0))
                    {
                        list.Add(node);
                    }
                });

            return list;
        }

        /// <summary>
        /// Collects leaf items below the given branch, or every item of a flat namespace. A failure
        /// resolving one item id is gathered into exceptions instead of stopping the loop, so a
        /// partial list can come with errors; exceptions is an empty array when none fail.
        /// Browser-level failures still propagate through BrowseOPCItems.
        /// </summary>
        public IList<OPCItem> GetTags(IList<string> branch, out Exception[] exceptions)
        {
            exceptions = null;
            var list = new List<OPCItem>();
            var errors = new List<Exception>();
            BrowseOPCItems(branch,
                browser =>
                {
                    if (browser.OPCNamespaceType == OPCNamespaceType.Flat)
                    {
                        foreach (var tag in browser.GetItemIds(OPCBrowseType.Flat, string.Empty, 0, 0))
                        {
                            try
                            {
                                var itemId = browser.GetItemId(tag);
                                list.Add(new OPCItem {Id = tag, ItemId = itemId});
                            }
                            catch (Exception ex)
                            {
                                errors.Add(ex);
                            }
                        }
                    }
                    else
                    {
                        foreach (var tag in browser.GetItemIds(OPCBrowseType.Leaf, string.Empty, 0, 0))
                        {
                            try
                            {
                                var itemId = browser.GetItemId(tag);
                                list.Add(new OPCItem {Id = tag, ItemId = itemId});
                            }
                            catch (Exception ex)
                            {
                                errors.Add(ex);
                            }
                        }
                    }
                });
            exceptions = errors.ToArray();
            return list;
        }

        /// <summary>
        /// Adds a temporary group under a randomly numbered name, validates the items in it and
        /// lets using dispose the group; on any error the connection is closed before rethrowing.
        /// </summary>
        public void VerifyTags(OPCItem[] items, int langId, out OPCItemResult[] result)
        {
            try
            {
                EnsureOPCServer();
                using (var grp = _server.AddOPCGroup("Group" + new Random().Next(), true, 10000, 0, langId))
                {
                    result = grp.ValidateItems(items);
                    
                }
            }
            catch
            {
                CloseOPCServer();
                throw;
            }
        }

        /// <summary>
        /// Unlike the other public methods, reports a failure through ex instead of throwing, after
        /// closing the connection, and returns whatever paths were added before the error.
        /// </summary>
        public IList<string> GetAccessPaths(string fullId, out Exception ex)
        {
            ex = null;
            var list = new List<string>();
            try
            {
                EnsureOPCServer();
                foreach (var path in _server.CreateOPCBrowseServerAddressSpace().GetAccessPaths(fullId))
                {
                    list.Add(path);
                }
            }
            catch (Exception e)
            {
                CloseOPCServer();
                ex = e;
            }

            return list;
        }

        private void EnsureOPCServer()
        {
            if (_server == null)
            {
                _server = new OPCServer(_opcServerInfo.Id, _computerName);
            }
        }

        private void CloseOPCServer()
        {
            if (_server != null)
            {
                _server.Dispose();
                _server = null;
            }
        }


        /// <summary>
        /// In a hierarchical namespace, moves down once per element of branch and counts the moves,
        /// so the finally block can move up the same number of times and restore the browse
        /// position. For example, branch ["A", "B"] gives two Down moves and then two Up moves.
        /// </summary>
        private void BrowseOPCItems(IEnumerable<string> branch, BrowseOPCItemsDelegate browseDelegate)
        {
            try
            {
                EnsureOPCServer();
                var browser = _server.CreateOPCBrowseServerAddressSpace();
                var type = browser.OPCNamespaceType;
                var itemsMoved = 0;
                if (type == OPCNamespaceType.Hierarchial && branch != null)
                {
                    foreach (var br in branch)
                    {
                        browser.ChangeBrowsePosition(OPCBrowseDirection.Down, br);
                        itemsMoved++;
                    }
                }
                try
                {
                    browseDelegate(browser);
                }
                finally
                {
                    if (type == OPCNamespaceType.Hierarchial && branch != null)
                    {
                        for (int i = 0; i < itemsMoved; i++)
                        {
                            // Errors while moving up are only traced, so they neither hide the
                            // callback's own exception nor stop the remaining Up moves.
                            try
                            {
                                browser.ChangeBrowsePosition(OPCBrowseDirection.Up, String.Empty);
                            }
                            catch (Exception ex)
                            {
                                OPCClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure, including a failed Down move before the callback ran, discards the
                // connection before rethrowing.
                CloseOPCServer();
                throw;               
            }
        }

        /// <summary>
        /// Receives the browser already positioned at the requested branch.
        /// </summary>
        private delegate void BrowseOPCItemsDelegate(OPCServerBrowser browser);
    }
}

/*
 * Walks an OPC DA server's address space through the browse interface obtained from OPCServer. The
 * browse position is server-side state shared by all calls: the constructor moves it to the start,
 * ChangeBrowsePosition moves it, and GetItemIds and GetItemId work relative to it. The two
 * enumeration methods are lazy iterators that pull one string at a time from a COM string
 * enumerator and release it when iteration ends or is abandoned. Server failures become
 * OPCException, except the initial reposition, which is only logged.
 */
using Ralvatix.Clients.OPCDAClient.Internal;
using Ralvatix.Clients.OPCClient.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCClient;
using System.Diagnostics;

namespace Ralvatix.Clients.OPCDAClient
{
    public sealed class OPCServerBrowser
    {
        private readonly IOPCBrowseServerAddressSpace m_addressSpace;

        internal OPCServerBrowser(IOPCBrowseServerAddressSpace addressSpace)
        {
            m_addressSpace = addressSpace;

            try
            {
                // In OPC DA, To with an empty name moves to the root. A failure is traced and the
                // browser is still constructed.
                m_addressSpace.ChangeBrowsePosition(OPCBrowseDirection.To, String.Empty);
            }
            catch (Exception ex)
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        public OPCNamespaceType OPCNamespaceType
        {
            // Each read queries the server again; nothing is cached.
            get
            {
                try
                {
                    OPCNamespaceType namespaceType;

                    m_addressSpace.QueryOrganization(out namespaceType);

                    return namespaceType;
                }
                catch (Exception exception)
                {
                    throw new OPCException(Resources.Strings.ErrorOPCNamespaceType, exception);
                }
            }
        }

        /// <summary>
        /// As an iterator, nothing runs until the first MoveNext, not even the argument check. A
        /// null itemId or a BrowseAccessPaths failure surfaces only during enumeration.
        /// </summary>
        public IEnumerable<string> GetAccessPaths(string itemId)
        {
            Constraints.CheckNotNullOrEmpty(itemId, nameof(itemId));

            IEnumString enumerator;

            try
            {
                m_addressSpace.BrowseAccessPaths(itemId, out enumerator);
            }
            catch (Exception e)
            {
                throw new OPCException(StringUtilities.Format(Resources.Strings.ErrorGetAccessPaths, itemId), e);
            }

            try
            {
                enumerator.Reset();

                while (true)
                {
                    string value;
                    uint valueCount;

                    try
                    {
                        // Fetches one string per call; a valueCount of 0 marks the end.
                        enumerator.RemoteNext(1, out value, out valueCount);
                    }
                    catch (Exception e)
                    {
                        throw new OPCException(StringUtilities.Format(Resources.Strings.ErrorGetAccessPaths, itemId), e);
                    }
                    if (valueCount == 0) break;

                    yield return value;
                }
            }
            finally
            {
                // The finally block runs on completion, on an exception, or when the caller
                // disposes the enumerator, for instance by breaking out of foreach.
                if (enumerator != null)
                {
                    Marshal.ReleaseComObject(enumerator);
                }
            }

        }

        /// <summary>
        /// Also lazy; there is no argument check, and filterCriteria goes to the server unchanged.
        /// </summary>
        public IEnumerable<string> GetItemIds(OPCBrowseType browseType, string filterCriteria, int dataTypeFilter, int accessRightsFilter)
        {
            IEnumString enumerator;

            try
            {
                // Narrowing casts keep the low bits in the default unchecked context, so a
                // dataTypeFilter of 65538 becomes 2 and an accessRightsFilter of -1 becomes
                // 4294967295.
                m_addressSpace.BrowseOPCItemIDs(browseType, filterCriteria, (ushort)dataTypeFilter, (uint)accessRightsFilter, out enumerator);
            }
            catch (Exception e)
            {
                throw new OPCException(Resources.Strings.ErrorGetItemIds, e);
            }

            try
            {
                enumerator.Reset();

                while (true)
                {
                    string value;
                    uint valueCount;

                    try
                    {
                        enumerator.RemoteNext(1, out value, out valueCount);
                    }
                    catch (Exception e)
                    {
                        throw new OPCException(Resources.Strings.ErrorGetItemIds, e);
                    }

                    if (valueCount == 0) break;

                    yield return value;
                }
            }
            finally
            {
                if (enumerator != null) Marshal.ReleaseComObject(enumerator);
            }
        }

        public void ChangeBrowsePosition(OPCBrowseDirection direction, string filter)
        {
            try
            {
                // Changes server-side state that later GetItemIds and GetItemId calls depend on.
                m_addressSpace.ChangeBrowsePosition(direction, filter);
            }
            catch (Exception e)
            {
                throw new OPCException(Resources.Strings.ErrorChangeBrowsePosition, e);
            }
        }

        public string GetItemId(string itemDataId)
        {
            // Not an iterator, so this check runs at call time.
            Constraints.CheckNotNullOrEmpty(itemDataId, nameof(itemDataId));

            try
            {
                string itemId;

                m_addressSpace.GetItemID(itemDataId, out itemId);

                return itemId;
            }
            catch (Exception exception)
            {
                throw new OPCException(StringUtilities.Format(Resources.Strings.ErrorGetItemId, itemDataId), exception);
            }
        }
    }
}

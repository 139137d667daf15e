/*
 * Wraps one server-side OPC DA group COM object and gives access to its item management, its
 * synchronous reads and writes, and, once InitializeAsyncMode has run, its asynchronous reads,
 * writes, refreshes and cancels. The constructor casts the group object to its item, state and
 * sync I/O interfaces. InitializeAsyncMode adds the async interface and subscribes a callback
 * object through the group's connection point; Advise and Unadvise pass handlers on to that
 * callback. The property, item and I/O methods first check m_group, which Dispose sets to null,
 * and rewrap server failures in OPCException.
 */
using Ralvatix.Clients.OPCDAClient.Internal;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Utilities;
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics;

namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    /// Owns the group's COM reference. When created with isRemoveOnDispose, it also removes the
    /// group from its server on Dispose.
    /// </summary>
    public sealed class OPCGroup : IDisposable
    {
        /// <summary>
        /// Owning server, used only by Dispose to call RemoveGroup.
        /// </summary>
        private readonly OPCServer m_server;
        /// <summary>
        /// Handle assigned by the server, passed to RemoveGroup. ServerId casts it to int, so
        /// values above int.MaxValue come out negative.
        /// </summary>
        private readonly uint m_serverGroupId;
        /// <summary>
        /// Handle chosen by OPCServer's counter, exposed through ClientId.
        /// </summary>
        private readonly uint m_clientGroupId;
            
        /// <summary>
        /// Raw group COM object. Non-null means the group is live, and Dispose clears it to mark
        /// the group disposed.
        /// </summary>
        private object m_group;
        private readonly IOPCItemMgt m_itemManagment;
        private readonly IOPCGroupStateMgt m_groupManagment;
        private readonly IOPCSyncIO m_syncIO;
        /// <summary>
        /// Stays null until InitializeAsyncMode runs; every Async* method calls through it.
        /// </summary>
        private IOPCAsyncIO2 m_asyncIO;

        private IConnectionPointContainer m_connectionPointContainer;
        /// <summary>
        /// Cookie returned by the connection point's Advise, which InternalUnadvise needs to
        /// unsubscribe.
        /// </summary>
        private int m_cookie;
        private IConnectionPoint m_connectionPoint;
        /// <summary>
        /// Callback registered with the server. Advise and Unadvise forward to it, and it is null
        /// before InitializeAsyncMode.
        /// </summary>
        private OPCDADataCallbackImpl m_callback;

        /// <summary>
        /// Each cast throws InvalidCastException if the COM object lacks that interface, so
        /// construction fails rather than leaving a half-built group.
        /// </summary>
        internal OPCGroup(OPCServer server, string name, uint serverGroupId, uint clientGroupId, object group, bool isRemoveOnDispose)
        {
            Name = name;
            m_server = server;
            m_serverGroupId = serverGroupId;
            m_clientGroupId = clientGroupId;
            m_group = group;
            m_itemManagment = (IOPCItemMgt)m_group;
            m_groupManagment = (IOPCGroupStateMgt)m_group;
            m_syncIO = (IOPCSyncIO)m_group;
            m_isRemoveOnDispose = isRemoveOnDispose;
        }

        /// <summary>
        /// Passes false so the finalizer path never calls back into OPCServer.RemoveGroup.
        /// </summary>
        ~OPCGroup()
        {
            Dispose(false);
        }

        public string Name { get; private set; }

        public int ServerId => (int)m_serverGroupId;

        public int ClientId => (int)m_clientGroupId;

        /// <summary>
        /// True only between a successful InternalAdvise and the next InternalUnadvise.
        /// </summary>
        public bool IsAsyncEnabled => m_connectionPoint != null;

        /// <summary>
        /// Must run before AsyncReadItems, AsyncWriteItems, AsyncRefresh or AsyncCancel can work.
        /// It throws OPCException when the group has no usable connection point.
        /// </summary>
        public void InitializeAsyncMode()
        {
            m_asyncIO = (IOPCAsyncIO2)m_group;
            m_connectionPointContainer = (IConnectionPointContainer)m_group;
            m_callback = new OPCDADataCallbackImpl(this);
            InternalAdvise(m_callback);
        }

        public void GetProperties(out int updateRate, out bool isActive, out string name, out int timeBias, out float percentDeadband, out int langId, out int clientGroupId, out int serverGroupId)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }
            try
            {
                int value;

                // The server reports the active state as an int, received in value.
                m_groupManagment.GetState(
                    out updateRate,
                    out value,
                    out name,
                    out timeBias,
                    out percentDeadband,
                    out langId,
                    out clientGroupId,
                    out serverGroupId);

                // Any nonzero value counts as active, so both 1 and -1 give true.
                isActive = value != 0;
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorProperties, exception);
            }
        }

        public void SetProperties(int updateRate, bool isActive, string name, int timeBias, float percentDeadband, int langId, int clientGroupId)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            try
            {
                // Encodes the flag as 1 or 0 for the COM call.
                int value = isActive ? 1 : 0;

                int revisedUpdateRate;

                // The revised update rate and any values the server writes back through the ref
                // arguments are discarded; the caller gets nothing back.
                m_groupManagment.SetState(
                    ref updateRate, 
                    out revisedUpdateRate, 
                    ref value, 
                    ref timeBias, 
                    ref percentDeadband, 
                    ref langId, 
                    ref clientGroupId);
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorProperties, exception);
            }
        }

        public OPCItemResult[] AddItems(OPCItem[] items)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            Constraints.CheckNotNull(items, nameof(items));

            // An empty array returns an empty result without a server round trip.
            if (items.Length == 0) return new OPCItemResult[0];

            try
            {
                // The buffer marshals the items into unmanaged form and decodes the server's
                // output. It is disposed whether AddItems returns or throws.
                using (var bufHolder = new OPCItemResultBuffer(items))
                {
                    IntPtr results, errors;

                    m_itemManagment.AddItems((uint)items.Length, bufHolder.OPCItems,
                        out results, out errors);

                    // GetResults turns the server-allocated results and errors pointers into
                    // managed results.
                    return bufHolder.GetResults(results, errors);
                }
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorAddItems, exception);
            }
        }

        public OPCItemResult[] ValidateItems(OPCItem[] items)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            Constraints.CheckNotNull(items, nameof(items));

            if (items.Length == 0) return new OPCItemResult[0];

            try
            {
                using (var bufHolder = new OPCItemResultBuffer(items))
                {
                    IntPtr results, errors;

                    m_itemManagment.ValidateItems((uint)items.Length, bufHolder.OPCItems,
                        0, out results, out errors);

                    return bufHolder.GetResults(results, errors);
                }
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorValidateItems, exception);
            }
        }

        public int[] RemoveItems(int[] serverIds)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            Constraints.CheckNotNull(serverIds, nameof(serverIds));

            // An empty array returns without touching the server or allocating memory.
            if (serverIds.Length == 0) return new int[0];

            // Copies the IDs into COM task memory for the call; the finally block frees them.
            var serverIdsPtr = MemoryUtilities.CreateBufferOnCoTaskMem(serverIds);

            var errorsPtr = IntPtr.Zero;

            try
            {
                m_itemManagment.RemoveItems((uint)serverIds.Length, serverIdsPtr, out errorsPtr);

                // One 32-bit error code per server ID, read at a 4-byte stride, so entry 2 is at
                // offset 8.
                var errorsArray = new int[serverIds.Length];

                for (int i = 0; i < errorsArray.Length; i++)
                {
                    errorsArray[i] = Marshal.ReadInt32(errorsPtr, i * 4);
                }
                return errorsArray;
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorRemoveItems, exception);
            }
            finally
            {
                // Both blocks are freed even on failure. errorsPtr stays zero if RemoveItems threw
                // before assigning it, so nothing is freed for it.
                if (serverIdsPtr != IntPtr.Zero) Marshal.FreeCoTaskMem(serverIdsPtr);
                if (errorsPtr != IntPtr.Zero) Marshal.FreeCoTaskMem(errorsPtr);
            }
        }

        public OPCItemState[] SyncReadItems(OPCDataSource source, int[] serverIds)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }
            Constraints.CheckNotNull(serverIds, nameof(serverIds));

            if (serverIds.Length == 0) return new OPCItemState[0];

            try
            {
                using (var bufHolder = new OPCItemStateReadBuffer(serverIds))
                {
                    IntPtr items;
                    IntPtr errors;

                    // source goes straight through to the server's Read.
                    m_syncIO.Read(source, (uint)serverIds.Length,
                        bufHolder.ServerIds,
                        out items, out errors);

                    return bufHolder.GetResults(items, errors);
                }
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorSyncReadItems, exception);
            }
        }

        public int[] SyncWriteItems(int[] serverIds, object[] values)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            Constraints.CheckNotNull(serverIds, nameof(serverIds));
            Constraints.CheckNotNull(values, nameof(values));

            if (serverIds.Length == 0) return new int[0];

            try
            {
                using (var bufHolder = new OPCItemStateWriteBuffer(serverIds, values))
                {
                    IntPtr errors;
                    m_syncIO.Write((uint)serverIds.Length,
                        bufHolder.ServerIds,
                        bufHolder.ItemStates,
                        out errors);
                    return bufHolder.GetResults(errors);
                }
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorSyncWriteItems, exception);
            }
        }

        public int[] AsyncReadItems(int[] serverIds, int transactionId, out int cancelId)
        {
            // cancelId is assigned first so the early return for an empty array yields 0.
            cancelId = 0;

            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            if (serverIds.Length == 0) return new int[0];

            try
            {
                // The buffer takes ownership of the server's errors pointer in GetResults and
                // frees it when disposed.
                using (var errorsResultHolder = new IntegerValuesBuffer(serverIds.Length))
                {
                    uint unmanagedCancelId;
                    IntPtr unmanaagedErrors;

                    // m_asyncIO is only set by InitializeAsyncMode; without it this call throws,
                    // and the catch rewraps that as OPCException. transactionId is handed to the
                    // server to tag the later completion.
                    m_asyncIO.Read((uint)serverIds.Length, serverIds, (uint)transactionId,
                        out unmanagedCancelId,
                        out unmanaagedErrors);

                    // uint to int and back round-trips, so 3000000000 becomes -1294967296 here and
                    // returns to 3000000000 when AsyncCancel casts it.
                    cancelId = (int)unmanagedCancelId;
                    return errorsResultHolder.GetResults(unmanaagedErrors);
                }
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorOPCDAServerAsyncReadItems, exception);
            }
        }

        public int[] AsyncWriteItems(int[] serverIds, object[] values, int transactionId, out int cancelId)
        {
            cancelId = 0;

            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            if (serverIds.Length == 0) return new int[0];

            try
            {
                using (var bufHolder = new OPCItemStateWriteBuffer(serverIds, values))
                {
                    uint unmanagedCancelId;
                    IntPtr unmanagedErrors;

                    // Server IDs go over as the managed array; only the values need the write
                    // buffer's unmanaged item states.
                    m_asyncIO.Write((uint)serverIds.Length, serverIds, bufHolder.ItemStates, (uint)transactionId,
                        out unmanagedCancelId,
                        out unmanagedErrors);
                    cancelId = (int)unmanagedCancelId;
                    return bufHolder.GetResults(unmanagedErrors);
                }
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorOPCDAServerAsyncWriteItems, exception);
            }
        }

        public void AsyncRefresh(OPCDataSource source, int transactionId, out int cancelId)
        {
            cancelId = 0;

            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            try
            {
                uint unmanagedCancelId;

                m_asyncIO.Refresh2(source, (uint)transactionId, out unmanagedCancelId);

                // This cancel ID can be passed to AsyncCancel like those from the read and write
                // calls.
                cancelId = (int)unmanagedCancelId;
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorOPCDAServerAsyncRefreshItems, exception);
            }
        }

        public void AsyncCancel(int cancelId)
        {
            if (m_group == null)
            {
                throw new ObjectDisposedException(nameof(OPCGroup));
            }

            try
            {
                m_asyncIO.Cancel2((uint)cancelId);
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorOPCDAServerAsyncCancelItems, exception);
            }
        }

        public void Advise(OPCDADataCallback callback)
        {
            // Does nothing before InitializeAsyncMode, because m_callback is null until then.
            if (m_callback != null) m_callback.Advise(callback);
        }

        public void Unadvise(OPCDADataCallback callback)
        {
            if (m_callback != null) m_callback.Unadvise(callback);
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup is complete, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set by the constructor; OPCServer.AddOPCGroup always passes true.
        /// </summary>
        private readonly bool m_isRemoveOnDispose;

        /// <summary>
        /// The m_group guard makes the body run once. It unsubscribes first, then releases the
        /// group, and only then asks the server to remove it; m_group is cleared last.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (m_group != null)
            {
                InternalUnadvise();
                Marshal.ReleaseComObject(m_group);

                try
                {
                    if (disposing && m_isRemoveOnDispose)
                    {
                       // Skipped on the finalizer path, where the server object may already have
                       // been finalized. A failure is logged instead of thrown, so Dispose never
                       // throws from here.
                       m_server.RemoveGroup(m_serverGroupId);
                    }
                }
                catch (Exception ex)
                {
                    OPCClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
                m_group = null;
            }
        }

        private void InternalAdvise(OPCDADataCallbackImpl callback)
        {
            // Both fields are set by InitializeAsyncMode just before this call.
            if (m_connectionPointContainer == null || m_asyncIO == null)
            {
                throw new OPCException(Resources.Strings.OPCServerAsyncOperationsNotSupported);
            }

            // Interface ID of the callback connection point requested from the container.
            var dataCallbackGuid = new Guid("39c13a70-011e-11d0-9675-0020afd8adb3");

            IConnectionPoint connectionPoint;
            int cookie;

            try
            {
                // A throw here and a null result both mean the server offers no such connection
                // point, and both surface as the same OPCException.
                m_connectionPointContainer.FindConnectionPoint(ref dataCallbackGuid, out connectionPoint);
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.OPCServerAsyncOperationsNotSupported, exception);
            }

            if (connectionPoint == null)
            {
                throw new OPCException(Resources.Strings.OPCServerAsyncOperationsNotSupported);
            }

            try
            {
                connectionPoint.Advise(callback, out cookie);
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.OPCServerAsyncOperationsNotSupported, exception);
            }
            // Stored only after Advise succeeds, so IsAsyncEnabled stays false after any failure.
            m_cookie = cookie;
            m_connectionPoint = connectionPoint;
        }

        private void InternalUnadvise()
        {
            // No-op when never advised or already unadvised.
            if (m_connectionPoint == null) return;
            try
            {
                m_connectionPoint.Unadvise(m_cookie);
            }
            catch (Exception ex)
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            finally
            {
                // The release and the clearing run even when Unadvise fails, so a second call does
                // nothing.
                Marshal.ReleaseComObject(m_connectionPoint);
                m_connectionPoint = null;
            }
        }

        /// <summary>
        /// Owns a server-allocated array of m_size 32-bit values and frees it with FreeCoTaskMem on
        /// Dispose or finalization.
        /// </summary>
        private class IntegerValuesBuffer : IDisposable
        {
            private readonly int m_size;

            private IntPtr m_unmanagedInts = IntPtr.Zero;

            public IntegerValuesBuffer(int size)
            {
                m_size = size;
            }

            ~IntegerValuesBuffer()
            {
                InternalDispose();
            }

            /// <summary>
            /// Takes ownership of the pointer and reads m_size values at a 4-byte stride; with
            /// m_size 3 it reads offsets 0, 4 and 8.
            /// </summary>
            public int[] GetResults(IntPtr unmanagedInts)
            {
                m_unmanagedInts = unmanagedInts;

                var results = new int[m_size];

                for (int i = 0; i < m_size; ++i)
                {
                    results[i] = Marshal.ReadInt32(m_unmanagedInts, i * 4);
                }

                return results;
            }

            public void Dispose()
            {
                InternalDispose();
                GC.SuppressFinalize(this);
            }

            void InternalDispose()
            {
                // The pointer is zeroed after freeing, so a later Dispose or finalizer run frees
                // nothing twice.
                if (m_unmanagedInts != IntPtr.Zero) Marshal.FreeCoTaskMem(m_unmanagedInts);
                m_unmanagedInts = IntPtr.Zero;
            }
        }
    }
}

using System;

using System.Runtime.InteropServices;

using Ralvatix.Clients.OPCHDAClient.Internal;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient {

    /// <summary>
    /// <para>
    /// Provides access to asynchronous operations.
    /// </para>
    /// </summary>
    public sealed class OPCHDAAsyncRead: IDisposable {

        /// <summary>
        /// Initializes a new instance of the OPCHDAAsyncRead class.
        /// </summary>
        /// <param name="reader">Asynchronous operations.</param>
        /// <param name="itemIds">Item identifiers.</param>
        /// <param name="serverIds">Server part of handle.</param>
        /// <param name="clientIds">Client part of handle.</param>
        internal OPCHDAAsyncRead(IOPCHDAAsyncRead reader, string[] itemIds, int[] serverIds, int[] clientIds) {
            // The three arrays are parallel: index i of itemIds, serverIds and clientIds describes
            // one item. The lookups loop over itemIds.Length, so the other two arrays must be at
            // least that long.
            m_reader = reader;
            m_itemIds = itemIds;
            m_serverIds = serverIds;
            m_clientIds = clientIds;
            // The two time buffers are allocated once and reused by every read, so concurrent
            // reads on one instance would write to the same memory. They are released only by
            // DisposeImpl.
            m_startTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
            m_endTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
        }

        #region Destructor
        /// <summary>
        /// Runs only if Dispose was not called. It frees the unmanaged time buffers.
        /// </summary>
        ~OPCHDAAsyncRead() {
            DisposeImpl();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns the item identifier corresponding to the client part of a handle.
        /// </summary>
        /// <param name="clientId">The client part of a <see cref="OPCHDAItem"/> handle instance.</param>
        /// <param name="itemId">When method returns contains the item identifier.</param>
        /// <returns>True if the item identifiers is found, otherwise false.</returns>
        public bool TryGetItemIdCromClientId(int clientId, out string itemId) {
            // The first matching entry wins when ids repeat. On no match itemId is string.Empty,
            // not null.
            for (int i = 0; i < m_itemIds.Length; i++) {
                if (clientId == m_clientIds[i]) {
                    itemId = m_itemIds[i];
                    return true;
                }
            }
            itemId = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns the client part of a handle corresponding to an item identifier.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="clientId">When method returns contains the client part of a <see cref="OPCHDAItem"/> instance.</param>
        /// <returns>True if a corresponding client part for an item identifier is found, otherwise false.</returns>
        public bool TryGetClientIdFromItemId(string itemId, out int clientId) {
            for (int i = 0; i < m_itemIds.Length; i++) {
                // String == compares ordinally and case-sensitively, so ids differing only in case
                // do not match.
                if (m_itemIds[i] == itemId) {
                    clientId = m_clientIds[i];
                    return true;
                }
            }
            // -1 is returned when the id is absent. The bool result, not this value, tells whether
            // a match was found.
            clientId = -1;
            return false;
        }

        /// <summary>
        /// Returns the server part of a handle corresponding to an item identifier.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="serverId">When method returns contains the server part of a <see cref="OPCHDAItem"/> instance.</param>
        /// <returns>True if a corresponding server part for an item identifier is found, otherwise false.</returns>
        public bool TryGetServerIdFromItemId(string itemId, out int serverId) {
            for (int i = 0; i < m_itemIds.Length; i++) {
                if (m_itemIds[i] == itemId) {
                    serverId = m_serverIds[i];
                    return true;
                }
            }
            serverId = -1;
            return false;
        }

        /// <summary>
        /// <para>
        /// Initiates an asynchronous read of raw historical data values.
        /// </para>
        /// </summary>
        /// <param name="transactionId">Associates a client supplied ID number that is returned in the
        /// completion callback functions.</param>
        /// <param name="startTime">Absolute start time stamp to define the time period.</param>
        /// <param name="endTime">Absolute end time stamp to define the time period.</param>
        /// <param name="numberOfValues">Maximum number of values returned in the time period.</param>
        /// <param name="bounds">Specifies whether bounding values are required.</param>
        /// <param name="cancelId">Returns the client supplied ID number used by the client to cancel the
        /// asynchronous request</param>
        /// <param name="errors">Returns the error status for each item.</param>
        public void ReadRaw(int transactionId, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds, out int cancelId, out int[] errors) {
            if (m_reader == null) {
                throw new ObjectDisposedException(typeof(OPCHDAAsyncRead).Name);
            }

            cancelId = 0;
            errors = new int[0];

            try {
                using (IntegerValuesBuffer results = new IntegerValuesBuffer(m_serverIds.Length)) {
                    int offset = 0;
                    new OPCHDATime(startTime).Write(this.m_startTime, ref offset);
                    // Write advances offset. It is reset so the end time starts at the beginning
                    // of its own buffer and stays within OPCHDATime.Size bytes.
                    offset = 0;
                    new OPCHDATime(endTime).Write(this.m_endTime, ref offset);

                    IntPtr pErrors;
                    uint pCancelId;
                    // The int arguments are reinterpreted as uint, so a transactionId of -1 is
                    // passed as 4294967295. The cast back on the cancel id restores the same int.
                    // Bounds is sent as 1 or 0, and every server handle is read, giving one error
                    // per handle.
                    m_reader.ReadRaw((uint)transactionId, m_startTime, m_endTime, (uint)numberOfValues, bounds ? 1 : 0, (uint)m_serverIds.Length, m_serverIds, out pCancelId, out pErrors);

                    cancelId = (int)pCancelId;
                    errors = results.GetResults(pErrors);
                }
            }
            catch (Exception ex) {
                // Any failure, including one from reading the returned errors, surfaces as
                // OPCException with the original as inner exception.
                throw new OPCException(Strings.ErrorAsyncReadRaw, ex);
            }
        }

        /// <summary>
        /// <para>
        /// Read the value of one attribute of a historical server over a specified time period.
        /// </para>
        /// </summary>
        /// <param name="transactionId">An arbitrary client supplied identifier that is returned to the client
        /// in the completion callback.</param>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="attributes">An array of attribute identifiers to be read for the item.</param>
        /// <param name="cancelId">A server identifier to identifier the transaction.</param>
        /// <param name="errors">Array of errors.</param>
        public void ReadAttribute(int transactionId, string itemId, int[] attributes, out int cancelId, out int[] errors) {
            // The window is the one second ending at the current local time.
            DateTime time = DateTime.Now;

            DateTime endTime = time;
            DateTime startTime = time.AddSeconds(-1);

            this.ReadAttribute(transactionId, itemId, startTime, endTime, attributes, out cancelId, out errors);
        }

        /// <summary>
        /// <para>
        /// Read the value of one attribute of a historical server over a specified time period.
        /// </para>
        /// </summary>
        /// <param name="transactionId">An arbitrary client supplied identifier that is returned to the client
        /// in the completion callback.</param>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="startTime">Specifies absolute start time.</param>
        /// <param name="endTime">Specifies absolute end time.</param>
        /// <param name="attributes">An array of attribute identifiers to be read for the item.</param>
        /// <param name="cancelId">A server identifier to identifier the transaction.</param>
        /// <param name="errors">Array of errors.</param>
        public void ReadAttribute(int transactionId, string itemId, DateTime startTime, DateTime endTime, int[] attributes, out int cancelId, out int[] errors) {
            if (m_reader == null) {
                throw new ObjectDisposedException(typeof(OPCHDAAsyncRead).Name);
            }

            int serverId = 0;

            // The lookup stays outside the try, so a missing item id is reported directly rather
            // than wrapped as a read failure.
            if (this.TryGetServerIdFromItemId(itemId, out serverId) == false) {
                throw new OPCException(StringUtilities.Format(Strings.ErrorItemIdNotFound, itemId));
            }

            try {
                using (IntegerValuesBuffer results = new IntegerValuesBuffer(attributes.Length)) {
                    int offset = 0;
                    new OPCHDATime(startTime).Write(this.m_startTime, ref offset);
                    offset = 0;
                    new OPCHDATime(endTime).Write(this.m_endTime, ref offset);

                    uint pCancelId;
                    IntPtr pErrors;
                    m_reader.ReadAttribute((uint)transactionId, m_startTime, m_endTime, serverId, (uint)attributes.Length, attributes, out pCancelId, out pErrors);

                    cancelId = (int)pCancelId;
                    errors = results.GetResults(pErrors);
                }
            }
            catch (Exception ex) {
                throw new OPCException(StringUtilities.Format(Strings.ErrorAsyncReadAttribute, itemId), ex);
            }
        }

        /// <summary>
        /// <para>
        /// Requests the server to cancel the specified outstanding transaction.
        /// </para>
        /// <para>
        /// When a transaction is successfully cancelled, the server calls the cancel completion callback,
        /// and the transaction is purged.
        /// </para>
        /// </summary>
        /// <param name="cancelId">OPC Server-supplied cancel identifier for asynchronous transaction
        /// to be cancelled.</param>
        public void Cancel(int cancelId) {
            if (m_reader == null) {
                throw new ObjectDisposedException(typeof(OPCHDAAsyncRead).Name);
            }

            try {
                m_reader.Cancel((uint)cancelId);
            }
            catch (Exception ex) {
                throw new OPCException(Strings.ErrorCancelAsync, ex);
            }
        }
        #endregion

        #region IDisposable members

        /// <include file='ApiDescriptions.xml' path='//Member[@name="Dispose1"]/doc/*'/>
        public void Dispose() {
            DisposeImpl();
            // The buffers are already freed, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A null m_reader marks the instance as disposed. The buffers are freed only on the first
        /// call, so Dispose followed by the finalizer, or a second Dispose, does nothing more. The
        /// reader reference is dropped, not released here.
        /// </summary>
        void DisposeImpl() {
            if (m_reader != null) {
                // Cleared before the buffers are freed, so every public read or cancel call
                // afterwards throws ObjectDisposedException instead of using freed memory.
                m_reader = null;
                if (m_startTime != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(m_startTime);
                    m_startTime = IntPtr.Zero;
                }

                if (m_endTime != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(m_endTime);
                    m_endTime = IntPtr.Zero;
                }
            }
        }
        #endregion

        #region Private fields

        IOPCHDAAsyncRead m_reader;

        IntPtr m_startTime;
        IntPtr m_endTime;
        readonly string[] m_itemIds;

        readonly int[] m_serverIds;
        readonly int[] m_clientIds;
        #endregion
    }
}

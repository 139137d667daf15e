/*
 * Connects to an OPC DA server COM object by class ID or programmatic ID, locally or on a named
 * machine. Over that connection it creates groups, address-space browsers and item-property
 * wrappers. Both constructor paths resolve a Type and call Init, which activates the server with
 * up to three tries and caches the browse and item-property interfaces. Groups keep a reference
 * back so their Dispose can call RemoveGroup. m_server doubles as the disposed flag: Dispose and
 * the finalizer release and clear it, and the methods that use the server check it first.
 */
using Ralvatix.Clients.OPCDAClient.Internal;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCDAClient
{
    public sealed class OPCServer : IDisposable
    {
        public static readonly Guid CATID_OPCDAServer10 = new Guid("{63D5F430-CFE4-11d1-B2C8-0060083BA1FB}");
        public static readonly Guid CATID_OPCDAServer20 = new Guid("{63D5F432-CFE4-11d1-B2C8-0060083BA1FB}");

        private IOPCServer m_server;
        private IOPCBrowseServerAddressSpace m_browseServerSpace;
        private IOPCItemProperties m_itemProperties;

        /// <summary>
        /// Client handle for the next group, starting at 1 and raised by each AddOPCGroup call.
        /// </summary>
        private uint m_currentGroupId = 1;

        public OPCServer(Guid id)
            : this(id, string.Empty)
        {
        }

        /// <summary>
        /// A null or empty remoteMachine means a local lookup. Any failure, including exhausted
        /// activation retries, is rewrapped with the ID and machine name, and "localhost" is used
        /// when no machine is given.
        /// </summary>
        public OPCServer(Guid id, string remoteMachine)
        {
            try
            {
                Type serverType;

                if (string.IsNullOrEmpty(remoteMachine))
                {
                    // throwOnError is true, so an unregistered CLSID throws instead of returning
                    // null.
                    serverType = Type.GetTypeFromCLSID(id, true);
                }
                else
                {
                    serverType = Type.GetTypeFromCLSID(id, remoteMachine, true);
                }

                Init(serverType, remoteMachine);
            }
            catch (Exception exception)
            {
                throw new OPCException(
                    StringUtilities.Format(Resources.Strings.ErrorCreateOPCServer, id,
                        string.IsNullOrEmpty(remoteMachine) ? "localhost" : remoteMachine),
                    exception);
            }
        }

        public OPCServer(string id)
            : this(id, string.Empty)
        {
        }

        /// <summary>
        /// Same flow as the CLSID constructor, resolving the type by ProgID instead.
        /// </summary>
        public OPCServer(string id, string remoteMachine)
        {
            try
            {
                Type serverType;

                if (string.IsNullOrEmpty(remoteMachine))
                {
                    serverType = Type.GetTypeFromProgID(id, true);
                }
                else
                {
                    serverType = Type.GetTypeFromProgID(id, remoteMachine, true);
                }

                Init(serverType, remoteMachine);
            }
            catch (Exception exception)
            {
                throw new OPCException(
                    StringUtilities.Format(Resources.Strings.ErrorCreateOPCServer, id,
                        string.IsNullOrEmpty(remoteMachine) ? "localhost" : remoteMachine),
                    exception);
            }
        }

        ~OPCServer()
        {
            DisposeImpl();
        }

        public OPCServerBrowser CreateOPCBrowseServerAddressSpace()
        {
            if (m_server == null)
            {
                throw new ObjectDisposedException(nameof(OPCServer));
            }
            // The browser wraps the cached interface, and its constructor moves the browse
            // position to the start.
            return new OPCServerBrowser(m_browseServerSpace);
        }

        public OPCItemProperties CreateOPCItemProperties()
        {
            if (m_server == null)
            {
                throw new ObjectDisposedException(nameof(OPCServer));
            }

            return new OPCItemProperties(m_itemProperties);
        }

        public OPCGroup AddOPCGroup(string name, bool isActive, int requestedUpdateRate, float percentDeadband)
        {
            // Uses the current UI culture's LCID as the group's language.
            return AddOPCGroup(name, isActive, requestedUpdateRate, percentDeadband, CultureInfo.CurrentUICulture.LCID);
        }

        public OPCGroup AddOPCGroup(string name, bool isActive, int requestedUpdateRate, float percentDeadband, int langId)
        {
            if (m_server == null)
            {
                throw new ObjectDisposedException(nameof(OPCServer));
            }
            // Checked before the ID counter moves, so a bad name consumes no client ID.
            Constraints.CheckNotNullOrEmpty(name, nameof(name));

            // Local offset from UTC in minutes: UTC+2 gives 120 and UTC-5 gives -300.
            int timeBias = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;

            try
            {
                object group;
                uint revisedUpdateRate;
                uint serverGroupId;
                // Incremented before the server call, so a failed AddGroup still uses up its ID:
                // if ID 3 fails, the next group gets 4.
                var clientGroupId = m_currentGroupId++;

                // Asks the server to return the group through this interface; OPCGroup casts to
                // the others itself.
                Guid iidGroup = typeof(IOPCItemMgt).GUID;

                // The revised update rate, and any timeBias or deadband the server writes back,
                // are not kept.
                m_server.AddGroup(name,
                    isActive ? 1 : 0, (uint)requestedUpdateRate,
                    clientGroupId, ref timeBias, ref percentDeadband,
                    (uint)langId,
                    out serverGroupId,
                    out revisedUpdateRate,
                    ref iidGroup,
                    out group);

                // true makes disposing the group also remove it from this server.
                return new OPCGroup(this, name, serverGroupId, clientGroupId, group, true);
            }
            catch (Exception exception)
            {
                throw new OPCException(StringUtilities.Format(Resources.Strings.ErrorAddOPCGroup, name), exception);
            }
        }

        public string GetErrorString(int code)
        {
            if (m_server == null)
            {
                throw new ObjectDisposedException(nameof(OPCServer));
            }

            try
            {
                string message;
                // Requests the message for the current UI culture's LCID.
                m_server.GetErrorString(code,
                    (uint)CultureInfo.CurrentUICulture.LCID,
                    out message);
                return message;
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorGetErrorString, exception);
            }
        }

        public OPCServerStatus QueryStatus()
        {
            if (m_server == null)
            {
                throw new ObjectDisposedException(nameof(OPCServer));
            }

            IntPtr status;
            IntPtr stringToFree = IntPtr.Zero;

            // This call sits outside the try, so its failures reach the caller without the
            // OPCException wrapper.
            m_server.GetStatus(out status);

            try
            {
                // The constructor decodes the block and hands back the vendor string pointer. The
                // finally block frees that string, then the block, whether decoding succeeds or
                // not.
                return new OPCServerStatus(status, out stringToFree);
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorGetStatus, exception);
            }
            finally
            {
                if (stringToFree != IntPtr.Zero) Marshal.FreeCoTaskMem(stringToFree);
                if (status != IntPtr.Zero) Marshal.FreeCoTaskMem(status);
            }
        }

        internal void RemoveGroup(uint groupId)
        {
            if (m_server == null)
            {
                throw new ObjectDisposedException(nameof(OPCServer));
            }

            try
            {
                // Passes 0 as the force argument of the server's RemoveGroup.
                m_server.RemoveGroup(groupId, 0);
            }
            catch (Exception exception)
            {
                throw new OPCException(Resources.Strings.ErrorRemoveGroup, exception);
            }
        }

        public void Dispose()
        {
            DisposeImpl();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Up to three activation attempts with a 100 ms pause after each failure; success clears
        /// the saved exception and breaks out. Fail, fail, succeed spends 200 ms sleeping, and
        /// three failures rethrow the last exception.
        /// </summary>
        private void Init(Type serverType, string remoteMachine)
        {
            Exception exception = null;

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    m_server = (IOPCServer)ComActivator.CreateInstance(serverType, remoteMachine);
                    exception = null;
                }
                catch (Exception ex)
                {
                    exception = ex;
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
                break;
            }

            if (exception != null)
            {
                throw exception;
            }

            // These casts throw InvalidCastException when the server lacks either interface, and
            // the constructors wrap that in OPCException.
            m_browseServerSpace = (IOPCBrowseServerAddressSpace)m_server;
            m_itemProperties = (IOPCItemProperties)m_server;
        }

        /// <summary>
        /// Shared by Dispose and the finalizer; once m_server is null, a second call does nothing.
        /// </summary>
        private void DisposeImpl()
        {
            if (m_server != null)
            {
                Marshal.ReleaseComObject(m_server);
            }
            m_server = null;
        }
    }
}

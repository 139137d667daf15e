using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> The connection as the coclass interface: _Connection with its event source, created as ConnectionClass.</para>
    /// </summary>
    [ComImport, Guid("00000550-0000-0010-8000-00AA006D2EA4"), CoClass(typeof(ConnectionClass)), DefaultMember("ConnectionString")]
    [SuppressUnmanagedCodeSecurity]
    public interface Connection:_Connection, ConnectionEvents_Event
    {
    }

    /// <summary>
    ///   <para> Event side of ConnectionClass, whose source interface ComSourceInterfaces names by string. No caller subscribes to a connection event, so it declares none.</para>
    /// </summary>
    [ComVisible(false)]
    public interface ConnectionEvents_Event
    {
    }
}

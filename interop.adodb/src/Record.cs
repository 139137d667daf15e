using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> The record as the coclass interface: _Record, created as RecordClass.</para>
    /// </summary>
    [ComImport, Guid("00000562-0000-0010-8000-00AA006D2EA4"), CoClass(typeof(RecordClass)), DefaultMember("Fields")]
    [SuppressUnmanagedCodeSecurity]
    public interface Record:_Record
    {
    }
}

using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> The rows returned by Execute, OpenSchema and GetChildren. Nothing reads a Recordset, so it lists no member.</para>
    /// </summary>
    [ComImport, Guid("00000556-0000-0010-8000-00AA006D2EA4")]
    [SuppressUnmanagedCodeSecurity]
    public interface Recordset
    {
    }
}

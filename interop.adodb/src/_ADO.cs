using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> Common base of the ADO objects (connection, command, record, field, parameter). No member is called through it, so it lists none.</para>
    /// </summary>
    [ComImport, Guid("00000534-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FNonExtensible|TypeLibTypeFlags.FDual)]
    [SuppressUnmanagedCodeSecurity]
    public interface _ADO
    {
    }
}

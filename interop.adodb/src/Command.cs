using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> First version of the command interface, the base Command25 extends. No member is called through it, so it lists none.</para>
    /// </summary>
    [ComImport, Guid("00000508-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable|TypeLibTypeFlags.FNonExtensible|TypeLibTypeFlags.FDual)]
    [SuppressUnmanagedCodeSecurity]
    public interface Command15:_ADO
    {
    }

    /// <summary>
    ///   <para> The command as the coclass interface: _Command, created as CommandClass.</para>
    /// </summary>
    [ComImport, Guid("B08400BD-F9D1-4D02-B856-71D5DBA123E9"), CoClass(typeof(CommandClass)), DefaultMember("Parameters")]
    [SuppressUnmanagedCodeSecurity]
    public interface Command:_Command
    {
    }
}

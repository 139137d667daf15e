using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace interop.adodb
{
    /// <summary>
    ///   <para> The parameter as the coclass interface: _Parameter, created as ParameterClass.</para>
    /// </summary>
    [ComImport, Guid("0000050C-0000-0010-8000-00AA006D2EA4"), CoClass(typeof(ParameterClass)), DefaultMember("Value")]
    [SuppressUnmanagedCodeSecurity]
    public interface Parameter:_Parameter
    {
    }
}

using System;
using System.Runtime.Serialization;

namespace OBRETIX.SecurityModule.WinClinet
{
    /// <summary>
    /// The role named in a security database request does not exist.
    /// </summary>
    [Serializable]
    public class SecurityManagerRoleNotFoundException : SecurityManagerException
    {
        public SecurityManagerRoleNotFoundException(String roleName)
            : base(String.Format("Role '{0}' not found.", roleName))
        {
        }
        public SecurityManagerRoleNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

using System;
using System.Runtime.Serialization;

namespace OBRETIX.SecurityModule.WinClinet
{
    /// <summary>
    /// The user named in a security database request does not exist.
    /// </summary>
    [Serializable]
    public class SecurityManagerUserNotFoundException : SecurityManagerException
    {
        public SecurityManagerUserNotFoundException(String userName)
            : base(String.Format("User '{0}' not found.", userName))
        {
        }
        public SecurityManagerUserNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

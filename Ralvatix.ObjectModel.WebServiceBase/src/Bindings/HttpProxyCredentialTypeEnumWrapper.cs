using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents proxy credential types supported by <see cref="System.ServiceModel.BasicHttpBinding"/>.
    /// </summary>
    public enum HttpProxyCredentialTypeEnumWrapper
    {
        /// <summary>
        /// No authentication is performed.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_None")]
        #endregion
        None,

        /// <summary>
        /// Basic authentication will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Basic")]
        #endregion
        Basic,

        /// <summary>
        /// Digest authentication will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Digest")]
        #endregion
        Digest,

        /// <summary>
        /// NTLM authentication will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Ntlm")]
        #endregion
        Ntlm,

        /// <summary>
        /// Negotiate authentication will be used. Negotiate authentication is either Kerberos or NTLM authentication.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Windows")]
        #endregion
        Windows
    }
}

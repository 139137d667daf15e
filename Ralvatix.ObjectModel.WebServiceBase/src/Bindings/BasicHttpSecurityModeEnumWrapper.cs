using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents simple security types supported by <see cref="BasicHttpBinding"/>.
    /// </summary>
    public enum BasicHttpSecurityModeEnumWrapper
    {
        /// <summary>
        /// No security mode will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_None")]
        [LDescription("BSecurityMode_None_Desc")]
        #endregion
        None,

        /// <summary>
        /// Transport level security will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_Transport")]
        [LDescription("BSecurityMode_Transport_Desc")]
        #endregion
        Transport,

        /// <summary>
        /// Message level security will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_Message")]
        [LDescription("BSecurityMode_Message_Desc")]
        #endregion
        Message,

        /// <summary>
        /// X509 Certificate-based security at transport layer and subsequently using user name-based security. If <see cref="SecurityMode.TransportWithMessageCredential"/> is enabled, the preferred 
        /// <see cref="BasicHttpMessageCredentialType"/> will be negotiated only if the <see cref="SecurityMode.Transport"/> is effective.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_TransportWithMessageCredential")]
        [LDescription("BSecurityMode_TransportWithMessageCredential_Desc")]
        #endregion
        TransportWithMessageCredential,

        /// <summary>
        /// Only Transport Credentials are enabled.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_TransportCredentialOnly")]
        [LDescription("BSecurityMode_TransportCredentialOnly_Desc")]
        #endregion
        TransportCredentialOnly,
    }
}

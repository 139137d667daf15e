using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents complex binding types supported by <see cref="NetTcpBinding"/>, <see cref="WSHttpBinding"/>, <see cref="WSDualHttpBinding"/>, and <see cref="WSFederationHttpBinding"/>.
    /// </summary>
    public enum SecurityModeEnumWrapper
    {
        /// <summary>
        /// Security not used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_None")]
        [LDescription("BSecurityMode_None_Desc")]
        #endregion
        None,

        /// <summary>
        /// Transport level security used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_Transport")]
        [LDescription("BSecurityMode_Transport_Desc")]
        #endregion
        Transport,

        /// <summary>
        /// Message level security used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_Message")]
        [LDescription("BSecurityMode_Message_Desc")]
        #endregion
        Message,

        /// <summary>
        /// Transport and message level security used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BSecurityMode_TransportWithMessageCredential")]
        [LDescription("BSecurityMode_TransportWithMessageCredential_Desc")]
        #endregion
        TransportWithMessageCredential
    }
}

using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents complex binding types supported by <see cref="NetTcpBinding"/>, <see cref="WSHttpBinding"/>, <see cref="WSDualHttpBinding"/>, and <see cref="WSFederationHttpBinding"/>.
    /// </summary>
    public enum MessageCredentialTypeEnumWrapper
    {
        /// <summary>
        /// No credentials are required.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_None")]
        #endregion
        None,

        /// <summary>
        /// Windows credentials are required.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Windows")]
        #endregion
        Windows,

        /// <summary>
        /// A user name and password credential are required.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_UserName")]
        #endregion
        UserName,

        /// <summary>
        /// An X.509 certificate credential is required.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Certificate")]
        #endregion
        Certificate,

        /// <summary>
        /// A token obtained from a security token service is required.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_IssuedToken")]
        #endregion
        IssuedToken
    }
}

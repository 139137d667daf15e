using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents complex binding types supported by <see cref="NetTcpBinding"/>.
    /// </summary>
    public enum TcpClientCredentialTypeEnumWrapper
    {
        /// <summary>
        /// No authentication is performed.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_None")]
        #endregion
        None,

        /// <summary>
        /// Windows authentication will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Windows")]
        #endregion
        Windows,

        /// <summary>
        /// X509 Certificate authentication will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Certificate")]
        #endregion
        Certificate
    }
}

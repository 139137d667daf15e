using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents complex security types supported by <see cref="NetTcpBinding"/>, <see cref="WSHttpBinding"/>, <see cref="WSDualHttpBinding"/>, <see cref="WSFederationHttpBinding"/>, and TransactionFlowBindingElement.
    /// </summary>
    public enum ProtectionLevelEnumWrapper
    {
        /// <summary>
        /// No protection established.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BProtectionLevel_None")]
        #endregion
        None,

        /// <summary>
        /// Integrity protects the body of the message sent to another endpoint.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BProtectionLevel_Sign")]
        #endregion
        Sign,

        /// <summary>
        /// Encrypts and integrity protects the body of the message that is delivered to the other endpoint.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BProtectionLevel_EncryptAndSign")]
        #endregion
        EncryptAndSign
    }
}

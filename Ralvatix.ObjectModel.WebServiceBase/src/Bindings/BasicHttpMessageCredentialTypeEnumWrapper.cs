using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents simple binding types supported by <see cref="BasicHttpBinding"/>.
    /// </summary>
    public enum BasicHttpMessageCredentialTypeEnumWrapper
    {
        /// <summary>
        /// Username security mode will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_UserName")]
        #endregion
        UserName,

        /// <summary>
        /// Certificate security mode will be used.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BCredentialType_Certificate")]
        #endregion
        Certificate
    }
}

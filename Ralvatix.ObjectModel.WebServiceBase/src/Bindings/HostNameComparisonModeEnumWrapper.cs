using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents the type of host name comparison supported by <see cref="NetTcpBinding"/>.
    /// </summary>
    public enum HostNameComparisonModeEnumWrapper
    {
        /// <summary>
        /// Indicates that the host name in the service URI is ignored.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BHNCM_StrongWildcard")]
        [LDescription("BHNCM_StrongWildcard_Desc")]
        #endregion
        StrongWildcard,

        /// <summary>
        /// Indicates that the host name in the service URI must exactly match the client URI host name.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BHNCM_Exact")]
        [LDescription("BHNCM_Exact_Desc")]
        #endregion
        Exact,

        /// <summary>
        /// Indicates that the host name in the service URI is ignored if no strong wildcard or exact match is found.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BHNCM_WeakWildcard")]
        [LDescription("BHNCM_WeakWildcard_Desc")]
        #endregion
        WeakWildcard
    }
}

using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Represents the bindings supported by Windows Communication Foundation (WCF).
    /// </summary>
    public enum WebBinding
    {

        /// <summary>
        /// Represents the basic HTTP binding.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BindingBasicHttp")]
        #endregion
        BasicHttp,

        /// <summary>
        /// Represents the WS HTTP binding.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BindingWsHttp")]
        #endregion
        WsHttp,

        /// <summary>
        /// Represents the TCP binding.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BindingNetTcp")]
        #endregion
        NetTcp
    }
}

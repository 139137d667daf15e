using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents the SOAP and WS-Addressing versions of messages.
    /// </summary>
    public enum MessageVersionWrapper
    {
        /// <summary>
        /// Indicates that messages are not SOAP messages. This is the recommended setting in cases where a custom message is needed, such as when doing
        /// Plain-Old-XML (POX).
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMessageVersion_None")]
        [LDescription("BMessageVersion_None_Desc")]
        #endregion
        None,

        /// <summary>
        /// Represents SOAP 1.1.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMessageVersion_Soap11")]
        [LDescription("BMessageVersion_Soap11_Desc")]
        #endregion
        Soap11,

        /// <summary>
        /// Represents SOAP 1.1 with WS-Addressing 1.0.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMessageVersion_Soap11WSAddressing10")]
        [LDescription("BMessageVersion_Soap11WSAddressing10_Desc")]
        #endregion
        Soap11WsAddressing10, 

        /// <summary>
        /// Represents SOAP 1.1 with WS-Addressing August 2004.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMessageVersion_Soap11WSAddressingAugust2004")]
        [LDescription("BMessageVersion_Soap11WSAddressingAugust2004_Desc")]
        #endregion
        Soap11WsAddressingAugust2004,

        /// <summary>
        /// Represents SOAP 1.2.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMessageVersion_Soap12")]
        [LDescription("BMessageVersion_Soap12_Desc")]
        #endregion
        Soap12, 

        /// <summary>
        /// Represents SOAP 1.2 with WS-Addressing 1.0.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMessageVersion_Soap12WSAddressing10")]
        [LDescription("BMessageVersion_Soap12WSAddressing10_Desc")]
        #endregion
        Soap12WsAddressing10, 

        /// <summary>
        /// Represents SOAP 1.2 with WS-Addressing August 2004.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMessageVersion_Soap12WSAddressingAugust2004")]
        [LDescription("BMessageVersion_Soap12WSAddressingAugust2004_Desc")]
        #endregion
        Soap12WsAddressingAugust2004
    }
}

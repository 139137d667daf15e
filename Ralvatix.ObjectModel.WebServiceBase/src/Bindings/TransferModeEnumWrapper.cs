using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents the delivery method of messages supported by <see cref="NetTcpBinding"/>, <see cref="NetNamedPipeBinding"/>, <see cref="NetMsmqBinding"/>, and <see cref="BasicHttpBinding"/>.
    /// </summary>
    public enum TransferModeEnumWrapper
    {
        /// <summary>
        /// Represents buffered message transfer.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BTransferMode_Buffered")]
        [LDescription("BTransferMode_Buffered_Desc")]
        #endregion
        Buffered,

        /// <summary>
        /// Represents streamed message transfer.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BTransferMode_Streamed")]
        [LDescription("BTransferMode_Streamed_Desc")]
        #endregion
        Streamed,

        /// <summary>
        /// Represents streamed message transfer only in just the request direction.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BTransferMode_StreamedRequest")]
        [LDescription("BTransferMode_StreamedRequest_Desc")]
        #endregion
        StreamedRequest,

        /// <summary>
        /// Represents streamed message transfer only in just the response direction.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BTransferMode_StreamedResponse")]
        [LDescription("BTransferMode_StreamedResponse_Desc")]
        #endregion
        StreamedResponse
    }
}

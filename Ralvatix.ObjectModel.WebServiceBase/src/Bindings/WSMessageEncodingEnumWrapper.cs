using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents message encoding options supported by <see cref="BasicHttpBinding"/> and <see cref="WSHttpBinding"/>.
    /// </summary>
    public enum WSMessageEncodingEnumWrapper
    {
        /// <summary>
        /// Encodes SOAP messages as text.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMEncoding_Text")]
        [LDescription("BMEncoding_Text_Desc")]
        #endregion
        Text,

        /// <summary>
        /// Composes the SOAP message with attachments.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BMEncoding_Mtom")]
        [LDescription("BMEncoding_Mtom_Desc")]
        #endregion
        Mtom
    }
}

using System.ServiceModel.Channels;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings
{
    /// <summary>
    /// Represents versions of a message envelope defined by Simple Object Access Protocol (SOAP) that is supported by a <see cref="MessageEncodingBindingElement"/>.
    /// </summary>
    public enum EnvelopeVersionWrapper
    {
        /// <summary>
        /// Specifies that the <see cref="MessageEncodingBindingElement"/> is not a SOAP message. This is the recommended setting for cases where a custom message is needed, such as
        /// Plain-Old-XML (POX).
        /// </summary>
        #region Enum formatting

        [LDisplayName("BEnvelopeVersion_None")]
        [LDescription("BEnvelopeVersion_None_Desc")]
        #endregion
        None,

        /// <summary>
        /// Represents SOAP 1.1.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BEnvelopeVersion_Soap11")]
        [LDescription("BEnvelopeVersion_Soap11_Desc")]
        #endregion
        Soap11,

        /// <summary>
        /// SOAP 1.2.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BEnvelopeVersion_Soap12")]
        [LDescription("BEnvelopeVersion_Soap12_Desc")]
        #endregion
        Soap12,
    }
}

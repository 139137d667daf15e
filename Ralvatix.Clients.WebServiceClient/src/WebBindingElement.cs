/*
 * Lists the binding elements a user can pick, grouped as base, security, message encoding and
 * transport. Each member has a display-name key, and most also name the
 * System.ServiceModel.Channels type they stand for. No values are set explicitly, so they run from
 * Base = 0 to HttpsTransport = 12, and inserting or reordering members renumbers every later one.
 */
using Ralvatix.Clients.WebServiceClient.Resources;

namespace Ralvatix.Clients.WebServiceClient
{
    #region Enumerations

#pragma warning disable 1591

    /// <summary>Defines binding elements available in the framework.</summary>
    public enum WebBindingElement
    {
        /// <summary>
        /// BindingElement is abstract, so this member names the common root type rather than a
        /// concrete element.
        /// </summary>
        [LDisplayName("BindingElementBase")]
        [WebSourceType(typeof(System.ServiceModel.Channels.BindingElement))]
        Base,

        /// <summary>
        /// These four security members carry only a display-name attribute and no WebSourceType.
        /// </summary>
        [LDisplayName("BindingElementBaseSecurity")]
        BaseSecurity,

        [LDisplayName("BindingElementAsymmetricSecurity")]
        AsymmetricSecurity,

        [LDisplayName("BindingElementSymmetricSecurity")]
        SymmetricSecurity,

        [LDisplayName("BindingElementTransportSecurity")]
        TransportSecurity,

        [LDisplayName("BindingElementBaseMessageEncoding")]
        [WebSourceType(typeof(System.ServiceModel.Channels.MessageEncodingBindingElement))]
        BaseMessageEncoding,

        [LDisplayName("BindingElementTextMessageEncoding")]
        [WebSourceType(typeof(System.ServiceModel.Channels.TextMessageEncodingBindingElement))]
        TextMessageEncoding,

        [LDisplayName("BindingElementBinaryMessageEncoding")]
        [WebSourceType(typeof(System.ServiceModel.Channels.BinaryMessageEncodingBindingElement))]
        BinaryMessageEncoding,

        [LDisplayName("BindingElementMtomMessageEncoding")]
        [WebSourceType(typeof(System.ServiceModel.Channels.MtomMessageEncodingBindingElement))]
        MtomMessageEncoding,

        [LDisplayName("BindingElementTransport")]
        [WebSourceType(typeof(System.ServiceModel.Channels.TransportBindingElement))]
        BaseTransport,

        [LDisplayName("BindingElementTcpTransport")]
        [WebSourceType(typeof(System.ServiceModel.Channels.TcpTransportBindingElement))]
        TcpTransport,

        [LDisplayName("BindingElementHttpTransport")]
        [WebSourceType(typeof(System.ServiceModel.Channels.HttpTransportBindingElement))]
        HttpTransport,

        /// <summary>
        /// HttpsTransportBindingElement derives from HttpTransportBindingElement, so an instance of
        /// it also matches the HttpTransport type.
        /// </summary>
        [LDisplayName("BindingElementHttpsTransport")]
        [WebSourceType(typeof(System.ServiceModel.Channels.HttpsTransportBindingElement))]
        HttpsTransport
    }

#pragma warning restore 1591

    #endregion Enumerations
}

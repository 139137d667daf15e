using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Defines the behaviors available for endpoints.
    /// </summary>
    public enum WebBehaviorElement
    {
        /// <summary>
        /// Represents a configuration element for a behavior that controls the <see cref="System.Runtime.Serialization.DataContractSerializer"/> settings that affect
        /// the serialization of the body of a Simple Object Access Protocol (SOAP) message.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BehaviorElementDataContractSerializer")]
        #endregion
        DataContractSerializer,

        /// <summary>
        /// Represents a configuration element for a behavior that specifies a requested listen address to use when constructing a callback address.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BehaviorElementClientVia")]
        #endregion
        ClientVia,

        /// <summary>
        /// Represents a configuration element for a behavior that defines the default client credentials used by clients to when the client connects to the service endpoint.
        /// </summary>
        #region Enum formatting

        [LDisplayName("BehaviorElementClientCredentials")]
        #endregion
        ClientCredentials
    }
}

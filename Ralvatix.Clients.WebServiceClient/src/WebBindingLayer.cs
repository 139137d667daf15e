/*
 * Names the four layers of a binding, from Base = 0 to Transport = 3, each with a display-name
 * key; reordering the members changes their numeric values.
 */
using Ralvatix.Clients.WebServiceClient.Resources;

namespace Ralvatix.Clients.WebServiceClient
{
    #region Enumerations

#pragma warning disable 1591

    /// <summary>Defines layer of the framework.</summary>
    public enum WebBindingLayer
    {
        [LDisplayName("LayerBase")]
        Base,

        [LDisplayName("LayerSecurity")]
        Security,

        [LDisplayName("LayerEncoding")]
        MessageEncoding,

        [LDisplayName("LayerTransport")]
        Transport
    }

#pragma warning restore 1591

    #endregion Enumerations
}

/*
 * Holds the settings for importing metadata from a service address: the absolute URI, the exchange
 * mode, the async flag, and Guid identifiers for a behavior and a binding.
 */
#region Using directives
using System;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata.Import
{
    public interface IUriMetadata
    {
        /// <summary>
        /// Адрес Uri.
        /// Требует абсолютно определённого адреса.
        /// </summary>
        string UriAbsoluteAddress { get; set; }
        MetadataModeUri Mode { get; set; }
        bool IsAsync { get; set; }
        Guid BehaviorId { get; set; }
        Guid BindingId { get; set; }
    }
}

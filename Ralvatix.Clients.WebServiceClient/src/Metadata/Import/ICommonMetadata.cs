/*
 * Supplies the proxy code text that the builder control shows in its read-only pane.
 */
#region Using directives
#endregion

namespace Ralvatix.Clients.WebServiceClient.Metadata.Import
{
    public interface ICommonMetadata
    {
        /// <summary>
        /// Прокси-код.
        /// </summary>
        string Proxy { get; }

    }
}

using Ralvatix.Tools;
using Ralvatix.Clients.OPCDAClient.Resources;

namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    ///     Indicates if the source of the value should be the cache or the underlying device.
    /// </summary>
    public enum OPCDataSource
    {
        /// <summary>
        ///     The value that is in the server's local cache.
        /// </summary>
        [LDisplayName("Cache")]
        Cache = 1,

        /// <summary>
        ///     The value that is on the underlying device.
        /// </summary>
        [LDisplayName("Device")]
        Device = 2,
    }
}

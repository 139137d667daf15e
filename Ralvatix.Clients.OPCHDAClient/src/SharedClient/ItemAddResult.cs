namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    /// <summary>
    /// Items add results.
    /// </summary>
    public struct ItemAddResult
    {
        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode { get; set; }
    }
}

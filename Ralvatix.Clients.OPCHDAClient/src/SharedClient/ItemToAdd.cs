namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    /// <summary>
    /// Item to add.
    /// </summary>
    public struct ItemToAdd
    {
        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the access path.
        /// </summary>
        /// <value>The access path.</value>
        public string AccessPath { get; set; }

        /// <summary>
        /// Gets or sets the type of the requested data.
        /// </summary>
        /// <value>The type of the requested data.</value>
        public int RequestedDataType { get; set; }

        /// <summary>
        /// ItemId must not be null here, while a null AccessPath hashes as 0. Equals is not
        /// overridden, so equality uses the default field-by-field struct comparison.
        /// </summary>
        public override int GetHashCode()
        {
            return ItemId.GetHashCode() ^ (AccessPath==null? 0 : AccessPath.GetHashCode()) ^ RequestedDataType.GetHashCode();
        }

    }
}

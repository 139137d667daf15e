namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    using System;

    /// <summary>
    /// Reader data.
    /// </summary>
    public sealed class OPCHDAClientReaderData
    {
        /// <summary>
        /// Gets or sets the server id.
        /// </summary>
        /// <value>The server id.</value>
        public Guid ServerId { get; set; }

        /// <summary>
        /// Gets or sets the name of the computer.
        /// </summary>
        /// <value>The name of the computer.</value>
        public string ComputerName { get; set; }

        /// <summary>
        /// Gets or sets the server check period.
        /// </summary>
        /// <value>The server check period.</value>
        public long ServerCheckPeriod { get; set; }

        /// <summary>
        /// Gets or sets the attempts to reinitialize.
        /// </summary>
        /// <value>The attempts to reinitialize.</value>
        public int AttemptsToReinitialize { get; set; }

        /// <summary>
        /// Gets or sets the try async.
        /// </summary>
        /// <value>The try async.</value>
        public bool IsTryAsync { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public ItemToAdd[] Items { get; set; }

        /// <summary>
        /// Gets or sets the callback.
        /// </summary>
        /// <value>The callback.</value>
        public IOPCHDAClientCallback Callback { get; set; }
    }
}

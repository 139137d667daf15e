namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
    using System;

    /// <summary>
    /// Item data.
    /// </summary>
    public struct ItemData
    {
        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the aggregate.
        /// </summary>
        /// <value>The aggregate.</value>
        public int Aggregate { get; set; }

        /// <summary>
        /// Gets or sets the times.
        /// </summary>
        /// <value>The times.</value>
        public DateTime[] Times { get; set; }

        /// <summary>
        /// Gets or sets the qualities.
        /// </summary>
        /// <value>The qualities.</value>
        public int[] Qualities { get; set; }

        /// <summary>
        /// Gets or sets the data values.
        /// </summary>
        /// <value>The data values.</value>
        public object[] DataValues { get; set; }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>The error.</value>
        public int Error
        {
            // Because ItemData is a struct, setting this on a copy, such as an array element read
            // into a local, leaves the original unchanged.
            get;
            set;
        }
    }
}

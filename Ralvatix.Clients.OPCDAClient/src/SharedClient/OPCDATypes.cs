/*
 * Plain value types for passing item values and item attributes around the shared client, with no
 * logic of their own. ItemData holds one item's value, timestamp, quality and error code.
 * AttributeData holds one attribute's ID, value and error code, and AttributesData groups
 * attributes under an item ID.
 */
namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    public struct ItemData
    {
        public string ItemId { get; set; }
        public System.DateTime Timestamp { get; set; }
        /// <summary>
        /// Quality is kept as a raw int, not an OPCQuality.
        /// </summary>
        public int Quality { get; set; }
        public object Value { get; set; }
        public int ErrorCode { get; set; }
    }
}
namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    public struct AttributeData
    {
        public int Id { get; set; }
        public object Value { get; set; }
        public int ErrorCode { get; set; }
    }
}
namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    public struct AttributesData
    {
        public string ItemId { get; set; }
        /// <summary>
        /// Null in a default instance until an array is assigned.
        /// </summary>
        public AttributeData[] Attributes { get; set; }
    }
}

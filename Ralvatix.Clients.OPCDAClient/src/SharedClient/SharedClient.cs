/*
 * Two plain value types: one holds an item's id, access path and requested data type with a custom
 * hash, the other an item id with an error code and canonical data type.
 */
namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    public struct ItemToAdd
    {
        public string ItemId { get; set; }
        public string AccessPath { get; set; }
        public int RequestedDataType { get; set; }

        public override int GetHashCode()
        {
            // Null strings contribute 0 to the XOR, so an item with both strings null and
            // RequestedDataType 5 hashes to 5, since an int hashes to itself.
            return (ItemId?.GetHashCode() ?? 0) ^
                (AccessPath?.GetHashCode() ?? 0) ^
                RequestedDataType.GetHashCode();
        }
    }

    public struct ItemAddResult
    {
        public string ItemId
        {
            get;set;
        }
        public int ErrorCode
        {
            get; set;
        }
        public int CanonicalDataType
        {
            get; set;
        }
    }
}

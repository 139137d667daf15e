/*
 * Attribute name strings for queries; as const values they are copied into callers at compile
 * time.
 */
namespace Ralvatix.TDS.Tools.WebQuery
{
    public static class QueryConstants
    {
        public const string DEFAULT_ATTRIBUTE_NAME = "Item Value";
        public const string ATTRIBUTE_NAME_TIMESTAMP = "Item Timestamp";
        public const string ATTRIBUTE_NAME_QUALITY = "Item Quality";
    }
}

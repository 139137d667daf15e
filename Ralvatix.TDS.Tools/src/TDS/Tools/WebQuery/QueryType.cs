/*
 * Query kinds; names combine an operation with attribute and interval variants, and Read is the
 * default.
 */
namespace Ralvatix.TDS.Tools.WebQuery
{
    public enum QueryType
    {
        Read,
        ReadInterval,
        Refresh,
        RefreshInterval,
        ReadSourceData,
        ReadSourceDataWithAttributes,
        ReadSourceDataByInterval,
        ReadSourceDataWithAttributesByInterval,
        WriteSourceData,
        WriteSourceDataWithAttributes
    }
}

/*
 * Query outcomes; Success is 0, so it is the default value.
 */
namespace Ralvatix.TDS.Tools.WebQuery
{
    public enum QueryResult
    {
        Success,
        Cancel,
        Error
    }
}

/*
 * Selects which attributes a query carries; NoAttributes is the default.
 */
namespace Ralvatix.TDS.Tools.WebQuery
{
    public enum QueryTypeAttributes
    {
        NoAttributes,
        OnlyDefaultAttribute,
        ExсeptDefaultAttribute,
        AllType        
    }
}

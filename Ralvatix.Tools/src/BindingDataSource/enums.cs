/*
 * Filter building blocks: comparison operators stored as characters, AND/OR joining of filters,
 * and a struct holding one filter's property, compare value and operator.
 */
namespace Ralvatix.Tools.BindingDataSource
{
    /// <summary>
    /// Each value is a character code, so EqualTo is 61.
    /// </summary>
    public enum FilterOperator : int
    {
        EqualTo = '=',
        LessThan = '<',
        GreaterThan = '>',
        Like = '@',
        BitAnd = '&',
        BitNotAnd = '!',
        None = ' '
    }
    public enum FilterUnion : int
    {
        None = 0,
        AND = 1,
        OR = 2,
    }


    public struct SingleFilterInfo
    {
        internal string PropName;
        internal System.ComponentModel.PropertyDescriptor PropDesc;
        internal object CompareValue;
        internal FilterOperator OperatorValue;
    }
}

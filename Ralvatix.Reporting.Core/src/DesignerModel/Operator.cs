/*
 * Lists the comparison operators, each tagged with an LDisplayName key equal to its own name.
 * Values run in declaration order from Equal (0) to Between (12), so an unset operator is Equal.
 */
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Microsoft.Reporting.WinForms;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Represents evaluating operators
    /// </summary>
    public enum Operator
    {
        [LDisplayName("Equal")]Equal,
        [LDisplayName("Like")]Like,
        [LDisplayName("NotEqual")]NotEqual,
        [LDisplayName("GreaterThan")]GreaterThan,
        [LDisplayName("GreaterThanOrEqual")]GreaterThanOrEqual,
        [LDisplayName("LessThan")]LessThan,
        [LDisplayName("LessThanOrEqual")]LessThanOrEqual,
        /// <summary>
        /// TopN through BottomPercent take 7 to 10. Adding operators after Between keeps every
        /// existing value stable, while inserting one earlier shifts the values that follow it.
        /// </summary>
        [LDisplayName("TopN")]TopN,
        [LDisplayName("BottomN")]BottomN,
        [LDisplayName("TopPercent")]TopPercent,
        [LDisplayName("BottomPercent")]BottomPercent,
        [LDisplayName("In")]In,
        [LDisplayName("Between")]Between,
    }
}

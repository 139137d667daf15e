/*
 * Describes dropped data by its table, field, runtime type and numeric flag.
 */
using System;

namespace Ralvatix.Reporting.Designer.DataSource
{
    public interface IDropData
    {
        string TableName { get; }
        string Field { get; }
        Type DataType { get; }
        bool IsNumeric { get; }
    }
}

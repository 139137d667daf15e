/*
 * Names the label and value columns, with a flag to use the value as the label.
 */
namespace Ralvatix.Tools.DataSources
{
    public interface IDataSourceBinderExtendColumns
    {
        string LabelColumn { get; set; }
        string ValueColumn { get; set; }
        bool UseValueForLabel { get; set; }
    }

}

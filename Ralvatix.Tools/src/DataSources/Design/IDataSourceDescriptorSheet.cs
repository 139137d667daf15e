/*
 * Virtual property sheet that edits one data source descriptor alongside the descriptor and
 * parameter collections, with a settable context and a read-only mode.
 */
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UIBlocks.VirtualHierarchicalPropertySheets;

namespace Ralvatix.Tools.DataSources.Design
{
    public interface IDataSourceDescriptorSheet : IVirtualPropertySheet
    {
        DataSourceDescriptor DataSourceDescriptor { get; set; }

        IParameterDescriptorsCollection ParameterDescriptors { get; set; }

        IDataSourceDescriptorsCollection DataSourceDescriptors { get; set; }

        object Context { get; set; }

        bool IsReadOnly { get; set; }

    }
}

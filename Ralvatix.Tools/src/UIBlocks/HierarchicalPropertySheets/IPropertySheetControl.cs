/*
 * Read-only path and initial-sheet flag of a sheet control.
 */
namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public interface IPropertySheetControl
	{
		string Path { get; }
		bool IsInitialSheet { get; }
	}
}

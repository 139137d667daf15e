/*
 * Declares one boolean check of dependent lists for property sheets.
 */
namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public interface ICheckDependentLists
	{
		bool CheckDependentLists();
	}
}

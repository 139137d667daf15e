/*
 * Declares one boolean-returning save of a property sheet.
 */
namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public interface IPropertySheetSaving
	{
		bool SavePropertySheet();
	}
}

/*
 * Editor controller for a sheets dialog, with hooks around sheet selection; BeforeSelectSheet
 * returns a boolean and AfterSelectSheet returns nothing.
 */
namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Контроллер диалога страниц свойств объекта.
	/// </summary>
	public interface IObjectSheetsDialogController : IEditorController
	{
		bool BeforeSelectSheet(bool isSelecting, ISheet sheet, ISheetController controller);
		void AfterSelectSheet(bool isSelected, ISheet sheet, ISheetController controller);
	}
}

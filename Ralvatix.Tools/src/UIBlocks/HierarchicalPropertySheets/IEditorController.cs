/*
 * Sheet controller that edits an object with a given IWin32Window as owner, and exposes undo text
 * and parent sheet controllers. A separate interface publishes EditorChanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Контроллер редактора объекта.
	/// </summary>
	public interface IEditorController : ISheetController
	{
		string UndoMessage { get; set; }

		IList<ISheetController> ParentSheetControllers { get; }

		bool Edit(IWin32Window owner);

		object EditingObject { get; }
	}

	public interface INotifyEditorChanged
	{
		event EditorChangedEventHandler EditorChanged;
	}
}

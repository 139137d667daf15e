using System.Collections.Generic;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.SCADA.Core.DragDropHandlers
{
	/// <summary>
	/// Missing from the first commit: one kind of object that can be dropped onto a diagram. The
	/// helpers answer whether they accept the dragged object, build the primitives for it and finish
	/// them once they sit on the diagram.
	/// </summary>
	internal interface IDragDropOnMnemoscheme
	{
		bool CanDragDrop(object dragDropObject, object targetObject);

		bool DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme, Primitive primitive);

		IList<Primitive> DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme);

		void AfterDoDragdrop(IList<Primitive> primitives);
	}
}

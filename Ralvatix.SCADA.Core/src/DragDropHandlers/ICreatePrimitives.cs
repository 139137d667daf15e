using System.Drawing;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.SCADA.Core.DragDropHandlers
{
	/// <summary>
	/// Missing from the first commit: a drop helper that creates the primitives itself (through a
	/// wizard) at the drop position instead of returning them.
	/// </summary>
	internal interface ICreatePrimitives
	{
		bool CreatePrimitives(PointF startposition, ClipboardBoundObjectCollection sources, Primitive target);
	}
}

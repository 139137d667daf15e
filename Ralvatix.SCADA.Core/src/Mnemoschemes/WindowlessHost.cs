using System.Drawing;
using Ralvatix.GraphicEngine;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	/// <summary>
	/// Missing from the first commit: a host with no window, used to lay a diagram out (and draw it
	/// on demand) before its thumbnail is drawn.
	/// </summary>
	internal sealed class WindowlessHost : HostBase
	{
		public WindowlessHost(Graphics g)
			: base(g)
		{
		}

		/// <summary>
		/// Draws the diagram on the host's graphics.
		/// </summary>
		public void RenderHost()
		{
			Render();
		}
	}
}

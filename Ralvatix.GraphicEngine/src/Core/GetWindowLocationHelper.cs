// Missing from the first commit: places a window opened from a primitive's script (019's active
// alarms window, 020's alarm log) at that primitive.
using System.Drawing;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Where a window opened by a primitive's script goes on the screen.
	/// </summary>
	public static class GetWindowLocationHelper
	{
		/// <summary>Moves <paramref name="location"/> to the screen position of the client's primitive on its host;
		/// leaves both values as given when the client is no primitive shown on a control.</summary>
		public static void GetNewWindowLocation(IScriptModuleClient client, ref Point location, ref Size size)
		{
			Primitive primitive = client == null ? null : client.Context as Primitive;
			HostOnControl host = primitive == null ? null : primitive.Host as HostOnControl;
			if (host == null)
			{
				return;
			}
			RectangleF bounds = host.HostToScreen(primitive.GetBounds(false, true));
			bounds.Offset(-host.ScrollPosition.X, -host.ScrollPosition.Y);
			location = host.Control.PointToScreen(Point.Round(bounds.Location));
		}
	}
}

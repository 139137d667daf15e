// Stand-in for TD.SandBar's WhidbeyRenderer (Divelements SandBar, not served by any registry): the
// Office-2003 look, which WinForms' professional ToolStrip renderer draws.
using System.Windows.Forms;

namespace TD.SandBar
{
	public class WhidbeyRenderer : ToolStripProfessionalRenderer
	{
	}
}

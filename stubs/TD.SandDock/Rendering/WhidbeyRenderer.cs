// Stand-in for TD.SandDock.Rendering's renderers (Divelements SandDock, not served by any
// registry): the colours and tab drawing of dock containers and tab controls.
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock.Rendering
{
	public abstract class RendererBase
	{
		internal static readonly RendererBase Default = new WhidbeyRenderer();

		internal virtual Color StripBackColor
		{
			get { return SystemColors.Control; }
		}

		internal virtual Color SelectedTabColor
		{
			get { return SystemColors.Window; }
		}

		/// <summary>Draws one tab: a raised face for the selected one, its image and its text.</summary>
		internal virtual void DrawTab(Graphics g, Rectangle bounds, string text, Image image, bool selected, Font font)
		{
			if (selected)
			{
				using (Brush face = new SolidBrush(SelectedTabColor))
				{
					g.FillRectangle(face, bounds);
				}
				g.DrawRectangle(SystemPens.ControlDark, bounds);
			}
			Rectangle textBounds = bounds;
			if (image != null)
			{
				g.DrawImage(image, new Rectangle(bounds.Left + 3, bounds.Top + (bounds.Height - 16) / 2, 16, 16));
				textBounds = new Rectangle(bounds.Left + 18, bounds.Top, bounds.Width - 18, bounds.Height);
			}
			TextRenderer.DrawText(g, text ?? string.Empty, font, textBounds, SystemColors.ControlText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}
	}

	/// <summary>The Visual Studio 2005 look: light tabs on a gradient-free strip.</summary>
	public class WhidbeyRenderer : RendererBase
	{
		internal override Color StripBackColor
		{
			get { return Color.FromArgb(228, 226, 213); }
		}
	}
}

// Missing from the first commit: the preview of a mimic shown beside the mouse while it rests on the
// mimic's row in a list (019's collection editor, 047's library wizard).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// An object that can draw a small picture of itself.
	/// </summary>
	public interface IThumbnailPreview
	{
		/// <summary>A picture of the object no larger than <paramref name="maxSize"/>.</summary>
		Image GetThumbnailPreview(Size maxSize);
	}

	/// <summary>
	/// Shows the thumbnail of an <see cref="IThumbnailPreview"/> in a tool tip beside the mouse.
	/// </summary>
	public class ThumbnailPreview : IDisposable
	{
		private static readonly Size MaxSize = new Size(200, 150);
		private readonly ToolTip m_toolTip = new ToolTip { OwnerDraw = true };
		private IThumbnailPreview m_current;
		private Control m_owner;
		private Image m_image;

		public ThumbnailPreview()
		{
			m_toolTip.Popup += OnPopup;
			m_toolTip.Draw += OnDraw;
		}

		/// <summary>Shows the thumbnail of <paramref name="preview"/> beside the mouse over <paramref name="owner"/>;
		/// null hides it.</summary>
		public void SetPreview(Control owner, IThumbnailPreview preview)
		{
			if (preview == m_current && owner == m_owner)
			{
				return;
			}
			Hide();
			m_current = preview;
			m_owner = owner;
			if (preview == null || owner == null)
			{
				return;
			}
			m_image = ThumbnailPreviewCache.GetThumbnail(preview, MaxSize);
			if (m_image == null)
			{
				return;
			}
			Point point = owner.PointToClient(Cursor.Position);
			m_toolTip.Show(" ", owner, point.X + 16, point.Y + 16);
		}

		private void Hide()
		{
			if (m_owner != null)
			{
				m_toolTip.Hide(m_owner);
			}
			if (m_image != null)
			{
				m_image.Dispose();
				m_image = null;
			}
		}

		private void OnPopup(object sender, PopupEventArgs e)
		{
			if (m_image != null)
			{
				e.ToolTipSize = new Size(m_image.Width + 2, m_image.Height + 2);
			}
		}

		private void OnDraw(object sender, DrawToolTipEventArgs e)
		{
			e.DrawBackground();
			if (m_image != null)
			{
				e.Graphics.DrawImage(m_image, 1, 1, m_image.Width, m_image.Height);
			}
			e.DrawBorder();
		}

		public void Dispose()
		{
			Hide();
			m_current = null;
			m_owner = null;
			m_toolTip.Dispose();
		}
	}
}

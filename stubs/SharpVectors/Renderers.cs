// Stand-in for SharpVectors' GDI+ renderer and its window (SharpVectors.Renderers.Gdi and
// SharpVectors.Renderers.Forms; not served by any registry): draws a loaded document, scaled to the
// window's size, onto the graphics of an image. Drawing is handed on to the served Svg package.
using System;
using System.Drawing;
using SharpVectors.Dom.Svg;
using SharpVectors.Renderers.Gdi;

namespace SharpVectors.Renderers.Forms
{
	/// <summary>The window a document is shown in: its size and its document.</summary>
	public class SvgPictureBoxWindow
	{
		private int m_width;
		private int m_height;
		private readonly GdiGraphicsRenderer m_renderer;

		public SvgPictureBoxWindow(int width, int height, GdiGraphicsRenderer renderer)
		{
			m_width = width;
			m_height = height;
			m_renderer = renderer;
		}

		public SvgDocument Document { get; set; }

		public GdiGraphicsRenderer Renderer
		{
			get { return m_renderer; }
		}

		public int InnerWidth
		{
			get { return m_width; }
		}

		public int InnerHeight
		{
			get { return m_height; }
		}

		public void Resize(int innerWidth, int innerHeight)
		{
			m_width = innerWidth;
			m_height = innerHeight;
		}
	}
}

namespace SharpVectors.Renderers.Gdi
{
	/// <summary>The graphics a renderer draws on, and the image they belong to.</summary>
	public class GdiGraphicsWrapper : IDisposable
	{
		private readonly Graphics m_graphics;

		private GdiGraphicsWrapper(Graphics graphics)
		{
			m_graphics = graphics;
		}

		/// <summary>Wraps the graphics of an image; isStatic only says the image is not redrawn.</summary>
		public static GdiGraphicsWrapper FromImage(Image image, bool isStatic)
		{
			return new GdiGraphicsWrapper(Graphics.FromImage(image));
		}

		public Graphics Graphics
		{
			get { return m_graphics; }
		}

		public void Dispose()
		{
			m_graphics.Dispose();
		}
	}

	public class GdiGraphicsRenderer
	{
		public GdiGraphicsWrapper GraphicsWrapper { get; set; }

		/// <summary>Draws the document onto GraphicsWrapper, scaled to the size of its window.</summary>
		public void Render(SvgDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			if (GraphicsWrapper == null)
			{
				throw new InvalidOperationException("The renderer has no GraphicsWrapper to draw on.");
			}
			if (document.Content == null)
			{
				return;
			}
			SizeF size = new SizeF(document.Window.InnerWidth, document.Window.InnerHeight);
			document.Content.Draw(GraphicsWrapper.Graphics, size);
			GraphicsWrapper.Graphics.Flush();
		}
	}
}

// Stand-in for SharpVectors' SVG document model (SharpVectors.Dom.Svg; not served by any registry):
// the document, its root element and its width/height, as Ralvatix.Tools' Svg2ImageRenderer reads
// them. Parsing is handed on to the served Svg package.
using System.IO;
using SharpVectors.Renderers.Forms;

namespace SharpVectors.Dom.Svg
{
	public class SvgDocument
	{
		private readonly SvgPictureBoxWindow m_window;
		private global::Svg.SvgDocument m_document;
		private SvgSvgElement m_rootElement;

		/// <summary>Creates an empty document shown in the given window.</summary>
		public SvgDocument(SvgPictureBoxWindow window)
		{
			m_window = window;
			window.Document = this;
		}

		public SvgPictureBoxWindow Window
		{
			get { return m_window; }
		}

		/// <summary>The outermost svg element; null until a document is loaded.</summary>
		public SvgSvgElement RootElement
		{
			get { return m_rootElement; }
		}

		/// <summary>The parsed document of the Svg package.</summary>
		internal global::Svg.SvgDocument Content
		{
			get { return m_document; }
		}

		/// <summary>Reads an SVG document from the stream.</summary>
		public void Load(Stream stream)
		{
			m_document = global::Svg.SvgDocument.Open<global::Svg.SvgDocument>(stream);
			m_rootElement = new SvgSvgElement(m_document);
		}
	}

	/// <summary>The outermost svg element: its size in pixels.</summary>
	public class SvgSvgElement
	{
		private readonly SvgAnimatedLength m_width;
		private readonly SvgAnimatedLength m_height;

		internal SvgSvgElement(global::Svg.SvgDocument document)
		{
			// Width and height in pixels, from the attributes or, without them, the view box.
			System.Drawing.SizeF size = document.GetDimensions();
			m_width = new SvgAnimatedLength(size.Width);
			m_height = new SvgAnimatedLength(size.Height);
		}

		public SvgAnimatedLength Width
		{
			get { return m_width; }
		}

		public SvgAnimatedLength Height
		{
			get { return m_height; }
		}
	}

	public class SvgAnimatedLength
	{
		private readonly SvgLength m_baseVal;

		internal SvgAnimatedLength(double value)
		{
			m_baseVal = new SvgLength(value);
		}

		public SvgLength BaseVal
		{
			get { return m_baseVal; }
		}
	}

	public class SvgLength
	{
		private readonly double m_value;

		internal SvgLength(double value)
		{
			m_value = value;
		}

		/// <summary>The length in pixels.</summary>
		public double Value
		{
			get { return m_value; }
		}
	}
}

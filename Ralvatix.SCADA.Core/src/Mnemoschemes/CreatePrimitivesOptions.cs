using System;
using System.Drawing;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	/// <summary>
	/// Missing from the first commit: how the library wizard lays the scenes of embedded diagrams out
	/// on a host diagram (start and end margins, spacing, row or column, alignment, growing the host).
	/// </summary>
	[Serializable]
	public class CreatePrimitivesOptions : ICloneable
	{
		public CreatePrimitivesOptions()
		{
			StartPosition = new PointF(10, 10);
			EndPosition = new PointF(10, 10);
			Spacing = new SizeF(10, 10);
			Orientation = PrimitiveOrientation.Landscape;
			AlignH = HorizontalAlign.Left;
			AlignV = VerticalAlign.Top;
		}

		public PointF StartPosition { get; set; }

		public PointF EndPosition { get; set; }

		public SizeF Spacing { get; set; }

		public PrimitiveOrientation Orientation { get; set; }

		public HorizontalAlign AlignH { get; set; }

		public VerticalAlign AlignV { get; set; }

		public bool АutoresizeHostMnemoscheme { get; set; }

		/// <summary>
		/// One band per child object holding all its scenes, instead of one band per source scene.
		/// </summary>
		public bool GroupBy { get; set; }

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// Scenes in a row (landscape) or in a column (portrait).
	/// </summary>
	public enum PrimitiveOrientation
	{
		Landscape = 0,
		Portret = 1
	}

	public enum HorizontalAlign
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	public enum VerticalAlign
	{
		Top = 0,
		Middle = 1,
		Bottom = 2
	}
}

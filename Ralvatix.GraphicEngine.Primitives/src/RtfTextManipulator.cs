/*
 * Draws an RtfText primitive while it is being edited and reports its bounds in host coordinates.
 * On every draw, OnDraw reads text, font, colour, alignment and trimming from the wrapped RtfText
 * and copies them into the single MultilineTextRenderer created in the constructor. GetBoundRect
 * sets that renderer's client size, so a draw uses the size from the last uncached bounds
 * computation. Values assigned through the property setters are discarded.
 */
using System.Drawing;
using Ralvatix.GraphicEngine.Primitives;


namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Summary description for RtfTextManipulator.
	/// </summary>
	public class RtfTextManipulator: RotableManipulator, IRtfTextProperty
	{
		private readonly MultilineTextRenderer m_textRenderer;


		public virtual string Text
		{
			get
			{
				return ((RtfText)m_oPrimitive).Text;
			}

			set
			{
				// do nothing
			}
		}

		public virtual Font Font
		{
			get
			{
				return ((RtfText)m_oPrimitive).Font;
			}

			set
			{
				// do nothing
			}
		}

		public virtual Color TextColor
		{
			get
			{
				return ((RtfText) m_oPrimitive).TextColor;
			}

			set
			{
				// do nothing
			}
		}

		public virtual RtfTextAlignment TextAlignment
		{
			get																	
			{																	
				return ((RtfText)m_oPrimitive).TextAlignment;					
			}
		
			set																	
			{																	
				// do nothing													
			}
		}

		public virtual RtfTextTrimming Trimming
		{
			get
			{
				return ((RtfText)m_oPrimitive).Trimming;
			}
		}


		public RtfTextManipulator(RtfText oPrimitive): base(oPrimitive)
		{
		    // The renderer starts with the primitive's size and text. OnDraw later overwrites its
		    // text, font and interval, and GetBoundRect overwrites its size.
		    m_textRenderer = new MultilineTextRenderer(oPrimitive.Size, oPrimitive.Text, oPrimitive.Font, 0);
		}

		private StringFormat GetStringFormat()
		{
			StringFormat sformat = new StringFormat();
			// A negative Width makes OnDraw mirror the graphics horizontally, so Near and Far are
			// swapped to keep the text on the intended side. For example, with Width -100 Left
			// becomes Far, which ends up on the left after the flip. Unknown values behave like
			// Left.
			switch (TextAlignment)														
			{																			
				case (RtfTextAlignment.Left):														
					sformat.Alignment = (Width >= 0) ? StringAlignment.Near : StringAlignment.Far;			
					break;					
				case (RtfTextAlignment.Center):														
					sformat.Alignment = StringAlignment.Center;				
					break;					
				case (RtfTextAlignment.Right):														
					sformat.Alignment = (Width >= 0) ? StringAlignment.Far : StringAlignment.Near;			
					break;											
				default:														
					sformat.Alignment = (Width >= 0) ? StringAlignment.Near : StringAlignment.Far;			
					break;															
			}																		
			
			// Unrecognised trimming values fall back to no trimming.
			switch (Trimming)
			{
				case (RtfTextTrimming.Character):
					sformat.Trimming = StringTrimming.Character;
					break;
				case (RtfTextTrimming.Word):
					sformat.Trimming = StringTrimming.Word;
					break;
				default:
					sformat.Trimming = StringTrimming.None;
					break;
			}

			return sformat;
		}


		protected override void OnDraw(Graphics g, Primitive editLevel)
		{
		    // The area starts at the local origin with the signed size. A negative dimension flips
		    // that axis and shifts the origin: with Width -100, X becomes 100 and the area spans 0
		    // to 100 in the mirrored coordinates.
		    var showArea = new RectangleF(0, 0, Width, Height);

		    if (Width < 0)
		    {
		        g.ScaleTransform(-1, 1);
		        showArea.X -= showArea.Width;
		    }
		    if (Height < 0)
		    {
		        g.ScaleTransform(1, -1);
		        showArea.Y -= showArea.Height;
		    }
			showArea = Helpers.NormalizeRect(showArea);

		    var oText = (RtfText) m_oPrimitive;
			// Renderer state is refreshed from the primitive on each draw, so edits to the RtfText
			// show without rebuilding the renderer.
			m_textRenderer.Interval = oText.GetTextRenderInterval();
			m_textRenderer.Text = oText.Text;
			m_textRenderer.Font = oText.Font;
			m_textRenderer.Color = Helpers.RecursiveGetTransparencyValue(oText, oText.TextColor);
			m_textRenderer.Format = GetStringFormat();

			m_textRenderer.Render(g);

			g.DrawRectangle(Pens.Black, showArea.X, showArea.Y, showArea.Width, showArea.Height);
		}

		public override RectangleF GetBoundRect(bool bOutlined, bool bAllLevels, bool bIncludeHandles)
		{
			// A non-empty cached rectangle is returned as it is, and in that case the renderer's
			// client size is left unchanged.
			var boundRect = CacheBounds.GetCachedValue(bOutlined, bAllLevels, bIncludeHandles);

			if (!boundRect.IsEmpty)
				return boundRect;

		    var showArea = new RectangleF(0, 0, Width, Height);
		    showArea = Helpers.NormalizeRect(showArea);

		    var ptArray = new PointF[4];
		    ptArray[0] = new PointF(showArea.X, showArea.Y);
		    ptArray[1] = new PointF(showArea.X + showArea.Width, showArea.Y);
		    ptArray[2] = new PointF(showArea.X + showArea.Width, showArea.Y + showArea.Height);
		    ptArray[3] = new PointF(showArea.X, showArea.Y + showArea.Height);

			LocalToHost(ptArray, bAllLevels);

			// Width and Height temporarily hold the running maximum X and Y, and subtracting the
			// minimum afterwards turns them into sizes. For example, corners (10,20) to (110,70)
			// give X 10, Y 20, Width 100, Height 50.
			boundRect.Location = ptArray[0];
			boundRect.Width = ptArray[0].X;
			boundRect.Height = ptArray[0].Y;

			for (int i=0; i <= 3; i++)
			{
				if (boundRect.X > ptArray[i].X) boundRect.X = ptArray[i].X;
				if (boundRect.Y > ptArray[i].Y) boundRect.Y = ptArray[i].Y;
				if (boundRect.Width < ptArray[i].X) boundRect.Width = ptArray[i].X;
				if (boundRect.Height < ptArray[i].Y) boundRect.Height = ptArray[i].Y;
			}

			boundRect.Width -= boundRect.X;
			boundRect.Height -= boundRect.Y;

			// The base bounds without outline supply both the union and the renderer's client
			// size.
			var oRect = base.GetBoundRect(false, bAllLevels, bIncludeHandles);

			boundRect = RectangleF.Union(boundRect, oRect);

			m_textRenderer.ClientSize = oRect.Size;

			CacheBounds.UpdateCache(bOutlined, bAllLevels, bIncludeHandles, boundRect);

			return boundRect;
		}

	}
}

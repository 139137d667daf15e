/*
 * Lets the user edit a segment's begin and end angles by dragging two form-edit handles. The
 * constructor copies both angles from the Segment and creates handles 0 and 1.
 * UpdateEditFormHandles places the handles where rays at those angles meet the ellipse inscribed
 * in Width by Height. SetEditFormHandle turns a drag of one handle into a new angle for it,
 * keeping the other handle as the fixed end. Angles live in the manipulator fields during a drag:
 * OnStopChange writes them to the Segment on commit, and on cancel reloads them through
 * GetPrimitiveProperties.
 */
using System;
using System.Drawing;

namespace Ralvatix.GraphicEngine.Primitives
{
	public class SegmentManipulator : ClosedFigureManipulator,
        ISegmentProperty
	{
		#region Property Generation Results 
		/// <summary>
		/// Working copies of the segment's angles in degrees. Drags and the public setters change
		/// only these until OnStopChange commits them.
		/// </summary>
		protected	float		m_fBeginAngle;
		protected	float		m_fEndAngle;

		#endregion

		public virtual float BeginAngle
		{
			get { return m_fBeginAngle;}
			set { m_fBeginAngle = value;}
		}

		public virtual float EndAngle
		{
			get { return m_fEndAngle;}
			set { m_fEndAngle = value;}
		}

		/// <summary>
		/// Both handles first hold the raw begin and end angles as X and Y. UpdateEditFormHandles
		/// later converts those angles into points on the ellipse.
		/// </summary>
		public SegmentManipulator(Segment primitive) : base(primitive)
		{
			m_fBeginAngle	= primitive.BeginAngle;
			m_fEndAngle		= primitive.EndAngle;

			m_oEditFormHandles = new HandleList(2);
			m_oEditFormHandles.Add(new Handle((int)0));
			m_oEditFormHandles[(int)0].X = m_fBeginAngle;
			m_oEditFormHandles[(int)0].Y = m_fEndAngle;

			m_oEditFormHandles.Add(new Handle((int)1));
			m_oEditFormHandles[(int)1].X = m_fBeginAngle;
			m_oEditFormHandles[(int)1].Y = m_fEndAngle;
		}

		/// <summary>
		/// Works in a frame centred on the ellipse with y pointing up. It draws the line from the
		/// pointer through the fixed end point, intersects it with the ellipse, and takes the angle
		/// of the intersection that is not the fixed point. Returns true on every path.
		/// </summary>
		protected override bool SetEditFormHandle(int handleId, PointF ptLocal)
		{
			PointF	pt		= ptLocal;
			float	fOriginX	= X;
			// Semi-axes a and b of the ellipse; Abs keeps them positive when the figure is
			// mirrored.
			float	fRadius = (float)Math.Abs(0.5*Width);
			float	fRadY	= (float)Math.Abs(0.5 * Height);
			float	M_PI_2	= (float)(Math.PI/2);
			if (handleId == 0)
			{
				float	fXG = m_oEditFormHandles[(int)1].X;
				float	fYG = m_oEditFormHandles[(int)1].Y;

				// A negative size mirrors the figure, so the pointer and the fixed handle are
				// flipped back into the unmirrored frame before any geometry.
				if (Width < 0)
				{
					pt.X = -pt.X;
					fXG = -fXG;
				}

				if (Height < 0)
				{
					pt.Y = -pt.Y;
					fYG = -fYG;
				}

				float	fXMouse, fYStart;
				// Either branch gives pt.X - fRadius, the x offset from the ellipse centre;
				// fYStart inverts y so that up is positive.
				if (pt.X + fOriginX > fOriginX)
					fXMouse = pt.X - fRadius;
				else
					fXMouse = -(fRadius+Math.Abs(pt.X));

				fYStart = fRadY - pt.Y;

				float	fXEnd, fYEnd;
				// Fixed end relative to the centre, with x truncated toward zero.
				fXEnd = fXG - fRadius;
				fYEnd = fRadY - fYG;
				if (fXEnd >= 0)
					fXEnd = (float)(Math.Floor((double)fXEnd));
				else
					fXEnd = (float)(Math.Ceiling((double)fXEnd));

				float fH, fC;

				// Tan of Atan2 gives the ratio -b²x/(a²y), the slope of the ellipse tangent at the
				// fixed point; fC is that tangent's intercept.
				fH = (float)Math.Tan(Math.Atan2(-fRadY*fRadY*fXEnd,fRadius*fRadius*fYEnd));
				fC = fYEnd - fH*fXEnd;

				// A pointer on the far side of that tangent from the centre gives no second
				// intersection, so the dragged angle collapses onto the other one. Example: a = b
				// = 50 and fixed handle at (50, 0) give fXEnd 0, fYEnd 50, fH 0 and fC 50; a
				// pointer at (50, -10) gives fYStart 60 > 50 and collapses.
				if (fC > 0)
				{
					if (fYStart > fH*fXMouse + fC)
					{
						m_fBeginAngle = m_fEndAngle;
						return true;
					}
				}
				else
				{
					if (fYStart < fH*fXMouse + fC)
					{
						m_fBeginAngle = m_fEndAngle;
						return true;
					}
				}

				float	fi = (float)Math.Atan2(fYEnd - fYStart,fXEnd - fXMouse);

				// A vertical line through the fixed point meets the ellipse at its mirror across
				// the x axis, so the new angle is the negated fixed angle.
				if (fi == M_PI_2 || fi == -M_PI_2)
				{
					m_fBeginAngle = -m_fEndAngle;
					OnManipulatorChanged();
					return true;
				}

				fi = (float)Math.Tan(fi);

				// Substituting y = fi·x + fY0 into x²/a² + y²/b² = 1 gives (b² + a²fi²)x² +
				// 2a²fi·fY0·x + a²(fY0² - b²) = 0; fDiscriminant is the square root of its
				// discriminant.
				float fY0 = fYStart - fi*fXMouse;
				float fDiscriminant = (float)Math.Sqrt(4*fi*fi*fRadius*fRadius*fRadius*fRadius*fY0*fY0
					- 4*fRadius*fRadius*
					(fY0*fY0-fRadY*fRadY)
					*(fRadY*fRadY+fRadius*fRadius*fi*fi));

				// Zero means the line only touches the ellipse and NaN means it misses; both
				// collapse the arc.
				if (fDiscriminant == 0 || float.IsNaN(fDiscriminant))
				{
					m_fBeginAngle = m_fEndAngle;
					return true;
				}

				float fA,fB, fX, fY;
				fA = 2*(fRadY*fRadY+fRadius*fRadius*fi*fi);
				fB = -2*fi*fRadius*fRadius*fY0;
				// The roots are (fB ± fDiscriminant)/fA, and the + root is dropped when it lies
				// within 2 units of the fixed end. Example: a = b = 50, fixed (50, 0) and pointer
				// (100, 50) give fi -1 and fY0 50, with roots x 50 and x 0. x 0 is the fixed end,
				// so (50, 0) is kept and gives 0 degrees.
				fX = (fB+fDiscriminant)/fA;
				fY = fi*fX+fY0;
				if (Math.Abs(fX-fXEnd) < 2 && Math.Abs(fY-fYEnd) < 2) 
					fX = (fB-fDiscriminant)/fA;
				fY = fi*fX+fY0;
				// Polar angle of the intersection about the centre, in degrees from -180 to 180.
				m_fBeginAngle = (float)(Math.Atan2(fY,fX)*180/Math.PI);
			}
			// Mirror of the branch above for the end handle, with handle 0 as the fixed end. Here
			// the vertical case falls through to the notification instead of returning.
			if (handleId == 1)
			{
				float	fXG = m_oEditFormHandles[(int)0].X;
				float	fYG = m_oEditFormHandles[(int)0].Y;

				if (Width < 0)
				{
					pt.X = -pt.X;
					fXG = -fXG;
				}

				if (Height < 0)
				{
					pt.Y = -pt.Y;
					fYG = -fYG;
				}

				float	fXMouse, fYStart;
				if (pt.X + fOriginX > fOriginX)
					fXMouse = pt.X - fRadius;
				else
					fXMouse = -(fRadius+Math.Abs(pt.X));

				fYStart = fRadY - pt.Y;

				float	fXEnd, fYEnd;
				fXEnd = fXG - fRadius;
				fYEnd = fRadY - fYG;
				if (fXEnd >= 0)
					fXEnd = (float)(Math.Floor((double)fXEnd));
				else
					fXEnd = (float)(Math.Ceiling((double)fXEnd));

				float fH, fC;
				fH = (float)Math.Tan(Math.Atan2(-fRadY*fRadY*fXEnd,fRadius*fRadius*fYEnd));
				fC = fYEnd-fH*fXEnd;

				if (fC > 0)
				{
					if (fYStart > fH*fXMouse + fC)
					{
						m_fEndAngle = m_fBeginAngle;
						return true;
					}
				}
				else
				{
					if (fYStart < fH*fXMouse + fC)
					{
						m_fEndAngle = m_fBeginAngle;
						return true;
					}
				}

				float fi = (float)Math.Atan2(fYEnd-fYStart,fXEnd-fXMouse);

				if (fi == M_PI_2 || fi == -M_PI_2)
					m_fEndAngle = -m_fBeginAngle;
				else
				{
					fi = (float)Math.Tan(fi);
					float fY0 = fYStart - fi*fXMouse;
					float fDiscriminant = (float)Math.Sqrt(4*fi*fi*fRadius*fRadius*fRadius*fRadius*fY0*fY0
						- 4*fRadius*fRadius*
						(fY0*fY0-fRadY*fRadY)
						*(fRadY*fRadY+fRadius*fRadius*fi*fi));

					if (fDiscriminant == 0 || float.IsNaN(fDiscriminant))
					{
						m_fEndAngle = m_fBeginAngle;
						return true;
					}

					float fA,fB, fX, fY;
					fA = 2*(fRadY*fRadY+fRadius*fRadius*fi*fi);
					fB = -2*fi*fRadius*fRadius*fY0;
					fX = (fB+fDiscriminant)/fA;
					fY = fi*fX+fY0;
					if (Math.Abs(fX-fXEnd) < 2 && Math.Abs(fY-fYEnd) < 2) 
						fX = (fB-fDiscriminant)/fA;
					fY = fi*fX+fY0;
					m_fEndAngle = (float)(Math.Atan2(fY,fX)*180/Math.PI);
				}
			}

			// The early collapse returns above skip the change notification.
			OnManipulatorChanged();
			return true;
		}

		/// <summary>
		/// Base handling runs first. On cancel the working angles are reloaded from the segment; on
		/// commit they are written to it.
		/// </summary>
		protected override void OnStopChange(bool bCommit)
		{
			base.OnStopChange(bCommit);
		
			Segment oSegment = (Segment)m_oPrimitive;

			if (!bCommit)
			{				
				GetPrimitiveProperties();				
				return;
			}

			oSegment.BeginAngle = m_fBeginAngle;
			oSegment.EndAngle = m_fEndAngle;
		}

		protected override void GetPrimitiveProperties()
		{
			Segment oSegment = (Segment)m_oPrimitive;
			
			m_fBeginAngle = oSegment.BeginAngle;
			m_fEndAngle = oSegment.EndAngle;
			
			base.GetPrimitiveProperties ();
		}
		#region MIT C 3051789 - relates to 3453318
		/// <summary>
		/// Places each handle where a ray from the centre at its angle meets the ellipse: x =
		/// ab/√(a²tan²θ + b²) and y = |x·tanθ|. Signs are chosen by quadrant and the point is
		/// shifted by a and b to the top-left origin, so positive angles sit above the centre.
		/// Example: a 50, b 30, θ 0 give x 50 and y 0, a handle at (100, 30).
		/// </summary>
		protected override void UpdateEditFormHandles()
		{
			float fRadius = (float)Math.Abs(0.5*Width);
			float fRadY	= (float)Math.Abs(0.5 * Height);
			float fXmouse,fYmouse;
				
			fXmouse = (float)(fRadius*fRadY*
				Math.Sqrt(1/(Math.Pow(fRadius*Math.Tan(m_fBeginAngle*Math.PI/180),2) 
				+ fRadY*fRadY)));
			fYmouse = (float)Math.Abs(fXmouse * Math.Tan(m_fBeginAngle*Math.PI/180));

			if (m_fBeginAngle < 90 && m_fBeginAngle > -90) fXmouse = fRadius + fXmouse;
			else fXmouse = fRadius - fXmouse;
			if (m_fBeginAngle > 0) fYmouse = fRadY - fYmouse;
			else fYmouse = fYmouse + fRadY;

			// Mirrored sizes move the handle into the negative quadrant, matching the flip that
			// SetEditFormHandle undoes.
			if (Width < 0)
				fXmouse = -fXmouse;
			if (Height < 0)
				fYmouse = -fYmouse;

			m_oEditFormHandles[(int)0].X = fXmouse;
			m_oEditFormHandles[(int)0].Y = fYmouse;
			
			fXmouse = (float)(fRadius*fRadY*
				Math.Sqrt(1/(Math.Pow(fRadius*Math.Tan(m_fEndAngle*Math.PI/180),2) 
				+ Math.Pow(fRadY,2))));
			fYmouse = (float)Math.Abs(fXmouse * Math.Tan(m_fEndAngle*Math.PI/180));

			if (m_fEndAngle < 90 && m_fEndAngle > -90) fXmouse = fRadius + fXmouse;
			else fXmouse = fRadius - fXmouse;
			if (m_fEndAngle > 0) fYmouse = fRadY - fYmouse;
			else fYmouse = fYmouse + fRadY;
			
			if (Width < 0)
				fXmouse = -fXmouse;
			if (Height < 0)
				fYmouse = -fYmouse;

			m_oEditFormHandles[(int)1].X = fXmouse;
			m_oEditFormHandles[(int)1].Y = fYmouse;			
		}
		#endregion

		/// <summary>
		/// Form-edit drags of handle 0 get the figure-change undo name; every other case takes the
		/// base name.
		/// </summary>
		public override string GetUndoNames(int handleId, int nEditMode)
		{
			if ((nEditMode == EditModes.FormEditMode) && (handleId == 0))
				return Resources.Strings.UndoCommand_Change_Figure;

			return base.GetUndoNames(handleId, nEditMode);
		}
	}
}

/*
 * Lets the user drag two handles on a sector's ellipse to change its begin and end angles, which
 * are held as working copies during the drag. SetEditFormHandle turns a dragged point into an
 * angle, and UpdateEditFormHandles places each handle where that angle's ray meets the ellipse.
 * OnStopChange either writes the copies back to the Sector, whose setters normalize them and
 * record undo, or reloads them on cancel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.UndoCommands;


namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Summary description for SectorManipulator.
	/// </summary>
	public class SectorManipulator: ClosedFigureManipulator, ISectorProperty
	{
		/// <exclude/>
		protected float m_fBeginAngle;
		/// <exclude/>
		protected float m_fEndAngle;


		#region Public properties
		/// <summary>
		/// Represents a starting angle in degree.
		/// </summary>
		public virtual float BeginAngle
		{
			get
			{
				return m_fBeginAngle;
			}
			set
			{
				m_fBeginAngle = value;
			}
		}

		/// <summary>
		/// Represents an ending angle in degree.
		/// </summary>
		public virtual float EndAngle
		{
			get
			{
				return m_fEndAngle;
			}
			set
			{
				m_fEndAngle = value;
			}
		}

		#endregion

		/// <exclude/>
		public SectorManipulator(Sector oPrimitive): base(oPrimitive)
		{
			m_fBeginAngle = oPrimitive.BeginAngle;
			m_fEndAngle = oPrimitive.EndAngle;

			// Handle 0 tracks the begin angle and handle 1 the end angle, matching the ids
			// SetEditFormHandle checks.
			m_oEditFormHandles = new HandleList(2);
			m_oEditFormHandles.Add(new Handle(0));
			m_oEditFormHandles[0].X = m_fBeginAngle;
			m_oEditFormHandles[0].Y = m_fEndAngle;

			m_oEditFormHandles.Add(new Handle(1));
			m_oEditFormHandles[1].X = m_fBeginAngle;
			m_oEditFormHandles[1].Y = m_fEndAngle;
		}

		#region Virtual functions overriden

		/// <exclude/>
		protected override bool SetEditFormHandle(int handleId, PointF ptLocal)
		{
			float a = (float)Math.Abs(0.5*this.Width);
    		float b = (float)Math.Abs(0.5*this.Height);
			var pt = ptLocal;

			// The point is floored, unmirrored for negative sizes, then moved to the ellipse
			// centre with Y pointing up; either X branch yields pt.X minus a. With Width 100 and
			// Height 60 (a 50, b 30): (100,30) becomes (50,0), which is 0°, and (50,0) becomes
			// (0,30), which is 90°.
			pt.X = (float)Math.Floor(pt.X);
			pt.Y = (float)Math.Floor(pt.Y);

			if(this.Width < 0)
				pt.X = - pt.X;
			if(this.Height < 0)
				pt.Y = - pt.Y;

			if(pt.X + this.X > this.X)
				pt.X = pt.X - a;
			else
				pt.X = -(a + Math.Abs(pt.X));
			pt.Y = b - pt.Y;

			if(handleId == 0)
				m_fBeginAngle = (float)(Math.Atan2(pt.Y, pt.X)*180/Math.PI);

			if(handleId == 1)
				m_fEndAngle = (float)(Math.Atan2(pt.Y, pt.X)*180/Math.PI);

			OnManipulatorChanged();

			return true;
		}

		/// <exclude/>
		protected override void OnStopChange(bool bCommit)
		{
			base.OnStopChange(bCommit);

			Sector oRealPrimitive = (Sector)m_oPrimitive;

			if (!bCommit)
			{
				GetPrimitiveProperties();
			}
			else
			{
			    // Assigning through Sector's setters normalizes each angle, records undo and
			    // rebuilds the figure.
			    oRealPrimitive.BeginAngle = m_fBeginAngle;
			    oRealPrimitive.EndAngle = m_fEndAngle;
			}

			return;
		}

		/// <exclude/>
		protected override void GetPrimitiveProperties()
		{
			var oRealPrimitive = (Sector)m_oPrimitive;

			m_fBeginAngle = oRealPrimitive.BeginAngle;
			m_fEndAngle = oRealPrimitive.EndAngle;

			base.GetPrimitiveProperties ();
		}

		/// <exclude/>
		protected override void UpdateEditFormHandles()
		{
			// begin angle
			float a = Math.Abs(this.Width/2);
			float b = Math.Abs(this.Height/2);

			// A ray at angle θ meets the ellipse x²/a²+y²/b²=1 at x=ab/√(a²tan²θ+b²), y=|x·tanθ|.
			// These values are then placed in the right quadrant of the bounding box: 0° gives
			// (100,30) and angles near 90° approach (50,0), the inverse of SetEditFormHandle.
			float x = (float)(a*b*Math.Sqrt(1/(Math.Pow(a*Math.Tan(m_fBeginAngle*Math.PI/180), 2) + b*b)));
			float y = (float)Math.Abs(x*Math.Tan(m_fBeginAngle*Math.PI/180));

			if(m_fBeginAngle < 90 && m_fBeginAngle > -90)
				x = x + a;
			else
				x = a - x;

			if(m_fBeginAngle > 0)
				y = b - y;
			else
				y = y + b;

			// The handle position is mirrored to match a negative width or height.
			if(this.Width < 0)
				x = -x;
			if(this.Height < 0)
				y = -y;

			m_oEditFormHandles[0].X = x;
			m_oEditFormHandles[0].Y = y;

			// end angle
			x = (float)(a*b*Math.Sqrt(1/(Math.Pow(a*Math.Tan(m_fEndAngle*Math.PI/180), 2) + Math.Pow(b, 2))));
			y = (float)Math.Abs(x*Math.Tan(m_fEndAngle*Math.PI/180));

			if(m_fEndAngle < 90 && m_fEndAngle > -90)
				x = x + a;
			else
				x = a - x;

			if(m_fEndAngle > 0)
				y = b - y;
			else
				y = y + b;

			if(this.Width < 0)
				x = -x;
			if(this.Height < 0)
				y = -y;

			m_oEditFormHandles[1].X = x;
			m_oEditFormHandles[1].Y = y;
		}

		/// <exclude/>
		public override string GetUndoNames (int handleId, int nEditMode)
		{
			// Dragging handle 0 in form-edit mode gets the figure-change undo name; every other
			// case uses the base naming.
			if (nEditMode == EditModes.FormEditMode && handleId == 0)
				return Strings.UndoCommand_Change_Figure;

			return base.GetUndoNames (handleId, nEditMode);
		}
		#endregion
	}
}

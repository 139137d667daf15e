/*
 * Holds working copies of a BigArc's begin and end angles and band widths, and moves them with two
 * form-edit handles. Handle 0 sets the begin angle and handle 1 the end angle. SetEditFormHandle
 * turns a handle position into an angle in degrees. UpdateEditFormHandles does the reverse and
 * places each handle on the outer ellipse at its angle. When a change stops, OnStopChange either
 * writes the angles back to the primitive or reloads all four values from it.
 */
using System;
using System.Drawing;
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Manipulates big arc
	/// </summary>
	public class BigArcManipulator : ClosedFigureManipulator, IBigArcProperty, IClosedFigureProperty, IFigureProperty, IRotablePrimitiveProperty, IPrimitiveProperty
	{
		#region Properties

		/// <summary>
		/// See IBigArcProperty.BeginAngle
		/// </summary>
		public virtual float BeginAngle
		{
			get { return m_fBeginAngle; }
			set { m_fBeginAngle = value; }
		}

		/// <summary>
		/// See IBigArcProperty.EndAngle
		/// </summary>
		public virtual float EndAngle
		{
			get { return m_fEndAngle; }
			set { m_fEndAngle = value; }
		}

		/// <summary>
		/// See IBigArcProperty.ArcWidthX
		/// </summary>
		public virtual float ArcWidthX
		{
			get { return m_fArcWidthX; }
			set { m_fArcWidthX = value; }
		}

		/// <summary>
		/// See IBigArcProperty.ArcWidthY
		/// </summary>
		public virtual float ArcWidthY
		{
			get { return m_fArcWidthY; }
			set { m_fArcWidthY = value; }
		}
		#endregion Properties

		#region Variables
		/// <summary>
		/// See IBigArcProperty.m_fBeginAngle
		/// </summary>
		protected float m_fBeginAngle;

		/// <summary>
		/// See IBigArcProperty.m_fEndAngle
		/// </summary>
		protected float m_fEndAngle;

		/// <summary>
		/// See IBigArcProperty.m_fArcWidthX
		/// </summary>
		protected float m_fArcWidthX;

		/// <summary>
		/// See IBigArcProperty.m_fArcWidthY
		/// </summary>
		protected float m_fArcWidthY;
		#endregion Variables

		#region Common functions

		/// <summary>
		/// Primitive manipulator  consructor
		/// </summary>
		/// <param name="oPrimitive">Primitive object</param>
		public BigArcManipulator(BigArc oPrimitive)
			: base(oPrimitive)
		{
			m_fBeginAngle = ((BigArc)oPrimitive).BeginAngle;
			m_fEndAngle = ((BigArc)oPrimitive).EndAngle;
			// Two handles, indexed by handle id: 0 for the begin angle, 1 for the end angle.
			m_oEditFormHandles = new HandleList(2);
			m_oEditFormHandles.Add(new Handle(0));
			m_oEditFormHandles[0].X = m_fBeginAngle;
			m_oEditFormHandles[0].Y = m_fEndAngle;
			m_oEditFormHandles.Add(new Handle(1));
			m_oEditFormHandles[1].X = m_fBeginAngle;
			m_oEditFormHandles[1].Y = m_fEndAngle;
		}
		#endregion Common functions

		/// <summary>
		/// См. Primitive.OnChangeSizes
		/// </summary>
		protected override void OnChangeSizes(float fOldWidth, float fOldHeight, float fNewWidth, float fNewHeight)
		{
			// Rescales the working band widths the same way BigArc.OnChangeSizes rescales the
			// primitive's.
			if (fOldWidth != 0)
				m_fArcWidthX = Math.Abs(fNewWidth * m_fArcWidthX / fOldWidth);
			if (fOldHeight != 0)
				m_fArcWidthY = Math.Abs(fNewHeight * m_fArcWidthY / fOldHeight);
			base.OnChangeSizes(fOldWidth, fOldHeight, fNewWidth, fNewHeight);
		}

		/// <summary>
		/// См. PrimitiveManipulator.SetEditFormHandle
		/// </summary>
		/// <param name="handleId">Handle id</param>
		/// <param name="ptLocal">Handle position in local coordinates</param>
		/// <returns>Always true</returns>
		protected override bool SetEditFormHandle(int handleId, PointF ptLocal)
		{
			// Half-axes of the bounding box, used to move the point into coordinates centred on
			// the ellipse.
			float a = (float)Math.Abs(0.5 * Width);
			float b = (float)Math.Abs(0.5 * Height);

			PointF ptCoordinates = ptLocal;
			ptCoordinates.X = (float)Math.Floor(ptCoordinates.X);
			ptCoordinates.Y = (float)Math.Floor(ptCoordinates.Y);
			// A negative Width or Height means the figure is mirrored, so the point is mirrored
			// back before the angle is measured.
			if (Width < 0)
				ptCoordinates.X = -ptCoordinates.X;
			if (Height < 0)
				ptCoordinates.Y = -ptCoordinates.Y;
			float x = this.X;

			// Shifts X so that the centre is 0. Y is flipped so that up is positive. Example:
			// Width 100, Height 60, point (50, 0) gives (0, 30), and Atan2 gives 90.
			if (ptCoordinates.X + x > x)
				ptCoordinates.X = (float)(ptCoordinates.X - a);
			else
				ptCoordinates.X = -(float)(a + Math.Abs(ptCoordinates.X));

			ptCoordinates.Y = (float)(b - ptCoordinates.Y);

			// Atan2 yields degrees in [-180, 180], counter-clockwise from the right-hand axis.
			if (handleId == 0)
				m_fBeginAngle = (float)(Math.Atan2(ptCoordinates.Y, ptCoordinates.X) * 180 / Math.PI);
			if (handleId == 1)
				m_fEndAngle = (float)(Math.Atan2(ptCoordinates.Y, ptCoordinates.X) * 180 / Math.PI);

			OnManipulatorChanged();
			return true;
		}

		/// <summary>
		/// OnStopChange overridden.
		/// </summary>
		/// <param name="bCommit">Whether the change is committed</param>
		protected override void OnStopChange(bool bCommit)
		{
			// On commit, the angles go through BigArc's setters, which normalise them and record
			// undo. On cancel, the working copy is reloaded from the primitive.
			base.OnStopChange(bCommit);
			BigArc ba = (BigArc)m_oPrimitive;
			if (!bCommit)
				GetPrimitiveProperties();
			else
			{
				ba.BeginAngle = m_fBeginAngle;
				ba.EndAngle = m_fEndAngle;
			}
		}

		protected override void GetPrimitiveProperties()
		{
			BigArc ba = (BigArc)m_oPrimitive;
			m_fBeginAngle = ba.BeginAngle;
			m_fEndAngle = ba.EndAngle;
			m_fArcWidthX = ba.ArcWidthX;
			m_fArcWidthY = ba.ArcWidthY;
			base.GetPrimitiveProperties();
		}

		protected override void UpdateEditFormHandles()
		{
			// Point on the ellipse at angle t: x = ab / sqrt(a²tan²t + b²), y = x·|tan t|,
			// measured from the centre. Example: a=50, b=30, t=0 gives x=50, y=0, which is then
			// shifted to the box point (100, 30).
			float a = (float)Math.Abs(Width / 2.0);
			float b = (float)Math.Abs(Height / 2.0);
			float x;
			float y;
			x = (float)(a * b * Math.Sqrt(1 / (Math.Pow(a * Math.Tan(m_fBeginAngle * Math.PI / 180.0), 2) + b * b)));
			y = (float)Math.Abs(x * Math.Tan(m_fBeginAngle * Math.PI / 180.0));
			// Angles between -90 and 90 lie right of centre; positive angles lie above it, so y is
			// subtracted from b.
			if (m_fBeginAngle < 90 && m_fBeginAngle > -90)
				x += a;
			else
				x = a - x;

			if (m_fBeginAngle > 0)
				y = b - y;
			else
				y += b;
			if (Width < 0)
				x = -x;
			if (Height < 0)
				y = -y;
			m_oEditFormHandles[0].X = x;
			m_oEditFormHandles[0].Y = y;

			x = (float)(a * b * Math.Sqrt(1 / (Math.Pow(a * Math.Tan(m_fEndAngle * Math.PI / 180.0), 2) + Math.Pow(b, 2))));
			y = (float)Math.Abs(x * Math.Tan(m_fEndAngle * Math.PI / 180.0));
			if (m_fEndAngle < 90 && m_fEndAngle > -90)
				x += a;
			else
				x = a - x;

			if (m_fEndAngle > 0)
				y = b - y;
			else
				y += b;
			if (Width < 0)
				x = -x;
			if (Height < 0)
				y = -y;
			m_oEditFormHandles[1].X = x;
			m_oEditFormHandles[1].Y = y;
		}

		/// <summary>
		/// Only handle 0 in form edit mode gets the figure-change undo name. Handle 1 and other
		/// modes take the base name.
		/// </summary>
		public override string GetUndoNames(int handleId, int nEditMode)
		{
			if (nEditMode == EditModes.FormEditMode && handleId == 0)
				return Resources.Strings.UndoCommand_Change_Figure;
			return base.GetUndoNames(handleId, nEditMode);
		}
	}
}

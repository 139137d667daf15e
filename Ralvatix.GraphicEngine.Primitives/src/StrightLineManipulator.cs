/*
 * Manipulates a straight line. Scale, edit-form and rotation each use two handles, placed at the
 * line's start (0, 0) and end (Width, Height) in local coordinates. The separate rotate handle and
 * the rotate-centre handle get the invalid handle id, though the rotate centre is still positioned
 * and hit-tested in rotate mode. GetBoundRect widens the base bounds by the line's cap margins.
 */
using System.Drawing;

namespace Ralvatix.GraphicEngine.Primitives
{
	public class StrightLineManipulator : FigureManipulator
	{
		public StrightLineManipulator(Figure oPrimitive) : base(oPrimitive)
		{			
			m_oScaleHandles = new HandleList((int)2);
			m_oEditFormHandles = new HandleList(2);
			m_oRotationHandles = new HandleList((int)2);
			
			for (int nHandleNo = 0; nHandleNo < 2; nHandleNo++)
			{
				// Handle ids are 0 and 4. The lists are filled before UpdateHandles because the
				// update overrides index entries 0 and 1.
				m_oScaleHandles.Add(new Handle(nHandleNo * 4));
				m_oEditFormHandles.Add(new Handle(nHandleNo * 4));
				m_oRotationHandles.Add(new Handle(nHandleNo * 4));
			}

			m_oRotateHandle.Id = Defines.InvalidHandleId;
			m_oRotateCenterHandle.Id = Defines.InvalidHandleId;

			UpdateHandles();
		}
		protected override void UpdateScaleHandles()
		{
			m_oScaleHandles[0].X = 0;
			m_oScaleHandles[0].Y = 0;
			m_oScaleHandles[1].X = m_oPrimitive.Width;
			m_oScaleHandles[1].Y = m_oPrimitive.Height;
		}
		protected override void UpdateRotationHandles()
		{
			m_oRotationHandles[0].X = 0;
			m_oRotationHandles[0].Y = 0;
			m_oRotationHandles[1].X = m_oPrimitive.Width;
			m_oRotationHandles[1].Y = m_oPrimitive.Height;

			Figure rotatablePrimitive = (Figure)m_oPrimitive;
			// The rotation centre is stored as fractions of the size; for example, 0.5 of a width
			// of 80 puts it at x 40.
			m_oRotateCenterHandle.X = rotatablePrimitive.RotationCenterX * m_oPrimitive.Width;
			m_oRotateCenterHandle.Y = rotatablePrimitive.RotationCenterY * m_oPrimitive.Height;
		}
 
		protected override void UpdateEditFormHandles()
		{
			m_oEditFormHandles[0].X = 0;
			m_oEditFormHandles[0].Y = 0;
			m_oEditFormHandles[1].X = m_oPrimitive.Width;
			m_oEditFormHandles[1].Y = m_oPrimitive.Height;
		}

		protected override void HitTestRotateCenterHandle(PointF ptLocal, int nEditMode, float handleSize, float fZoom, ref HitTestInfo ht)
		{
			// A hit needs focus, rotate mode, and a point inside the square of side handleSize
			// centred on the rotate centre, edges included; otherwise ht is left unchanged.
			if (Focused)
				if (nEditMode == EditModes.RotateEditMode)
					if (ptLocal.X >= m_oRotateCenterHandle.X - handleSize / 2.0F && ptLocal.X <= m_oRotateCenterHandle.X + handleSize / 2.0F)
						if (ptLocal.Y >= m_oRotateCenterHandle.Y - handleSize / 2.0F && ptLocal.Y <= m_oRotateCenterHandle.Y + handleSize / 2.0F)
						{
							ht.Primitive = m_oPrimitive;
							ht.Element = PrimitiveElements.RotateCenterHandle;
							ht.HandleId = Defines.RotateCenterHandleId;
						}
		}

		public override RectangleF GetBoundRect(bool isOutlined, bool allLevels, bool includeHandles)
		{
			RectangleF rcRetval = base.GetBoundRect(isOutlined, allLevels, includeHandles);

            // Only a StrightLine supplies cap margins; any other primitive gets the base rectangle
            // unchanged.
            StrightLine sl = m_oPrimitive as StrightLine;
            if (sl != null)
            {
                float delta_X , delta_Y;
                sl.GetDeltaBounds(rcRetval, out delta_X, out delta_Y);
                rcRetval.Inflate(delta_X, delta_Y);
            }
            return rcRetval;
		}
	}
}

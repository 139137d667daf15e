using System;
using System.Collections;
using System.Drawing;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Manipulator for the polyline primitive.
	/// </summary>
	[Serializable()]
	public class PolylineManipulator: FigureManipulator, IPolylineProperty
	{
		public PolylineManipulator(Polyline oPrimitive)
			:base(oPrimitive)
		{
			// The manipulator works on its own copy of the vertex list, so dragging handles does
			// not change the primitive until commit.
			m_oVertexList = new ArrayList();
			m_oVertexList.AddRange(oPrimitive.VertexList);

			// Create edit form handles
			m_oEditFormHandles = new HandleList(m_oVertexList.Count);
			for(int i=0; i<m_oVertexList.Count; ++i)
			{
				// The handle id equals the vertex index; SetEditFormHandle relies on this.
				m_oEditFormHandles.Add(new Handle(i));
				m_oEditFormHandles[i].X = ((PointF)m_oVertexList[i]).X;
				m_oEditFormHandles[i].Y = ((PointF)m_oVertexList[i]).Y;
			}
		}

		private ArrayList m_oVertexList;

		public virtual ArrayList VertexList
		{
			get {return m_oVertexList;}
			set {m_oVertexList = value;}
		}

		protected override void GetPrimitiveProperties()
		{
			Polyline oPrimitive = (Polyline)m_oPrimitive;

			m_oVertexList = new ArrayList();
			m_oVertexList.AddRange(oPrimitive.VertexList);

			base.GetPrimitiveProperties ();
		}

		protected override bool SetEditFormHandle(int handleId, PointF ptLocal)
		{
			m_oEditFormHandles[handleId].X = ptLocal.X;
			m_oEditFormHandles[handleId].Y = ptLocal.Y;
			m_oVertexList[handleId] = ptLocal;
			OnManipulatorChanged();
			return true;
		}

		protected override void OnStopChange(bool bCommit)
		{
			base.OnStopChange(bCommit);

			Polyline oPrimitive = (Polyline) Primitive;
			
			// On cancel the copy is reloaded from the primitive, which discards any dragged
			// positions.
			if(!bCommit)
			{
				GetPrimitiveProperties();
				return;
			}

			// I know that only one vertex can change its current coordinates
			for(int i=0; i<m_oVertexList.Count; ++i)
			{
				// Меняем координаты только тех handle'ов, которые успели переместиться,
				// т.к. в реальном времени мы не обновляем модель после каждого перемещения handle'а.
				// Чтобы не было дрожания за счет округления координат - проверяем на идентичность.
				PointF pt1 = (PointF)m_oVertexList[i];
				PointF pt2 = (PointF)oPrimitive.VertexList[i];
				// Exact comparison finds the single vertex that moved; only the first difference
				// is applied, then the copy is reloaded because the bounds shift changes every
				// vertex.
				if(pt1.X != pt2.X || pt1.Y != pt2.Y)
				{
					// Для оптимизации производительности применем внутренность модицикации вершины
					oPrimitive.InternalSetVertex(i, pt1);
					GetPrimitiveProperties();
					break;
				}
			}
		}

		protected override void OnChangeSizes(float fOldWidth, float fOldHeight, float fNewWidth, float fNewHeight)
		{
			for (int i=0; i<m_oVertexList.Count; ++i)
			{
				PointF pt = (PointF)m_oVertexList[i];
				// Abs keeps the scaled coordinates non-negative when the old size is negative from
				// a flipped drag.
				m_oVertexList[i] = new PointF(fNewWidth * Math.Abs(pt.X / fOldWidth), fNewHeight * Math.Abs(pt.Y / fOldHeight));
			}
		}

		protected override void UpdateEditFormHandles()
		{
			m_oVertexList.Clear();
			m_oVertexList.AddRange(((Polyline)Primitive).VertexList);

			// Create edit handles
			m_oEditFormHandles.Clear();
			for(int i=0; i<m_oVertexList.Count; ++i)
			{
				m_oEditFormHandles.Add(new Handle(i));
				m_oEditFormHandles[i].X = ((PointF)m_oVertexList[i]).X;
				m_oEditFormHandles[i].Y = ((PointF)m_oVertexList[i]).Y;
			}
		}
	}
}

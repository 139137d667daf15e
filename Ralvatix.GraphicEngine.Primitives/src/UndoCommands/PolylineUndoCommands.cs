/*
 * The same three vertex undo commands as for polygons, targeting Polyline. Add and delete reverse
 * into each other with the same index and host-coordinate position, and move reverses by swapping
 * its two positions.
 */
using System;
using System.Drawing;
using Ralvatix.Tools.UndoServices;
namespace Ralvatix.GraphicEngine.Primitives.UndoCommands
{
	[Serializable]
	public class PolylineAddVerexUndoCommand: UndoCommand
	{
		Int32 m_nIndex;
		PointF m_ptPos;
		public PolylineAddVerexUndoCommand(String sName, Polyline oTarget, Int32 nIndex, PointF ptPos): base(sName, oTarget)
		{
			m_ptPos = ptPos;
			m_nIndex = nIndex;
		}
		/// <summary>
		/// Undo of an add removes the vertex at the stored index. The position is kept only so the
		/// reversed delete command can reinsert it.
		/// </summary>
		protected override void DoUndo()
		{
			Polyline oPrimitive = Target as Polyline;
			if (oPrimitive != null)
			{
				oPrimitive.RemoveVertex(m_nIndex);
			}
		}
		protected override UndoCommand CreateReversed()
		{
			return new PolylineDelVerexUndoCommand(Name, (Polyline)Target, m_nIndex, m_ptPos);
		}
	}
	[Serializable]
	public class PolylineDelVerexUndoCommand: UndoCommand
	{
		Int32 m_nIndex;
		PointF m_ptPos;
		public PolylineDelVerexUndoCommand(String sName, Polyline oTarget, Int32 nIndex, PointF ptPos): base(sName, oTarget)
		{
			m_ptPos = ptPos;
			m_nIndex = nIndex;
		}
		protected override void DoUndo()
		{
			Polyline oPrimitive = Target as Polyline;
			if (oPrimitive != null)
			{
				// The stored host position is converted to local coordinates before being
				// reinserted at its old index. A target that is not a Polyline is ignored.
				PointF ptPos = oPrimitive.HostToLocal(m_ptPos, false);
				oPrimitive.InsertVertex(m_nIndex, ptPos);
			}
		}
		protected override UndoCommand CreateReversed()
		{
			return new PolylineAddVerexUndoCommand(Name, (Polyline)Target, m_nIndex, m_ptPos);
		}
	}
	[Serializable]
	public class PolylineSetVerexUndoCommand: UndoCommand
	{
		Int32 m_nIndex;
		PointF m_ptPos;
		PointF m_ptNewPos;
		public PolylineSetVerexUndoCommand(String sName, Polyline oTarget, Int32 nIndex, PointF ptPos, PointF ptNewPos):
			base(sName, oTarget)
		{
			m_nIndex = nIndex;
			m_ptPos = ptPos;
			m_ptNewPos = ptNewPos;
		}
		protected override void DoUndo()
		{
			Polyline oPrimitive = Target as Polyline;
			if (oPrimitive != null)
			{
				PointF ptPos = m_ptPos;
				ptPos = oPrimitive.HostToLocal(ptPos, true);	
				oPrimitive.SetVertex(m_nIndex, ptPos);
			}
		}
		protected override UndoCommand CreateReversed()
		{
			// Swapping old and new makes redo write back the position the vertex had before this
			// undo.
			return new PolylineSetVerexUndoCommand(Name, (Polyline)Target, m_nIndex, m_ptNewPos, m_ptPos);
		}
	}
}

/*
 * Undo commands for polygon vertex edits: adding, deleting and moving one vertex. Add and delete
 * reverse into each other, built from the same index and position, while the move command reverses
 * itself by swapping its old and new positions. Where a stored position is applied, it first goes
 * through Polygon.HostToLocal, so positions are kept in host coordinates. Each undo does nothing
 * when the target is not a Polygon.
 */
using System;
using System.Drawing;
using Ralvatix.Tools.UndoServices;
namespace Ralvatix.GraphicEngine.Primitives.UndoCommands
{
	#region команды undo/redo для полигона
	[Serializable]
	public class PolygonAddVerexUndoCommand: UndoCommand
	{
		Int32 m_nIndex;
		PointF m_ptPos;
		public PolygonAddVerexUndoCommand(String sName, Polygon oTarget, Int32 nIndex, PointF ptPos): base(sName, oTarget)
		{
			m_ptPos = ptPos;
			m_nIndex = nIndex;
		}
		/// <summary>
		/// Removes the vertex at the stored index, which must still be the added vertex, so later
		/// vertex edits have to be undone first.
		/// </summary>
		protected override void DoUndo()
		{
			Polygon oPrimitive = Target as Polygon;
			if (oPrimitive != null)
			{
				oPrimitive.RemoveVertex(m_nIndex);
			}
		}
		protected override UndoCommand CreateReversed()
		{
			return new PolygonDelVerexUndoCommand(Name, (Polygon)Target, m_nIndex, m_ptPos);
		}
	}
	#endregion
	[Serializable]
	public class PolygonDelVerexUndoCommand: UndoCommand
	{
		Int32 m_nIndex;
		PointF m_ptPos;
		public PolygonDelVerexUndoCommand(String sName, Polygon oTarget, Int32 nIndex, PointF ptPos): base(sName, oTarget)
		{
			m_ptPos = ptPos;
			m_nIndex = nIndex;
		}
		protected override void DoUndo()
		{
			Polygon oPrimitive = Target as Polygon;
			if (oPrimitive != null)
			{
				PointF ptPos = oPrimitive.HostToLocal(m_ptPos, false);
				oPrimitive.InsertVertex(m_nIndex, ptPos);
			}
		}
		protected override UndoCommand CreateReversed()
		{
			return new PolygonAddVerexUndoCommand(Name, (Polygon)Target, m_nIndex, m_ptPos);
		}
	}
	[Serializable]
	public class PolygonSetVerexUndoCommand: UndoCommand
	{
		Int32 m_nIndex;
		PointF m_ptPos;
		PointF m_ptNewPos;
		public PolygonSetVerexUndoCommand(String sName, Polygon oTarget, Int32 nIndex, PointF ptPos, PointF ptNewPos):
			base(sName, oTarget)
		{
			m_nIndex = nIndex;
			m_ptPos = ptPos;
			m_ptNewPos = ptNewPos;
		}

		protected override void DoUndo()
		{
			Polygon oPrimitive = Target as Polygon;
			if (oPrimitive != null)
			{
				// Example: index 2, old (10,5), new (20,5). Undo puts vertex 2 back at the local
				// equivalent of (10,5), and the reversed command has old (20,5) and new (10,5), so
				// redo restores (20,5).
				PointF ptPos = m_ptPos;
				ptPos = oPrimitive.HostToLocal(ptPos, true);	
				oPrimitive.SetVertex(m_nIndex, ptPos);
			}
		}
		protected override UndoCommand CreateReversed()
		{
			return new PolygonSetVerexUndoCommand(Name, (Polygon)Target, m_nIndex, m_ptNewPos, m_ptPos);
		}
	}
}

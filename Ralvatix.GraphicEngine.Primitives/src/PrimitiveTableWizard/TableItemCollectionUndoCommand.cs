/*
 * Records one change to a TableItemCollection, with its index and item, for undo. DoUndo applies
 * the inverse: an insert is removed, a removal is reinserted, and a move at index i is reversed by
 * the opposite move at the neighbouring index. CreateReversed builds the command whose undo
 * reapplies the original change.
 */
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableItemCollectionUndoCommand : UndoCommand
	{
		public TableItemCollectionUndoCommand(	string name, 
												TableItemCollection target, 
												int index, 
												TableItem item, 
												TableItemCollectionAction action)
			: base(name, target)
		{
			m_index = index;
			m_item = item;
			m_action = action;
		}

		protected override void DoUndo()
		{
			TableItemCollection target = (TableItemCollection)Target;
			switch ( m_action  )
			{
				case TableItemCollectionAction.Insert:
					target.RemoveAt( m_index );
					break;
				case TableItemCollectionAction.Remove:
					target.Insert( m_index, m_item );
					break;
				// MoveUp at i is undone by MoveDown at i + 1, and MoveDown at i by MoveUp at i -
				// 1, the same pairing the editor form uses.
				case TableItemCollectionAction.MoveUp:
					target.MoveDown( m_index + 1 );
					break;
				case TableItemCollectionAction.MoveDown:
					target.MoveUp( m_index - 1 );
					break;
				default:
					throw new System.NotImplementedException("TableItemCollectionUndoCommand: Unknown action");

			}
		}

		protected override UndoCommand CreateReversed()
		{
			TableItemCollection target = (TableItemCollection)Target;
			switch ( m_action )
			{
				case TableItemCollectionAction.Insert:
					return new TableItemCollectionUndoCommand(Name, target, m_index, m_item, TableItemCollectionAction.Remove);
				case TableItemCollectionAction.Remove:
					return new TableItemCollectionUndoCommand(Name, target, m_index, m_item, TableItemCollectionAction.Insert);
				case TableItemCollectionAction.MoveUp:
					// The index shifts so that the reversed command's DoUndo calls the original
					// move: MoveUp at 2 becomes MoveDown at 3, whose undo calls MoveUp(2).
					return new TableItemCollectionUndoCommand(Name, target, m_index + 1, m_item, TableItemCollectionAction.MoveDown);
				case TableItemCollectionAction.MoveDown:
					return new TableItemCollectionUndoCommand(Name, target, m_index - 1, m_item, TableItemCollectionAction.MoveUp);
				default:
					throw new System.NotImplementedException("TableItemCollectionUndoCommand: Unknown action");
			}
		}

		public override void Dispose()
		{
			// Only a Remove command disposes its item, and it clears the reference afterwards.
			if ( m_action == TableItemCollectionAction.Remove )
			{
				System.IDisposable disposableItem = m_item as System.IDisposable;
				if ( disposableItem != null )
					disposableItem.Dispose();
				m_item = null;
			}

			base.Dispose ();
		}
		#region Private Variables
		private int						m_index;
		private TableItem				m_item;
		private TableItemCollectionAction	m_action;
		#endregion Private variables
	}

}

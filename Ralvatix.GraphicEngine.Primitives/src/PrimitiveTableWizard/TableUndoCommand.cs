/*
 * Undo record for the start or end of a table layout edit: undoing a BeginEdit ends the layout
 * edit, and undoing an EndEdit begins one again. CreateReversed returns the command with the
 * opposite action, so redoing performs the original step.
 */
using Ralvatix.Tools.UndoServices;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableUndoCommand : UndoCommand
	{
		public TableUndoCommand(	string name, 
									Table table, 
									TableUndoCommandActionEnum action)
			: base(name, table)
		{
			m_action = action;
		}

		protected override void DoUndo()
		{
			// Target is the table given to the constructor and passed on to the base command.
			Table target = (Table)Target;
			switch ( m_action  )
			{
				case TableUndoCommandActionEnum.BeginEdit:
					target.EndTableLayoutEdit();
					break;
				case TableUndoCommandActionEnum.EndEdit:
					target.BeginTableLayoutEdit();
					break;
				// Any other action value throws NotImplementedException, here and in
				// CreateReversed.
				default:
					throw new System.NotImplementedException("TableUndoCommand: Unknown action");

			}
		}

		protected override UndoCommand CreateReversed()
		{
			Table target = (Table)Target;
			switch ( m_action )
			{
				case TableUndoCommandActionEnum.BeginEdit:
					return new TableUndoCommand(Name, target, TableUndoCommandActionEnum.EndEdit);
				case TableUndoCommandActionEnum.EndEdit:
					return new TableUndoCommand(Name, target, TableUndoCommandActionEnum.BeginEdit);
				default:
					throw new System.NotImplementedException("TableItemCollectionUndoCommand: Unknown action");
			}
		}

		#region Private Variables
		private TableUndoCommandActionEnum	m_action;
		#endregion Private variables
	}

}

/*
 * Makes a table row or column change undoable. The undo does no work itself: it locks view
 * notifications first, then unlocks them and reloads the table's view. CreateTransaction returns
 * null when the policy is null or cannot undo.
 */
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	/// <summary>
	/// Defines the undo operation for columns and rows changes.
	/// </summary>
	internal sealed class TableRowColumnChangeUndoCommand : UndoCommand
	{
		#region constructors

		private TableRowColumnChangeUndoCommand(string name, TableReportItem target)
			:
			base(name, target)
		{
		}
		#endregion

		public static Transaction CreateTransaction(UndoPolicy strategy, string name, TableReportItem target)
		{
			if (strategy != null && strategy.CanUndo())
			{
				return new Transaction(strategy.BeginTransaction(new TableRowColumnChangeUndoCommand(name, target)), strategy);
			}
			return null;
		}

		#region properties
		private TableReportItem Target
		{
			get { return (TableReportItem) base.Target; }
		}

		#endregion

		#region overrides

		protected override void BeforeUndo()
		{
			Target.LockViewNotification();
		}

		protected override void DoUndo()
		{
			//ignore in favor of AfterUndo
		}

		protected override void AfterUndo()
		{
			Target.UnlockViewNotification();
			// Runs after the unlock, so the rebuilt view is not made while notifications are
			// locked.
			Target.ReloadView();
		}
		protected override UndoCommand CreateReversed()
		{
			// The reverse is the same kind of command on the same table, because undo and redo
			// both just reload the view.
			return new TableRowColumnChangeUndoCommand(Name, Target);
		}
		#endregion

	}
}

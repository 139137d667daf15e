using System;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Represents undo/redo normal policy class.
	/// </summary>
	public class UndoPolicyNormal : UndoPolicy
	{
		/// <summary>
		/// Nesting counter: DisableUndo raises it and EnableUndo lowers it; undo is possible only
		/// at zero, so calls must be paired.
		/// </summary>
		private int m_lockUndoCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoPolicyNormal"/> class.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		public UndoPolicyNormal(Guid editorId) : base(editorId) {}

		/// <summary>
		/// Begins the transaction.
		/// </summary>
		/// <param name="command">The command context.</param>
		/// <returns>Transaction ID</returns>
		public override object BeginTransaction(UndoCommand command)
		{
			// Commit and rollback rely on the returned ID, so a transaction begun while enabled is
			// closed even if undo is disabled before.
			if (CanUndo())
				return UndoManager.Instance.BeginTransaction(EditorId, command);
			return null;
		}

		/// <summary>
		/// Commits the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void CommitTransaction(object id)
		{
			if (id != null)
				UndoManager.Instance.CommitTransaction(id);
		}


		/// <summary>
		/// Rollbacks the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void RollbackTransaction(object id)
		{
			if (id != null)
				UndoManager.Instance.RollbackTransaction(id);
		}

		/// <summary>
		/// Begins the transaction sequence.
		/// </summary>
		/// <param name="undoName">Name of the undo.</param>
		/// <returns>Transaction sequnce ID</returns>
		public override object BeginTransactionSequence(string undoName)
		{
			if (CanUndo())
				return UndoManager.Instance.BeginTransactionSequence(EditorId, undoName);
			return null;
		}

		/// <summary>
		/// Commits the transaction sequence.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void CommitTransactionSequence(object id)
		{
			if (id != null)
				UndoManager.Instance.CommitTransactionSequence(id);
		}

		/// <summary>
		/// Rollbacks the transaction sequence.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void RollbackTransactionSequence(object id)
		{
			if (id != null)
				UndoManager.Instance.RollbackTransactionSequence(id);
		}

		/// <summary>
		/// Gets a value indicating whether this instance can undo the specified command.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can undo; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanUndo()
		{
			// Locked so the counter read does not race with Enable or Disable on another thread.
			lock (this)
				if (m_lockUndoCount != 0) return false;
			return UndoManager.Instance.IsCanBeginTransaction(EditorId);
		}

		/// <summary>
		/// Gets a value indicating whether [active].
		/// </summary>
		/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
		public override bool IsActive
		{
			// True while the shared manager runs any undo, redo or rollback, for any editor.
			get { return UndoManager.Instance.IsRedo || UndoManager.Instance.IsUndo || UndoManager.Instance.IsRollback; }
		}

		/// <summary>
		/// Enables the undo.
		/// </summary>
		public override void EnableUndo()
		{
			lock (this)
				m_lockUndoCount--;
		}

		/// <summary>
		/// Disables the undo.
		/// </summary>
		public override void DisableUndo()
		{
			lock (this)
				m_lockUndoCount++;
		}
	}
}

using System;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Represent the undo/redo functionality disbled class.
	/// </summary>
	public class UndoPolicyDisabled : UndoPolicy
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UndoPolicyDisabled"/> class.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		public UndoPolicyDisabled(Guid editorId)
			:
				base(editorId)
		{
		}

		/// <summary>
		/// Begins the transaction.
		/// </summary>
		/// <param name="command">The command context.</param>
		/// <returns>
		/// Transaction ID
		/// </returns>
		public override object BeginTransaction(UndoCommand command)
		{
			// Returns null so callers treat the transaction as not started and skip commit.
			return null;
		}

		/// <summary>
		/// Commits the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void CommitTransaction(object id)
		{
		}

		/// <summary>
		/// Rollbacks the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void RollbackTransaction(object id)
		{
		}

		/// <summary>
		/// Begin the transaction sequence.
		/// </summary>
		/// <param name="undoName">Name of the undo.</param>
		/// <returns>
		/// Transaction sequence ID
		/// </returns>
		public override object BeginTransactionSequence(string undoName)
		{
			// Null id makes the matching commit or rollback calls no-ops.
			return null;
		}

		/// <summary>
		/// Commits the transaction sequence and puts it to the undo policy chain.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void CommitTransactionSequence(object id)
		{
		}

		/// <summary>
		/// Rollbacks the transaction sequence and destroys all collectd commands.
		/// </summary>
		/// <param name="id">The id.</param>
		public override void RollbackTransactionSequence(object id)
		{
		}

		/// <summary>
		/// Gets a value indicating whether this instance can undo the specified command.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can undo; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanUndo()
		{
			// Always false, which makes TransactionSequence.Create return null for this policy.
			return false;
		}

		/// <summary>
		/// Gets a value indicating whether [active].
		/// </summary>
		/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
		public override bool IsActive
		{
			// Never active, as no undo, redo or rollback ever runs through it.
			get { return false; }
		}

		/// <summary>
		/// Enables the undo.
		/// </summary>
		public override void EnableUndo()
		{
		}

		/// <summary>
		/// Disables the undo.
		/// </summary>
		public override void DisableUndo()
		{
		}
	}
}

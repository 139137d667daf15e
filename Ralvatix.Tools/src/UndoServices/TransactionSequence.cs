using System;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Represents undo/redo transaction sequence.
	/// </summary>
	public class TransactionSequence : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TransactionSequence"/> class.
		/// </summary>
		/// <param name="id"> The id.</param>
		/// <param name="strategy">The strategy.</param>
		/// <exception cref="ArgumentNullException">Thrown when one or more required arguments are null.</exception>
		protected TransactionSequence(object id, UndoPolicy strategy)
		{
			// A policy is required because Commit and Dispose forward to it; the id may be null,
			// which makes both calls do nothing.
			if (strategy == null) throw new ArgumentNullException("strategy", Resources.Strings.ArgumentNull);

			m_id = id;
			m_strategy = strategy;
		}

		/// <summary>
		/// Creates the specified strategy.
		/// </summary>
		/// <param name="strategy">The strategy.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public static TransactionSequence Create(UndoPolicy strategy, string name)
		{
			// Null is returned when undo is off or cannot begin, so callers must null-check before
			// Commit; using with null is allowed.
			if (strategy != null && strategy.CanUndo())
				return new TransactionSequence(strategy.BeginTransactionSequence(name), strategy);

			return null;
		}

		/// <summary>
		/// Gets the id.
		/// </summary>
		/// <value>The id.</value>
		public object Id { get { return m_id; } }

		/// <summary>
		/// Commits this instance.
		/// </summary>
		public void Commit()
		{
			if (m_id != null && m_strategy != null)
				m_strategy.CommitTransactionSequence(m_id);
			// Clearing the id after commit makes the later Dispose in a using block skip the
			// rollback.
			m_id = null;
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
			// Any sequence still open at disposal is rolled back, so leaving a using block without
			// Commit discards its changes.
			if (m_id != null && m_strategy != null)
				m_strategy.RollbackTransactionSequence(m_id);
		}

		#region Fields

		private object m_id;
		private readonly UndoPolicy m_strategy;
		#endregion
	}
}

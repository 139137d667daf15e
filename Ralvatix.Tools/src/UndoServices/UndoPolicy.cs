using System;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Provides the transaction saving functionality in custom storage.
	/// </summary>
	public abstract class UndoPolicy
	{
		/// <summary>
		/// A static instance of the disabled redo/undo service provider.
		/// </summary>
		public static readonly UndoPolicy Disabled = new UndoPolicyDisabled(Guid.Empty);
		/// <summary>
		/// Null means no provider, in which case Current returns Disabled.
		/// </summary>
		private static IUndoPolicyProvider m_provider = null;
		private static readonly object m_sync = new object();

		/// <summary>
		/// Gets or sets the provider.
		/// </summary>
		/// <value>The provider.</value>
		public static IUndoPolicyProvider Provider
		{
			get
			{
				// Locked so Provider and Current see a consistent provider across threads.
				lock (m_sync)
				{
					return m_provider;
				}
			}
			set
			{
				lock (m_sync)
				{
					m_provider = value;
				}
			}
		}

		/// <summary>
		/// Gets the current instance of the redo/undo policy.
		/// </summary>
		/// <value>The current.</value>
		public static UndoPolicy Current
		{
			get
			{
				lock (m_sync)
				{
					// Without a provider every caller gets the shared Disabled policy, so undo
					// calls quietly do nothing.
					return m_provider == null ? Disabled : m_provider.UndoPolicy;
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoPolicy"/> class.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		protected UndoPolicy(Guid editorId)
		{
			// All transactions begun through this policy are recorded under this editor id.
			m_editorId = editorId;
		}

		/// <summary>
		/// Gets the editor unique name.
		/// </summary>
		/// <value>The editor unique name.</value>
		public Guid EditorId
		{
			get
			{
				return m_editorId;
			}
		}

		/// <summary>
		/// Begins the transaction.
		/// </summary>
		/// <param name="command">The command context.</param>
		/// <returns>Transaction ID</returns>
		public abstract object BeginTransaction(UndoCommand command);
		/// <summary>
		/// Commits the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public abstract void CommitTransaction(object id);
		/// <summary>
		/// Rollbacks the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public abstract void RollbackTransaction(object id);

		/// <summary>
		/// Begin the transaction sequence.
		/// </summary>
		/// <param name="undoName">Name of the undo.</param>
		/// <returns>Transaction sequence ID</returns>
		public abstract object BeginTransactionSequence(string undoName);
		/// <summary>
		/// Commits the transaction sequence and puts it to the undo policy chain.
		/// </summary>
		/// <param name="id">The id.</param>
		public abstract void CommitTransactionSequence(object id);
		/// <summary>
		/// Rollbacks the transaction sequence and destroys all collectd commands.
		/// </summary>
		/// <param name="id">The id.</param>
		public abstract void RollbackTransactionSequence(object id);

		/// <summary>
		/// Gets a value indicating whether this instance can undo the specified command.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can undo; otherwise, <c>false</c>.
		/// </returns>
		public abstract bool CanUndo();

		/// <summary>
		/// Gets a value indicating whether this instance is active.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
		/// </value>
		public abstract bool IsActive { get; }

		/// <summary>
		/// Enables the undo.
		/// </summary>
		public abstract void EnableUndo();
		/// <summary>
		/// Disables the undo.
		/// </summary>
		public abstract void DisableUndo();

		/// <summary>
		/// Commits the specified transaction.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		public void Commit(Transaction transaction)
		{
			// Null is accepted so callers can pass the result of a creation that found undo off.
			if (transaction != null)
				transaction.Commit();
		}

		private readonly Guid m_editorId;
	}
}

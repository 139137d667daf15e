using System;
using System.Collections.Generic;
using Ralvatix.Tools.Resources;
using Reflection = System.Reflection;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Provides the undo/redo comands functionality.
	/// </summary>
	public class UndoManager
	{
		/// <summary>
		/// Single shared instance; every policy reaches the same editor stacks through Instance.
		/// </summary>
		private static readonly UndoManager m_manager = new UndoManager();

		/// <summary>
		/// Occurs when [transaction closed].
		/// </summary>
		public event EventHandler TransactionClosed;

		// this collestion stores a stack of undo commands for each editor;
		// key of dictionary is an editor unique name
		private readonly IDictionary<Guid, TransactionSequenceStack> m_sequenceStackMap = new Dictionary<Guid, TransactionSequenceStack>();
		// stores a stack of undo commands - if stack is empty, last undo is stored to m_sequenceStackMap
		private readonly Stack<UndoCommand> m_transactionsStack = new Stack<UndoCommand>();
		/// <summary>
		/// These flags are raised only while an operation runs and are reset in finally, so an
		/// exception cannot leave them set.
		/// </summary>
		private bool m_isRollback;
		private bool m_isUndo;
		private bool m_isRedo;
		/// <summary>
		/// Each editor keeps at most this many committed undo entries; Push drops the oldest one
		/// beyond it.
		/// </summary>
		private const int MaxStaskSize = 100;

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static UndoManager Instance { get { return m_manager; } }

		/// <summary>
		/// Determines whether this instance can undo the specified unique editor name.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can undo the specified editor name; otherwise, <c>false</c>.
		/// </returns>
		public bool CanUndo(Guid editorId)
		{
			// During a rollback nothing counts as undoable, so an undo cannot start inside it.
			if (m_isRollback) return false;
			if (editorId == Guid.Empty) return false;

			TransactionSequenceStack stack;
			return m_sequenceStackMap.TryGetValue(editorId, out stack) && stack.CanUndo();
		}

		/// <summary>
		/// Gets a value indicating whether this instance is undo.
		/// </summary>
		/// <value><c>true</c> if this instance is undo; otherwise, <c>false</c>.</value>
		public bool IsUndo { get { return m_isUndo; } }
		/// <summary>
		/// Gets a value indicating whether this instance is redo.
		/// </summary>
		/// <value><c>true</c> if this instance is redo; otherwise, <c>false</c>.</value>
		public bool IsRedo { get { return m_isRedo; } }
		/// <summary>
		/// Gets a value indicating whether this instance is rollback.
		/// </summary>
		/// <value><c>true</c> if this instance is rollback; otherwise, <c>false</c>.</value>
		public bool IsRollback { get { return m_isRollback; } }

		/// <summary>
		/// Gets a value indicating whether this instance is in operation.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is in operation; otherwise, <c>false</c>.
		/// </value>
		public bool IsInOperation { get { return m_isRollback || m_isRedo || m_isUndo; } }

		/// <summary>
		/// Determines whether this instance can redo the specified unique editor name.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can redo the specified editor name; otherwise, <c>false</c>.
		/// </returns>
		public bool CanRedo(Guid editorId)
		{
			if (editorId == Guid.Empty) return false;

			TransactionSequenceStack stack;
			return m_sequenceStackMap.TryGetValue(editorId, out stack) && stack.CanRedo();
		}

		/// <summary>
		/// Undoes the specified unique editor name.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		public void Undo(Guid editorId)
		{
			if (editorId == Guid.Empty) return;

			TransactionSequenceStack stack;
			if (m_sequenceStackMap.TryGetValue(editorId, out stack))
			{
				// IsUndo stays true while the commands run, so property setters can tell undo
				// changes from user edits.
				m_isUndo = true;
				try
				{
					stack.Undo(true);
				}
				finally
				{
					m_isUndo = false;
				}
			}
		}
		/// <summary>
		/// Redoes the specified unique editor name.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		public void Redo(Guid editorId)
		{
			if (editorId == Guid.Empty) return;

			TransactionSequenceStack stack;
			if (m_sequenceStackMap.TryGetValue(editorId, out stack))
			{
				m_isRedo = true;
				try
				{
					stack.Redo();
				}
				finally
				{
					m_isRedo = false;
				}
			}
		}
		/// <summary>
		/// Determines whether this instance can begin transaction.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can begin transaction; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="ArgumentEmptyException">Thrown when one or more arguments are empty.</exception>
		public bool IsCanBeginTransaction(Guid editorId)
		{
			if (editorId == Guid.Empty) throw new ArgumentEmptyException("editorId", Strings.ArgumentEmpty);

			// While a rollback runs or an editor's stack is mid undo or redo, new transactions are
			// refused so the replayed commands are not recorded again.
			if (m_isRollback) return false;
			TransactionSequenceStack stack;
			// An editor with no stack yet can always begin; its stack is created on the first
			// top-level commit.
			return !m_sequenceStackMap.TryGetValue(editorId, out stack) || stack.IsCanPush();
		}
		/// <summary>
		/// Begins the transaction.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		/// <param name="command">The command.</param>
		/// <returns>
		/// Transaction ID
		/// </returns>
		/// <exception cref="ArgumentEmptyException">Thrown when one or more arguments are empty.</exception>
		public object BeginTransaction(Guid editorId, UndoCommand command)
		{
			if (editorId == Guid.Empty) throw new ArgumentEmptyException("editorId", Strings.ArgumentEmpty);

			Transaction tr = null;
			// Only a new outer transaction or one directly under a sequence gets its own entry; a
			// command begun inside an open transaction is appended to it and null is returned, so
			// its commit and rollback do nothing.
			if (m_transactionsStack.Count == 0)
			{
				tr = new Transaction(editorId, command);
			}
			else
			{
				UndoCommand cmd = m_transactionsStack.Peek();
				Transaction parentTr = cmd as Transaction;
				if (cmd is TransactionSequence)
				{
					tr = new Transaction(editorId, command);
				}
				else if (parentTr != null)
				{
					parentTr.Add(command);
				}
			}
			if (tr != null)
				m_transactionsStack.Push(tr);
			return tr;
		}

		/// <summary>
		/// Begins the transaction sequence.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		/// <param name="name">The name.</param>
		/// <returns>Transaction sequence ID</returns>
		/// <exception cref="ArgumentNullException">Thrown when a null reference (Nothing in Visual Basic) is passed to a method that does not accept it as a valid argument.</exception>
		/// <exception cref="ArgumentEmptyException">Thrown when one or more arguments are empty.</exception>
		public object BeginTransactionSequence(Guid editorId, string name)
		{
			if (editorId == Guid.Empty) throw new ArgumentEmptyException("editorId", Strings.ArgumentEmpty);
			if (name == null) throw new ArgumentNullException("name", Strings.ArgumentNull);
			if (name.Length == 0) throw new ArgumentEmptyException("name", Strings.Invalid_name);

			TransactionSequence tr = null;
			// A nested sequence under a transaction is added straight to it and null returned;
			// only top-level or sequence-nested sequences are pushed and must be committed.
			if (m_transactionsStack.Count == 0)
			{
				tr = new TransactionSequence(editorId, name);
			}
			else
			{
				UndoCommand cmd = m_transactionsStack.Peek();
				Transaction trData = cmd as Transaction;
				if (cmd is TransactionSequence)
				{
					tr = new TransactionSequence(editorId, name);
				}
				else if (trData != null)
				{
					trData.Add(new TransactionSequence(editorId, name));
				}
			}
			if (tr != null)
				m_transactionsStack.Push(tr);
			return tr;
		}

		/// <summary>
		/// Commits the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public void CommitTransaction(object id)
		{
			if (m_transactionsStack.Count == 0)
				return;

			// Both the wrapper and its raw id are accepted; the wrapper is unwrapped before the
			// identity check.
			if (id is UndoServices.Transaction)
				id = (id as UndoServices.Transaction).Id;

			// Reference comparison: only the innermost open item can be committed, anything else
			// is ignored.
			if (m_transactionsStack.Peek() == id)
			{
				Transaction item = (Transaction)m_transactionsStack.Pop();
				// The outermost commit reaches the editor's history; inner commits only attach to
				// the enclosing sequence.
				if (m_transactionsStack.Count == 0)
				{
					CommitLastTransaction(item);
					return;
				}

				TransactionSequence parent = (TransactionSequence)m_transactionsStack.Peek();
				parent.Add(item);
				return;
			}
		}

		/// <summary>
		/// Commits the transaction sequence.
		/// </summary>
		/// <param name="id">The id.</param>
		public void CommitTransactionSequence(object id)
		{
			if (m_transactionsStack.Count == 0)
				return;

			if (id is UndoServices.TransactionSequence)
				id = (id as UndoServices.TransactionSequence).Id;

			if (m_transactionsStack.Peek() == id)
			{
				TransactionSequence item = (TransactionSequence)m_transactionsStack.Pop();
				if (m_transactionsStack.Count == 0)
				{
					CommitLastTransaction(item);
					return;
				}

				TransactionBase parent = (TransactionBase)m_transactionsStack.Peek();
				parent.Add(item);
				return;
			}
		}

		/// <summary>
		/// Rollbacks the transaction.
		/// </summary>
		/// <param name="id">The id.</param>
		public void RollbackTransaction(object id)
		{
			if (m_transactionsStack.Count == 0)
				return;

			if (id is UndoServices.Transaction)
				id = (id as UndoServices.Transaction).Id;

			if (m_transactionsStack.Peek() == id)
			{
				Transaction tr = (Transaction)m_transactionsStack.Pop();
				// The rollback flag blocks new transactions while the recorded commands are
				// reversed, so the reversal itself is not recorded.
				m_isRollback = true;
				try
				{
					// Reverse is applied without building a redo entry, then the commands are
					// disposed because nothing keeps them.
					tr.DoUndoRollback();
					tr.Dispose();
				}
				finally
				{
					m_isRollback = false;
				}
				return;
			}
		}

		/// <summary>
		/// Rollbacks the transaction sequence.
		/// </summary>
		/// <param name="id">The id.</param>
		public void RollbackTransactionSequence(object id)
		{
			if (m_transactionsStack.Count == 0)
				return;

			if (id is UndoServices.TransactionSequence)
				id = (id as UndoServices.TransactionSequence).Id;

			if (m_transactionsStack.Peek() == id)
			{
				TransactionSequence tr = (TransactionSequence)m_transactionsStack.Pop();
				m_isRollback = true;
				try
				{
					tr.DoUndoRollback();
					tr.Dispose();
				}
				finally
				{
					m_isRollback = false;
				}
				return;
			}
		}

		/// <summary>
		/// Gets the undo names.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentEmptyException">Thrown when one or more arguments are empty.</exception>
		public string[] GetUndoNames(Guid editorId)
		{
			if (editorId == Guid.Empty) throw new ArgumentEmptyException("editorId", Strings.ArgumentEmpty);

			TransactionSequenceStack stack;
			return m_sequenceStackMap.TryGetValue(editorId, out stack) ? stack.GetUndoNames() : new string[0];
		}

		/// <summary>
		/// Gets the redo names.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentEmptyException">Thrown when one or more arguments are empty.</exception>
		public string[] GetRedoNames(Guid editorId)
		{
			if (editorId == Guid.Empty) throw new ArgumentEmptyException("editorId", Strings.ArgumentEmpty);

			TransactionSequenceStack stack;
			return m_sequenceStackMap.TryGetValue(editorId, out stack) ? stack.GetRedoNames() : new string[0];
		}

		/// <summary>
		/// Removes the editor stack.
		/// </summary>
		/// <param name="editorId">The editor unique name.</param>
		public void RemoveEditorStack(Guid editorId)
		{
			TransactionSequenceStack stack;
			if (m_sequenceStackMap.TryGetValue(editorId, out stack))
			{
				// The stack's commands are disposed before the entry is dropped, so they are
				// released even with no later access.
				stack.Dispose();
				m_sequenceStackMap.Remove(editorId);
			}
		}

		/// <summary>
		/// Clears all stacks.
		/// </summary>
		public void ClearAllStacks()
		{
			foreach (KeyValuePair<Guid, TransactionSequenceStack> val in m_sequenceStackMap)
				val.Value.Dispose();

			m_sequenceStackMap.Clear();
		}

		private void CommitLastTransaction(TransactionBase transaction)
		{
			if (transaction == null) throw new ArgumentNullException("transaction", Strings.ArgumentNull);

			TransactionSequenceStack stack;
			if (!m_sequenceStackMap.TryGetValue(transaction.EditorId, out stack))
			{
				// Stacks are created lazily per editor on the first top-level commit.
				stack = new TransactionSequenceStack();
				m_sequenceStackMap[transaction.EditorId] = stack;
			}
			stack.Push(transaction);

			// The handler is copied first so an unsubscribe between the check and the call cannot
			// cause a null call.
			var handler = TransactionClosed;
			if (handler != null)
				handler(this, new EventArgs());
		}

		/// <summary>
		/// Stores a set of an editor commands grouped by transactions and transaction sequences
		/// </summary>
		private abstract class TransactionBase : UndoCommand
		{
			private readonly Guid m_editorId;

			protected TransactionBase(Guid editorId, string name)
				: base(name, name)
			{
				m_editorId = editorId;
			}

			public Guid EditorId { get { return m_editorId; } }

			public abstract void Add(UndoCommand command);

			protected internal abstract void DoUndoRollback();
		}

		/// <summary>
		/// Stores a list of an editor commands
		/// </summary>
		private sealed class Transaction : TransactionBase
		{
			private Transaction(Guid editorId, string name)
				: base(editorId, name)
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="Transaction"/> class.
			/// </summary>
			/// <param name="editorId">The editor unique name..</param>
			/// <param name="command">The command.</param>
			public Transaction(Guid editorId, UndoCommand command)
				:
					base(editorId, "")
			{
				if (command != null)
				{
					ChangeName(command.Name);
					Add(command);
				}
			}

			public override void Add(UndoCommand command)
			{
				if (command == null) throw new ArgumentNullException("command", Strings.ArgumentNull);

				// An unnamed transaction takes the name of its first command, so lists show
				// meaningful text.
				if (Name.Length == 0)
					ChangeName(command.Name);

				m_commandsList.Add(command);
			}

			/// <summary>
			/// Undoes in reverse order without recording reversed commands, as a rolled-back
			/// transaction never reaches redo.
			/// </summary>
			protected internal override void DoUndoRollback()
			{
				BeforeUndo();
				for (int i = m_commandsList.Count - 1; i >= 0; --i)
				{
					UndoCommand command = m_commandsList[i];
					command.DoUndo();
				}
				AfterUndo();
			}

			protected internal override void DoUndo()
			{
				BeforeUndo();
				// A fresh reversed transaction is built on every undo, holding the commands
				// that redo it.
				m_reversedTransaction = new Transaction(EditorId, Name);
				if (m_commandsList.Count > 0)
				{
					for (int i = m_commandsList.Count - 1; i >= 0; --i)
					{
						UndoCommand command = m_commandsList[i];

						// For plain commands the reverse is taken before DoUndo, while nested
						// transactions build theirs during DoUndo and are read after.
						bool saveReversed = !(command is TransactionBase);
						if (saveReversed)
							m_reversedTransaction.Add(command.CreateReversed());
						command.DoUndo();
						if (!saveReversed)
						{
							m_reversedTransaction.Add(command.CreateReversed());
						}
					}
				}
				AfterUndo();
			}

			protected internal override UndoCommand CreateReversed()
			{
				return m_reversedTransaction;
			}

			protected internal override void BeforeUndo()
			{
				if (m_commandsList.Count > 0)
					for (int i = m_commandsList.Count - 1; i >= 0; --i)
						m_commandsList[i].BeforeUndo();
			}

			protected internal override void AfterUndo()
			{
				if (m_commandsList.Count > 0)
					for (int i = m_commandsList.Count - 1; i >= 0; --i)
						m_commandsList[i].AfterUndo();
			}

			public override void Dispose()
			{
				foreach (UndoCommand command in m_commandsList)
				{
					if (command != null)
						command.Dispose();
				}
				// The list is replaced so a second Dispose finds nothing to dispose again.
				m_commandsList = new List<UndoCommand>();
			}

			private Transaction m_reversedTransaction;

			private IList<UndoCommand> m_commandsList = new List<UndoCommand>();
		}

		/// <summary>
		/// Stores a list of transactions
		/// </summary>
		private sealed class TransactionSequence : TransactionBase
		{
			public TransactionSequence(Guid editorId, string name)
				: base(editorId, name)
			{
			}

			public override void Add(UndoCommand command)
			{
				if (command == null)
					throw new ArgumentNullException("command", Strings.ArgumentNull);

				// Plain commands are wrapped in a transaction for the current policy's editor, so
				// the list holds only transactions.
				if (command is TransactionBase)
					m_transactionsList.Add(command as TransactionBase);
				else
				{
					var tr = new Transaction(UndoPolicy.Current.EditorId, command);
					m_transactionsList.Add(tr);
				}
			}

			protected internal override void DoUndoRollback()
			{
				// All BeforeUndo calls run before any undo and all AfterUndo after, giving
				// handlers one bracket around the whole sequence.
				for (int i = m_transactionsList.Count - 1; i >= 0; --i)
					m_transactionsList[i].BeforeUndo();
				for (int i = m_transactionsList.Count - 1; i >= 0; --i)
				{
					TransactionBase tr = m_transactionsList[i];
					tr.DoUndo();
				}
				for (int i = m_transactionsList.Count - 1; i >= 0; --i)
					m_transactionsList[i].AfterUndo();
			}

			protected internal override void DoUndo()
			{
				m_reversedTransaction = new TransactionSequence(EditorId, Name);
				if (m_transactionsList.Count > 0)
					for (int i = m_transactionsList.Count - 1; i >= 0; --i)
						m_transactionsList[i].BeforeUndo();
				if (m_transactionsList.Count > 0)
				{
					for (int i = m_transactionsList.Count - 1; i >= 0; --i)
					{
						TransactionBase tr = m_transactionsList[i];

						tr.DoUndo();
						// Items run newest first, so the reversed sequence holds them in the order
						// redo must reapply them.
						m_reversedTransaction.Add(tr.CreateReversed());
					}
				}

				if (m_transactionsList.Count > 0)
					for (int i = m_transactionsList.Count - 1; i >= 0; --i)
						m_transactionsList[i].AfterUndo();
			}

			public override void Dispose()
			{
				foreach (TransactionBase tr in m_transactionsList)
				{
					if (tr != null)
						tr.Dispose();
				}
			}

			protected internal override UndoCommand CreateReversed()
			{
				return m_reversedTransaction;
			}

			private TransactionSequence m_reversedTransaction;
			private readonly IList<TransactionBase> m_transactionsList = new List<TransactionBase>();
		}

		/// <summary>
		/// stores a stack of transactions for each opened file
		/// </summary>
		private class TransactionSequenceStack : IDisposable
		{
			private enum State
			{
				Normal,
				Undo,
				Redo
			}

			private State m_state = State.Normal;
			private Stack<UndoManager.TransactionBase> m_undoStack = new Stack<UndoManager.TransactionBase>();
			private readonly Stack<UndoManager.TransactionBase> m_redoStack = new Stack<UndoManager.TransactionBase>();

			public void Undo(bool isSaveToRedo)
			{
				if (m_undoStack.Count == 0) return;

				TransactionBase cmd = m_undoStack.Pop();
				m_state = State.Undo;
				try
				{
					cmd.DoUndo();
					// Rollback-style undo passes false and leaves the redo stack untouched.
					if (isSaveToRedo)
						m_redoStack.Push((TransactionBase)cmd.CreateReversed());
				}
				catch (Reflection.TargetInvocationException exc)
				{
					// If undo fails with an invalid operation, the failing entry is put back
					// on the undo stack before rethrowing.
					if (exc.InnerException is InvalidOperationException)
					{
						m_undoStack.Push(cmd);
					}
					throw;
				}
				catch (InvalidOperationException)
				{
					m_undoStack.Push(cmd);
					throw;
				}
				finally
				{
					m_state = State.Normal;
				}
			}

			public void Redo()
			{
				if (m_redoStack.Count == 0) return;

				TransactionBase cmd = m_redoStack.Pop();
				m_state = State.Redo;
				try
				{
					cmd.DoUndo();
					// Redo runs the stored reversed command and saves its reverse back on the undo
					// stack.
					m_undoStack.Push((TransactionBase)cmd.CreateReversed());
				}
				catch (Reflection.TargetInvocationException exc)
				{
					if (exc.InnerException is InvalidOperationException)
					{
						m_redoStack.Push(cmd);
					}
					throw;
				}
				catch (InvalidOperationException)
				{
					m_redoStack.Push(cmd);
					throw;
				}
				finally
				{
					m_state = State.Normal;
				}
			}

			public bool IsCanPush()
			{
				return m_state == State.Normal;
			}

			public void Push(UndoCommand transaction)
			{
				if (transaction == null)
					throw new ArgumentNullException("transaction", Strings.ArgumentNull);

				// Commits arriving while the stack undoes or redoes are dropped, since those
				// changes are already tracked by the stacks.
				switch (m_state)
				{
					case State.Normal:
						m_undoStack.Push((TransactionBase)transaction);
						// A new edit invalidates redo history, so its entries are disposed and
						// cleared.
						foreach (TransactionBase command in m_redoStack)
							command.Dispose();
						m_redoStack.Clear();
						if (m_undoStack.Count > MaxStaskSize)
						{
							// ToArray lists newest first; rebuilding from the second-last back
							// skips and disposes the oldest. With 101 items, items 0 to 99 are
							// kept and item 100 is disposed.
							TransactionBase[] oldArray = m_undoStack.ToArray();
							m_undoStack = new Stack<TransactionBase>(m_undoStack.Count);

							for (int i = oldArray.Length - 2; i >= 0; --i)
								m_undoStack.Push(oldArray[i]);

							oldArray[oldArray.Length - 1].Dispose();
						}
						break;
					case State.Undo:
					case State.Redo:
						break;
				}
			}

			public bool CanUndo()
			{
				return m_undoStack.Count != 0;
			}

			public bool CanRedo()
			{
				return m_redoStack.Count != 0;
			}

			public string[] GetUndoNames()
			{
				var names = new string[m_undoStack.Count];

				int i = 0;
				// Names come out newest first, matching the stack's enumeration order.
				foreach (TransactionBase cmd in m_undoStack)
					names[i++] = cmd.Name;

				return names;
			}

			public string[] GetRedoNames()
			{
				var names = new string[m_redoStack.Count];

				int i = 0;
				foreach (TransactionBase cmd in m_redoStack)
					names[i++] = cmd.Name;

				return names;
			}

			public void Dispose()
			{
				foreach (TransactionBase tr in m_undoStack)
					tr.Dispose();
				foreach (TransactionBase tr in m_redoStack)
					tr.Dispose();
			}
		}
	}
}

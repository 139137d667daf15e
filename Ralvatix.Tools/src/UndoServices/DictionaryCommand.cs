/*
 * Records an add, a removal or a value replacement in a non-generic IDictionary so it can be
 * undone and redone. Static factories build the command and pass it to an UndoPolicy's
 * BeginTransaction. They return null when there is no policy or it cannot undo. DoUndo reverses
 * the change by key, and CreateReversed builds the opposite command. Dispose releases the objects
 * that undo would have written back.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Represents undo of <see cref="IDictionary"/>.
	/// </summary>
	public class DictionaryCommand<TKey, TValue> : UndoCommand
	{
	    private TKey _key;
	    private TValue _value;
		/// <summary>
		/// Value the reverse of a Refresh writes back; the action-based constructor sets it equal
		/// to _value.
		/// </summary>
		private readonly TValue _newValue;
		private readonly CollectionChangeAction _action;
		protected DictionaryCommand( string name, IDictionary target, TKey key, TValue value, CollectionChangeAction action)
			: base(name, target)
		{
			_action = action;
			_key = key;
			_value = value;
			_newValue = value;
		}

		/// <summary>
		/// Replacement constructor: always Refresh, with _value as the value undo restores.
		/// </summary>
		protected DictionaryCommand(string name, IDictionary target, TKey key, TValue oldValue, TValue newValue)
			: base(name, target)
		{
			_key = key;
			_value = oldValue;
			_newValue = newValue;
			_action = CollectionChangeAction.Refresh;
		}

		public CollectionChangeAction Action
		{
			get { return _action; }
		}

		public static Transaction CreateTransaction(UndoPolicy strategy,string name, IDictionary target, TKey key, TValue value, CollectionChangeAction action)
		{
			if ((strategy != null) && strategy.CanUndo())
			{
				return new Transaction(strategy.BeginTransaction(new DictionaryCommand<TKey,TValue> (name, target, key, value,action)), strategy);
			}
			return null;
		}

        public static Transaction CreateTransaction(UndoPolicy strategy, string name, IDictionary target, TKey key, TValue oldValue, TValue newValue)
		{
			if ((strategy != null) && strategy.CanUndo())
			{
				return new Transaction(strategy.BeginTransaction(new DictionaryCommand<TKey, TValue>(name, target, key, oldValue, newValue)), strategy);
			}
			return null;
		}

		public override void Dispose()
		{
			// For Remove both the key and the value are disposed, for Refresh only the value; an Add keeps them.
			if ((_action == CollectionChangeAction.Remove)||(_action == CollectionChangeAction.Refresh))
			{
				IDisposable disposableItem = (_action == CollectionChangeAction.Remove) ? _key as IDisposable : null;
				if (disposableItem != null)
				{
					disposableItem.Dispose();
				}
                _key = default(TKey);
				disposableItem = _value  as IDisposable; 
				if (disposableItem != null)
				{
					disposableItem.Dispose();
				}
                _value = default(TValue);
			}
			base.Dispose();
		}

		protected internal override void DoUndo()
		{
			IDictionary dictionary = (IDictionary) Target;
			switch (_action)
			{
				case CollectionChangeAction.Add:
					// Undo of an Add removes the key; IDictionary.Remove does nothing if the key
					// is already gone.
					dictionary.Remove(_key);
					break;
				case CollectionChangeAction.Remove:
					// IDictionary.Add throws ArgumentException if the key is present, so the key
					// must have stayed absent since the removal.
					dictionary.Add(_key, _value);
					break;
				case CollectionChangeAction.Refresh:
					// The indexer assigns whether or not the key exists, writing the old value
					// back.
					dictionary[_key] = _value;
					break;
			}
		}

		protected internal override UndoCommand CreateReversed()
		{
			IDictionary dictionary = (IDictionary) Target;
			switch (_action)
			{
				case CollectionChangeAction.Add:
                    return new DictionaryCommand<TKey, TValue>(Name, dictionary, _key, _value, CollectionChangeAction.Remove);
				case CollectionChangeAction.Remove:
                    return new DictionaryCommand<TKey, TValue>(Name, dictionary, _key, _value, CollectionChangeAction.Add);
				case CollectionChangeAction.Refresh:
                    // Swaps the values: if Refresh changed key k from 1 to 2, this command writes
                    // 1 on undo and the reverse writes 2.
                    return new DictionaryCommand<TKey, TValue>(Name, dictionary, _key, _newValue, _value);
				default:
					// Reached only for an action outside Add, Remove and Refresh.
					throw new NotImplementedException();
			}
		}
	}
}

/*
 * Undoes a single indexed assignment on a generic list by writing the previous item back. The
 * factory registers the command with an UndoPolicy only when undo is allowed, and otherwise
 * returns null.
 */
using System;
using System.Collections.Generic;
namespace Ralvatix.Tools.UndoServices
{
	public class CollectionSetItemCommand<ItemType>:UndoCommand
	{
		private readonly int m_index;
		private readonly ItemType m_newItem;
		private ItemType m_oldItem;

		/// <summary>
		/// Parameter order is new item before old item, the opposite of CollectionCommand's Refresh
		/// constructor.
		/// </summary>
		protected  CollectionSetItemCommand(string name, IList<ItemType> target, int index, ItemType newItem, ItemType oldItem) : base(name, target)
		{
		    m_index = index;
			m_newItem = newItem;
			m_oldItem = oldItem;
		}

	    public static Transaction CreateTransaction(UndoPolicy strategy, string name, IList<ItemType> target, int index, ItemType newItem, ItemType oldItem)
	    {
	        if ((strategy != null) && strategy.CanUndo())
	        {
	            return new Transaction(strategy.BeginTransaction(new CollectionSetItemCommand<ItemType>(name, target, index, newItem, oldItem)), strategy);
	        }
	        return null;
	    }

	    protected internal override void DoUndo()
		{
			IList<ItemType> list = (IList<ItemType>) Target;
			list[m_index] = m_oldItem;
		}

		protected internal override UndoCommand CreateReversed()
		{
			IList<ItemType> list = (IList<ItemType>) Target;
			// Passing the old item as the new one swaps the pair, so the reverse command writes
			// the new item back.
			return new CollectionSetItemCommand<ItemType>(Name, list, m_index,m_oldItem ,  m_newItem);
		}

		public override void Dispose()
		{
			// The old item is disposed here because it is the one undo would have restored.
			IDisposable disposableItem = m_oldItem as IDisposable; 
			if (disposableItem != null)
			{
				disposableItem.Dispose();
			}
			m_oldItem = default(ItemType);
			base.Dispose();
		}
	}
}

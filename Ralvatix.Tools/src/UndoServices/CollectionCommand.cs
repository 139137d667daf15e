/*
 * Records one change to a generic list (an insert, a removal, or an item replaced at an index) so
 * it can be undone and redone. A static CreateTransaction builds the command and hands it to the
 * UndoPolicy's BeginTransaction. It returns a Transaction only when a policy exists and allows
 * undo. DoUndo reverses the change in place, and CreateReversed builds the opposite command, so
 * undo and redo alternate between two instances. Dispose releases the held item only when undo
 * would have put that item back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.UndoServices
{
    public class CollectionCommand<ItemType>:UndoCommand
    {
        /// <summary>
        /// Position where the change happened; undo of an Add removes whatever sits there, so the
        /// list must still be in its post-change state.
        /// </summary>
        private readonly int m_index;
        /// <summary>
        /// The item undo restores: the removed item for Remove, or the replaced item for Refresh.
        /// </summary>
        private ItemType m_item;
        private readonly ItemType m_newItem;
        private readonly CollectionChangeAction m_action;
        /// <summary>
        /// For Add and Remove one item serves as both the old and the new value.
        /// </summary>
        protected CollectionCommand(string name, IList<ItemType> target, int index, ItemType item, CollectionChangeAction action)
            : this(name, target, index, item, item,action)
        {
            
        }

        /// <summary>
        /// An item replacement is always recorded as Refresh.
        /// </summary>
        protected CollectionCommand(string name, IList<ItemType> target, int index, ItemType oldItem, ItemType newItem)
            : this(name, target, index, oldItem, newItem, CollectionChangeAction.Refresh)
        {

        }

        protected CollectionCommand(string name, IList<ItemType> target, int index, ItemType oldItem, ItemType newItem, CollectionChangeAction action)
            : base(name,target)
        {
            m_index = index;
            m_item = oldItem;
            m_newItem = newItem;
            m_action = action;
        }

        public CollectionChangeAction Action
        {
            get { return m_action; }
        }

        public static Transaction CreateTransaction(UndoPolicy strategy, string name, IList<ItemType> target, int index, ItemType item, CollectionChangeAction action)
        {
            if ((strategy != null) && strategy.CanUndo())
            {
                // The policy's BeginTransaction result becomes the transaction id; callers must
                // accept null when there is no policy or undo is off.
                return new Transaction(strategy.BeginTransaction(new CollectionCommand<ItemType>(name, target, index, item, action)), strategy);
            }
            return null;
            
        }

        public static Transaction CreateTransaction(UndoPolicy strategy, string name, IList<ItemType> target, int index, ItemType oldItem, ItemType newItem)
        {
            if ((strategy != null) && strategy.CanUndo())
            {
                return new Transaction(strategy.BeginTransaction(new CollectionCommand<ItemType>(name, target, index, oldItem, newItem)), strategy);
            }
            return null;

        }

        protected internal override void DoUndo()
        {
           
            IList<ItemType> list = (IList<ItemType>)Target;
            if (m_action == CollectionChangeAction.Add)
            {
                list.RemoveAt(m_index);
            }
            else if (m_action == CollectionChangeAction.Remove)
            {
                list.Insert(m_index, m_item);
            }
            else if (m_action == CollectionChangeAction.Refresh)
            {
                // Example: a Refresh at index 2 from "a" to "b" writes "a" back into slot 2.
                list[m_index] = m_item;
            }
        }

        protected internal override UndoCommand CreateReversed()
        {
            IList<ItemType> list = (IList<ItemType>) Target;
            if (m_action == CollectionChangeAction.Add)
            {
                return new CollectionCommand<ItemType>(Name, list, m_index,m_item, CollectionChangeAction.Remove);
            }
            if (m_action == CollectionChangeAction.Remove)
            {
                return new CollectionCommand<ItemType>(Name, list, m_index,m_item, CollectionChangeAction.Add);
            }
            if (m_action == CollectionChangeAction.Refresh)
            {
                // Swaps old and new, so the reverse of the example above writes "b" back into slot
                // 2.
                return new CollectionCommand<ItemType>(Name, list, m_index, m_newItem, m_item);
            }
            // Reached only for an action value outside the three handled ones, for which DoUndo
            // silently does nothing.
            throw new NotImplementedException();
        }

        public override void Dispose()
        {
            // An Add's item is left alone, since undo removes it rather than restoring it.
            if ((m_action == CollectionChangeAction.Remove) || (m_action == CollectionChangeAction.Refresh))
            {
                var disposableItem = m_item as IDisposable;
                if (disposableItem != null)
                {
                    disposableItem.Dispose();
                }
                m_item = default(ItemType);
            }
            base.Dispose();
        }
    }
}

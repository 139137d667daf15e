/*
 * Records an insert or a removal on a generic list for undo, and finds an inserted item again by
 * value rather than by position. Two factories, one for each action, register the command with an
 * UndoPolicy and return null when undo is not possible. CreateReversed flips Add and Remove while
 * keeping the index and the item, so undo and redo alternate between two instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.UndoServices
{
    public class CollectionSortingCommand<ItemType>:UndoCommand
    {
        /// <summary>
        /// Used only to put a removed item back; undoing an Add ignores it.
        /// </summary>
        private readonly int _index;
        private ItemType _item;
        private readonly CollectionChangeAction _action;
        protected CollectionSortingCommand(string name, IList<ItemType> target, int index, ItemType item, CollectionChangeAction action)
            : base(name,target)
        {
            _index = index;
            _item = item;
            _action = action;
        }

        public static Transaction CreateTransactionAdd(UndoPolicy strategy, string name, IList<ItemType> target, int index, ItemType item)
        {
            if ((strategy != null) && strategy.CanUndo())
            {
                return new Transaction(strategy.BeginTransaction(new CollectionSortingCommand<ItemType>(name, target, index, item, CollectionChangeAction.Add)), strategy);
            }
            return null;
            
        }
        public static Transaction CreateTransactionRemove(UndoPolicy strategy, string name, IList<ItemType> target, int index, ItemType item)
        {
            if ((strategy != null) && strategy.CanUndo())
            {
                return new Transaction(strategy.BeginTransaction(new CollectionSortingCommand<ItemType>(name, target, index, item, CollectionChangeAction.Remove)), strategy);
            }
            return null;
            
        }

        protected internal override void DoUndo()
        {
           
            IList<ItemType> list = (IList<ItemType>)Target;
            if (_action == CollectionChangeAction.Add)
            {
                // IList<T>.Remove drops the first element equal to the item wherever it now sits,
                // and does nothing if there is none. Undo therefore still finds the item if its
                // position has shifted since the insert.
                list.Remove(_item);
            }
            else if (_action == CollectionChangeAction.Remove)
            {
                // Re-inserts at the recorded index, which must lie between 0 and Count.
                list.Insert(_index, _item);
            }
        }

        protected internal override UndoCommand CreateReversed()
        {
            IList<ItemType> list = (IList<ItemType>) Target;
            if (_action == CollectionChangeAction.Add)
            {
                return new CollectionSortingCommand<ItemType>(Name, list, _index,_item, CollectionChangeAction.Remove);
            }
            if (_action == CollectionChangeAction.Remove)
            {
                return new CollectionSortingCommand<ItemType>(Name, list, _index,_item, CollectionChangeAction.Add);
            }
            // The factories create only Add and Remove, so this line is reached only when a
            // subclass passes another action.
            throw new NotImplementedException();
        }

        public override void Dispose()
        {
            // A removed item is held only for undo, so it is disposed; an added item is left
            // alone.
            if ((_action == CollectionChangeAction.Remove))
            {
                var disposableItem = _item as IDisposable;
                if (disposableItem != null)
                {
                    disposableItem.Dispose();
                }
                _item = default(ItemType);
            }
            base.Dispose();
        }
    }
}

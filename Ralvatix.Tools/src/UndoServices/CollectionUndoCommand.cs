/*
 * Non-generic undo command for an insert or a removal on an IList, built directly through its
 * public constructor rather than through a factory.
 */
using System;
using System.Collections;
using System.ComponentModel;
namespace Ralvatix.Tools.UndoServices
{
	public class CollectionUndoCommand : UndoCommand
	{
		private readonly  int m_index;
		private  object m_item;
		private readonly  CollectionChangeAction m_action;

		public CollectionUndoCommand(string name, IList target, int index, object item, CollectionChangeAction action) : base(name, target)
		{
		    m_index = index;
		    m_item = item;
			m_action = action;
		}

		protected internal override void DoUndo()
		{
		    IList list = (IList) Target;
			// Undo of an Add removes by index, so the inserted item must still be at m_index.
			if (m_action == CollectionChangeAction.Add)
			{
				list.RemoveAt(m_index);
			}
			else if (m_action == CollectionChangeAction.Remove)
			{
				// Undo of a Remove re-inserts the stored object at its old index.
				list.Insert(m_index, m_item);
			}

		}

		protected internal override UndoCommand CreateReversed()
		{
			IList list = (IList) Target;
			if (m_action == CollectionChangeAction.Add)
			{
				return new CollectionUndoCommand(Name, list, m_index,m_item ,  CollectionChangeAction.Remove);
			}
			if (m_action == CollectionChangeAction.Remove)
			{
				return new CollectionUndoCommand(Name, list, m_index, m_item, CollectionChangeAction.Add);
			}
			// Refresh and any other action are not supported: DoUndo ignores them and reversal
			// throws.
			throw new NotImplementedException();
		}

		public override void Dispose()
		{
			if (m_action == CollectionChangeAction.Remove)
			{
				IDisposable disposableItem = m_item as IDisposable; 
				if (disposableItem != null)
				{
					disposableItem.Dispose();
				}
				m_item = null;
			}
			base.Dispose();
		}
	}
}

using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
	/// <summary>
	/// Коллекция обработчиков скриптов для аларма.
	/// </summary>
	[Serializable]
	public class ConditionScriptHandlerCollection : OwnedCollection<ConditionScriptHandler, SingleThreadSynchronizer, AttributeAlarmConditionType>, INamedItemCollection, IReorderingCollection, IVisitable
	{
		/// <summary>
		/// Создает <see cref="ConditionScriptHandlerCollection"/>.
		/// </summary>
		/// <param name="owner">Владелец.</param>
		/// <param name="items">Элементы коллекции <see cref="ConditionScriptHandlerCollection"/>.</param>
		public ConditionScriptHandlerCollection(AttributeAlarmConditionType owner, IList<ConditionScriptHandler> items) : base(owner, items)
		{
		}

		/// <summary>
		/// Индексатор по имени обработчика скриптов.
		/// </summary>
		/// <param name="name">Имя обработчика скриптов.</param>
		/// <returns>Найденный обработчик скриптов или null, если обработчик не найдена.</returns>
		public ConditionScriptHandler this[string name]
		{
			// The lookup holds the lock for the whole scan and returns the first match. A null
			// name matches nothing and yields null.
			get
			{
				using (new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; i++)
					{
						if (InnerList[i].Name.Equals(name))
						{
							return InnerList[i];
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// <para>Inserts the specified element into the collection.</para>
		/// <para>Вставляет элемент в коллекцию.</para>
		/// </summary>
		/// <param name="index"><para>Index of the collection item that is before or after the inserted (depending on the value of the before parameter).</para><para>Индекс элемента коллекции, предыдущего или следующего за вставляемой (в зависимости от значения параметра before).</para></param>
		/// <param name="item">
		/// <inheritdoc/>
		/// </param>
		protected override void InsertItem(int index, ConditionScriptHandler item)
		{
			// Edits are refused when either this collection or its owning condition type is
			// read-only.
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			CollectionConstraints.ValidateInsert<ConditionScriptHandler>(InnerList, index, item);
			// Names must be unique here, because the name indexer and IndexByName return only the
			// first match.
			Constraints.CheckNameNotExist(item.Name, this, "item");
			// A handler may belong to only one collection, so it must be detached before it is
			// inserted elsewhere.
			if (item.Owner != null)
			{
				throw new ArgumentReusingException("item", Strings.ArgumentReusing);
			}
			// An index of -1 means append. The undo command needs a concrete position: with 3
			// items it records 3, while the base call still receives -1.
			int actualIndex = index;
			if (actualIndex == -1)
			{
				actualIndex = InnerList.Count;
			}
			// Changing is raised before the undo transaction opens and before the list is touched.
			Owner.OnConditionScriptHandlersChanging(item, System.ComponentModel.CollectionChangeAction.Add);
			using (Transaction transaction = CollectionCommand<ConditionScriptHandler>.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(Strings.TagScriptHandlerAdded, item.Name), this, actualIndex,
			                                                                                                     item, System.ComponentModel.CollectionChangeAction.Add))
			{
				base.InsertItem(index, item);
				Owner.OnConditionScriptHandlersChanged(null, item, System.ComponentModel.CollectionChangeAction.Add);
				// A null transaction is tolerated. The change still applies and nothing is
				// committed.
				if (transaction != null)
				{
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// <para>Replaces the element at the specified index.</para>
		/// <para>Заменяет элемент с указанным индексом.</para>
		/// </summary>
		/// <param name="index">
		/// <inheritdoc/>
		/// </param>
		/// <param name="item">
		/// <inheritdoc/>
		/// </param>
		protected override void SetItem(int index, ConditionScriptHandler item)
		{
			// In-place replacement is not supported. Use remove plus insert, or MoveUp/MoveDown.
			throw new NotSupportedException(Strings.Not_supported);
		}

		/// <summary>
		/// <para>Removes the element at the specified index of the collection.</para>
		/// <para>Удаляет элемент с указанным индексом в коллекции.</para>
		/// </summary>
		/// <param name="index">
		/// <inheritdoc/>
		/// </param>
		protected override void RemoveItem(int index)
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// An out-of-range index, including one equal to Count, returns silently, with no events
			// and no undo record.
			if (index < 0 || index >= Count)
			{
				return;
			}
			var item = InnerList[index];
			
			Owner.OnConditionScriptHandlersChanging(item, System.ComponentModel.CollectionChangeAction.Remove);
			
			using (Transaction transaction = CollectionCommand<ConditionScriptHandler>.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(Strings.TagScriptHandlerRemoved, item.Name), this,
			       index, item, System.ComponentModel.CollectionChangeAction.Remove))
			{
			base.RemoveItem(index);
				Owner.OnConditionScriptHandlersChanged(item, null, System.ComponentModel.CollectionChangeAction.Remove);
				
				if (transaction != null)
				{
					transaction.Commit();
				}
		}
		}

		/// <summary>
		/// <para>Clears the entire collection.</para>
		/// <para>Очищает всю коллекцию.</para>
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
			// All removals share one sequence, so a single undo restores the whole list.
			using (var transaction = TransactionSequence.Create(Owner.UndoPolicy, Strings.TagScriptHandlersCleared))
			{
				// Removing from the end keeps each recorded index valid, and Count is re-read each
				// pass. An empty collection removes nothing.
				for (int lastIndex = InnerList.Count; lastIndex > 0; lastIndex = InnerList.Count)
				{
					RemoveItem(lastIndex - 1);
				}
				if (transaction != null)
				{
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Возвращает индекс обработчика скриптов по его имени.
		/// </summary>
		/// <param name="name">Имя обработчика скриптов.</param>
		/// <returns>Номер элемента по его в номеру в коллекции или -1, если обработчик не найдена.</returns>
		public int IndexByName(string name)
		{
			using (new Lock(Synchronizer))
			{
				for (int i = 0; i < InnerList.Count; i++)
				{
					if (InnerList[i].Name.Equals(name))
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Возвращает имя обработчика скриптов по его индексу.
		/// </summary>
		/// <param name="index">Номер элемента в коллекции.</param>
		/// <returns>Имя обработчика скриптов с заданным номером.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Параметр index не может быть отрицательным.</exception>
		public string NameByIndex(int index)
		{
			// This takes no lock, and an out-of-range index throws from the inner list.
			return InnerList[index].Name;
		}

		object INamedItemCollection.this[string name]
		{
			get
			{
				using (new Lock(Synchronizer))
				{
					for (int i = 0; i < InnerList.Count; i++)
					{
						if (InnerList[i].Name.Equals(name))
						{
							return InnerList[i];
						}
					}
				}
				return null;
			}
			set { throw new NotSupportedException(Strings.Not_supported); }
		}

		/// <summary>
		/// Перемещает ConditionScriptHandler по коллекции на одну позицию вверх.
		/// </summary>
		/// <param name="index">Номер перемещаемого элемента в коллекции.</param>
		/// <exception cref="ArgumentOutOfRangeException">Параметр <paramref name="index"/> должен быть больше нуля и меньше количества элементов в коллекции.</exception>
		public void MoveUp(int index)
		{
			using (Lock syncLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// Index 0 cannot move up, so the valid range is 1..Count-1. With 3 items only 1
				// and 2 are accepted.
				if (index < 1 || index >= InnerList.Count)
				{
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
				}
				var changingObject = InnerList[index];
				Owner.OnConditionScriptHandlersChanging(changingObject, System.ComponentModel.CollectionChangeAction.Refresh);

				// The command receives the upper slot (index - 1) and the flag true for an upward
				// move.
				using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(Strings.TagScriptHandlerUp, changingObject.Name), this, index - 1, true))
				{
					ConditionScriptHandler obj = InnerList[index - 1];
					InnerList[index] = obj;
					InnerList[index - 1] = changingObject;
					// The lock is released before Changed is raised, so handlers run without
					// holding it.
					syncLock.Dispose();
					Owner.OnConditionScriptHandlersChanged(obj, changingObject, System.ComponentModel.CollectionChangeAction.Refresh);
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Перемещает ConditionScriptHandler по коллекции на одну позицию вниз.
		/// </summary>
		/// <param name="index">Номер перемещаемого элемента в коллекции.</param>
		/// <exception cref="ArgumentOutOfRangeException">Параметр <paramref name="index"/> должен быть больше или равен нулю и меньше количества элементов в коллекции минус 1.</exception>
		public void MoveDown(int index)
		{
			using (Lock syncLock = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
				// The last item cannot move down, so the valid range is 0..Count-2. With one item
				// no index is valid.
				if (index < 0 || index >= InnerList.Count - 1)
				{
					throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
				}
				var changingObject = InnerList[index];
				Owner.OnConditionScriptHandlersChanging(changingObject, System.ComponentModel.CollectionChangeAction.Refresh);

				using (Transaction transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(Strings.TagScriptHandlerDown, changingObject.Name), this, index + 1, false))
				{
					ConditionScriptHandler obj = InnerList[index + 1];
					InnerList[index] = obj;
					InnerList[index + 1] = changingObject;
					syncLock.Dispose();
					Owner.OnConditionScriptHandlersChanged(changingObject, obj, System.ComponentModel.CollectionChangeAction.Refresh);
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Предоставляет возможность посетить коллекцию.
		/// </summary>
		/// <param name="visitor"><see cref="Visitor"/>, который необходимо разрешить посетить коллекцию.</param>
		public void AcceptVisitor(Visitor visitor)
		{
			// A snapshot array is handed to the visitor. When children are not walked, the owner
			// is visited instead.
			var tempList = new ConditionScriptHandler[InnerList.Count];
			InnerList.CopyTo(tempList, 0);
			visitor.Visit(this, visitor.IsGoChild() ? tempList : new object[] { Owner });
		}
	}
}

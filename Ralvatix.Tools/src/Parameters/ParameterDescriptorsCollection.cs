using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Represents collection of <see cref="IParameterDescriptor"/>.
    /// </summary>
    public class ParameterDescriptorsCollection : Collection<IParameterDescriptor, SingleThreadSynchronizer>, IParameterDescriptorsCollection
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ParameterDescriptorsCollection"/> class.
        /// </summary>
        /// <param name="items">Items</param>
        /// <seealso cref="IParameterDescriptor"/>
        public ParameterDescriptorsCollection(IList<IParameterDescriptor> items)
            : base(items)
        {
        }

        #region Реализация IParameterDescriptorCollection

        /// <summary>
        /// Проверяет наличие дескриптора с заданным именем
        /// </summary>
        /// <param name="name">Имя</param>
        /// <returns>true - дескриптор найден</returns>
        public bool Contains(string name)
        {
            // Searches a copy of the list, so the check takes no lock and compares names with
            // ordinal string equality; a null name matches only a descriptor whose name is null.
            return new List<IParameterDescriptor>(InnerList).Exists(item => item.Name == name);
        }

        /// <summary>
        /// Создает уникальное имя.
        /// </summary>
        /// <param name="baseName">Базовое имя</param>
        /// <returns>Уникальное имя, созданное на основе базового</returns>
        public string CreateNewName(string baseName)
        {
            // The current names are copied out first, and the unique name is built against that
            // snapshot only.
            return ArrayUtilities.CreateUniqueName(new List<IParameterDescriptor>(InnerList).ConvertAll(item => item.Name), baseName);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Вставляет элемент
        /// </summary>
        /// <param name="index">Индекс</param>
        /// <param name="item">Вставляемый элемент</param>
        protected override void InsertItem(int index, IParameterDescriptor item)
        {
            // The lock spans validation, the insert, the undo record and the Changed event, so
            // listeners run while the collection is still locked.
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                CollectionConstraints.ValidateInsert(InnerList, index, item);
                // An index of -1 means append, so the undo command records the real position the
                // item ends up at.
                if (index == -1) index = InnerList.Count;
                // The undo entry is opened before the insert; if the insert or a listener throws,
                // Commit is never reached and the transaction is disposed uncommitted.
                using (Transaction _ = CollectionCommand<IParameterDescriptor>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.ParameterAdded, item.Name), this, index, item, CollectionChangeAction.Add))
                {
                    base.InsertItem(index, item);
                    // Changed is raised only after the base insert, so listeners already see the
                    // new item in the list.
                    OnChanged(CollectionChangeAction.Add, item);
                    // The policy may return no transaction, for example when undo is off, so
                    // Commit is skipped when it is null.
                    _?.Commit();
                }
            }
        }

        /// <summary>
        /// Заменяет элемент
        /// </summary>
        /// <param name="index">Индекс</param>
        /// <param name="item">Заменяющий элемент</param>
        protected override void SetItem(int index, IParameterDescriptor item)
        {
            // Replacing by index always throws; a descriptor is changed by removing it and
            // inserting another.
            throw new NotSupportedException(Strings.NotSupported);
        }

        /// <summary>
        /// Удаляет элемент
        /// </summary>
        /// <param name="index">Индекс</param>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            // A negative index is ignored silently instead of throwing, and so is an index greater
            // than Count.
            if ((index < 0) || (index > Count)) return;
            // The descriptor is read before removal because the undo text, the command and the
            // event all need it after it leaves the list.
            IParameterDescriptor parameterDescriptor = InnerList[index];
            using (Transaction _ =
                    CollectionCommand<IParameterDescriptor>.CreateTransaction(UndoPolicy, string.Format(CultureInfo.InvariantCulture, Strings.ParameterRemoved, parameterDescriptor.Name), this, index,
                    parameterDescriptor, CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);
                OnChanged(CollectionChangeAction.Remove, parameterDescriptor);
                _?.Commit();
            }
        }

        /// <summary>
        /// Очищает массив
        /// </summary>
        protected override void ClearItems()
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            // All single removals are grouped under one sequence, so one undo step restores the
            // whole cleared list.
            using (TransactionSequence _ = TransactionSequence.Create(UndoPolicy, Strings.ParameterCleared))
            {
                // Removes from the end so each removal's undo command keeps a valid index; the
                // count is read again after every step, and an empty list does nothing.
                for (int index = InnerList.Count; index > 0; index = InnerList.Count)
                    RemoveItem(index - 1);

                // Commit is skipped when the policy gives no sequence.
                _?.Commit();
            }
        }

        #endregion

        #region IReorderingCollection members

        /// <summary>
        /// Событие изменения коллекции
        /// </summary>
        public event CollectionChangeEventHandler Changed;

        /// <summary>
        /// Переместить элемент вверх
        /// </summary>
        /// <param name="index">Индекс перемещаемого элемента</param>
        public void MoveUp(int index)
        {
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // true moves the item up and false moves it down; the helper records the undo step
                // and raises Changed itself.
                ArrayUtilities.Move(InnerList, index, true, UndoPolicy, this, Changed);
            }
        }

        /// <summary>
        /// Переместить элемент вниз
        /// </summary>
        /// <param name="index">Индекс перемещаемого элемента</param>
        public void MoveDown(int index)
        {
            using (new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                ArrayUtilities.Move(InnerList, index, false, UndoPolicy, this, Changed);
            }
        }

        #endregion

        #region Private member functions

        /// <summary>
        /// Возвращает текущую политику Undo
        /// </summary>
        private static UndoPolicy UndoPolicy
        {
            // The policy is read on each access, so every change uses whatever policy is current
            // at that moment.
            get { return UndoPolicy.Current; }
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Вызывает событие <see cref="Changed"/>
        /// </summary>
        /// <param name="action">Действие, вызвавшее событие</param>
        /// <param name="parameterDescriptor">Параметр, участвующий в действии</param>
        private void OnChanged(CollectionChangeAction action, IParameterDescriptor parameterDescriptor)
        {
            Changed?.Invoke(this, new CollectionChangeEventArgs(action, parameterDescriptor));
        }

        #endregion

        #region Collection access

        /// <summary>
        /// Возвращает номер элемента по имени
        /// </summary>
        /// <param name="name">Имя элемента из коллекции</param>
        /// <returns>Индекс в коллекции. Если элемента нет, возвращает -1.</returns>
        public int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                for (int i = 0; i < InnerList.Count; i++)
                    if (InnerList[i].Name.Equals(name))
                        return i;
            }
            return -1;
        }

        /// <summary>
        /// Возвращает имя элемента по индексу.
        /// </summary>
        /// <param name="index">Индекс элемента в коллекции.</param>
        /// <returns>Имя элемента в коллекции.</returns>
        public string NameByIndex(int index)
        {
            // No lock and no range check; an index out of range throws from the inner list.
            return InnerList[index].Name;
        }

        /// <summary>
        /// Возвращает элемент по имени. Установка значения не поддерживается.
        /// </summary>
        /// <param name="name">Имя</param>
        /// <returns>Элемент с заданным именем или null, если элемента нет.</returns>
        public object this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    for (int i = 0; i < InnerList.Count; i++)
                        if (InnerList[i].Name.Equals(name))
                            return InnerList[i];
                }

                return null;
            }
            // The indexer is read-only; any assignment throws.
            set => throw new NotSupportedException(Strings.NotSupported);
        }

        /// <summary>
        /// Возвращает <see cref="IParameterDescriptor"/> по идентификатору параметра
        /// </summary>
        public IParameterDescriptor this[Guid id]
        {
            // Returns null when no descriptor has the id, and the first match when several share
            // it.
            get => new List<IParameterDescriptor>(InnerList).Find(item => item.ParameterID == id);
        }

        #endregion
    }
}

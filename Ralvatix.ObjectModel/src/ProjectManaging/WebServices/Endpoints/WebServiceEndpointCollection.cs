using Ralvatix.ObjectModel.ProjectManaging.WebServices;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints
{
    /// <summary>
    /// Коллекция конечных подключений для веб-сервисов
    /// </summary>
    [TypeConverter(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors.WebEndpointsConverter))]
    [Editor(typeof(Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors.WebEndpointsEditor), typeof(UITypeEditor))]
    public sealed class WebServiceEndpointCollection : OwnedCollection<WebServiceEndpoint, SingleThreadSynchronizer, WebService>, IWebServiceEndpointCollection, INamedItemCollection, IReorderingCollection, IDirtyState, INotifyWebEditorChanged, IDisposable
    {
        /// <summary>
        /// Флаг, указывающий, что в коллекции есть несохраненные изменения
        /// </summary>
        public bool m_IsDirty;
        /// <summary>
        /// Конструктор коллекции
        /// </summary>
        /// <param name="owner">Владелец коллекции</param>
        /// <param name="items">Ссылка на базовый список, в который мы заворачиваем</param>
        public WebServiceEndpointCollection(WebService owner, IList<WebServiceEndpoint> items)
            : base(owner, items)
        {
            // Owner must be non-null because every endpoint is re-pointed at it and later steps
            // call back into it for undo policy and change notifications.
            Constraints.ParameterNotNull(owner, "owner");

            // Endpoints already in the wrapped list get the owner and the change subscription
            // here; items added later are subscribed in InsertItem instead, so both paths are
            // needed for every item to report property changes.
            ForEach(ep =>
            {
                ep.Owner = owner;
                ep.PropertyChanged += OnEndpointsPropertiesChanged;
            });
        }

        /// <summary>
        /// Указывает, что в данный момент коллекция содержит несохраненные изменения
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // The collection counts as dirty if its own flag is set or if any single endpoint
                // is dirty, so an edit inside one endpoint marks the whole collection unsaved.
                if (m_IsDirty)
                    return true;

                return InnerList.Any(item => item.IsDirty);
            }
            set
            {
                m_IsDirty = value;
                
                // Setting true only raises the collection flag and leaves endpoints alone; only
                // clearing it is pushed down to every endpoint, otherwise the getter would still
                // report dirty from a child.
                if (m_IsDirty)
                    return;

                foreach (var item in InnerList)
                {
                    item.IsDirty = m_IsDirty;
                }
            }
        }

        /// <summary>
        /// Получает или устанавливает элемент по его имени
        /// </summary>
        /// <param name="name">Наименование элемента</param>
        /// <returns>Элемент с указанным именем либо null</returns>
        object INamedItemCollection.this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Uses Equals on each item's Name, so an endpoint with a null Name throws here
                    // instead of being skipped; the result is null when no name matches.
                    return InnerList.FirstOrDefault(item => item.Name.Equals(name));
                }
            }
            set
            {
                using (new Lock(Synchronizer))
                {
                    // The lookup runs on a copy of the inner list so FindIndex from List can be
                    // used.
                    var oldItem = new List<WebServiceEndpoint>(InnerList);
                    int index = oldItem.FindIndex(item => item.Name.Equals(name));

                    // Assigning to a name that does not exist does nothing; it never adds a new
                    // endpoint.
                    if (index > -1)
                    {
                        // Goes through SetItem so the replacement is undoable and raises the same
                        // notifications as an index assignment.
                        SetItem(index, (WebServiceEndpoint)value);
                    }
                }
            }
        }

        /// <summary>
        /// Индексатор по имени конечной точки
        /// </summary>
        public WebServiceEndpoint this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Unlike the explicit indexer, this getter compares with ==, so a null Name
                    // matches a null argument instead of throwing.
                    return InnerList.FirstOrDefault(item => item.Name == name);
                }
            }
            set
            {
                using (new Lock(Synchronizer))
                {
                    var oldItem = new List<WebServiceEndpoint>(InnerList);
                    int index = oldItem.FindIndex(item => item.Name.Equals(name));
                    if (index > -1)
                    {
                        SetItem(index, value);
                    }
                }
            }
        }

        /// <summary>
        /// Событие, оповещающее об изменениях
        /// </summary>
        [field: NonSerialized]
        [Browsable(false)]
        public event CollectionChangeEventHandler CollectionChanged;

        /// <summary>
        /// Событие, оповещающее об изменениях в коллекции или об изменениях свойств элементов коллекции
        /// </summary>
        [field: NonSerialized]
        [Browsable(false)]
        public event PropertyChangedEventHandler CollectionAndPropertiesChanged;

        /// <summary>
        /// Генерирует событие изменения коллекции
        /// </summary>
        /// <param name="action"></param>
        /// <param name="element"></param>
        private void NotifyCollectionChanged(CollectionChangeAction action, WebServiceEndpoint element)
        {
            // Any structural change marks the collection dirty before listeners run, so handlers
            // already see IsDirty as true.
            m_IsDirty = true;

            if (this.CollectionChanged != null)
                this.CollectionChanged(this, new CollectionChangeEventArgs(action, element));

            this.NotifyCollectionAndPropertiesChanged();
        }

        /// <summary>
        /// Уведомляет об изменениях в коллекции
        /// </summary>
        private void NotifyCollectionAndPropertiesChanged()
        {
            if (this.CollectionAndPropertiesChanged != null)
                this.CollectionAndPropertiesChanged(this, new PropertyChangedEventArgs(String.Empty));
        }

        /// <summary>
        /// Вызывается в ответ на событие изменения свойства конечного подключения
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        private void OnEndpointsPropertiesChanged(object item, PropertyChangedEventArgs e)
        {
            this.NotifyCollectionAndPropertiesChanged();
            // Endpoint property edits are forwarded to the owning web service as well, again with
            // an empty property name.
            Owner.OnEndpointsPropertyChanged(item, new PropertyChangedEventArgs(String.Empty));
        }

        /// <summary>
        /// Событие, оповещающее об окончании редактирования коллекции в редакторе
        /// </summary>
        [field: NonSerialized]
        [Browsable(false)]
        public event WebEditorChangedEventHandler WebEditorChanged;

        /// <summary>
        /// Вызывает событие - уведомление об изменениях
        /// </summary>
        /// <param name="bCommit">Сохранить ли внесенные изменения в объект</param>
        public void NotifyWebEditorChanged(bool bCommit)
        {
            WebEditorChangedEventHandler eventHandler = WebEditorChanged;

            if (eventHandler != null)
            {
                // The handler is copied to a local first so a subscriber leaving between the null
                // check and the call cannot cause a null reference.
                eventHandler(this, new WebEditorChangedEventArgs(bCommit));
            }
        }

        /// <summary>
        /// Вызывается редактором
        /// </summary>
        /// <param name="bCommitChanges">Применить ли внесенные изменения</param>
        public void NotifyFromEditor(bool bCommitChanges)
        {
            NotifyWebEditorChanged(bCommitChanges);
        }

        /// <summary>
        /// Находит конечного подключение по его имени
        /// </summary>
        /// <param name="name">Имя искомого конечного подключения</param>
        /// <returns>Индекс конечного подключения в коллекции если найден, иначе -1</returns>
        public int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                List<WebServiceEndpoint> list = new List<WebServiceEndpoint>(base.InnerList);
                return list.FindIndex(item => item.Name.Equals(name));
            }
        }

        /// <summary>
        /// Получает имя конечного подключения по его индексу
        /// </summary>
        /// <param name="index">Индекс искомого конечного подключения в коллекции</param>
        /// <returns>имя конечного подключения</returns>
        public string NameByIndex(int index)
        {
            using (new Lock(Synchronizer))
            {
                // No range check is made; an index outside the list throws from the inner list.
                return base.InnerList[index].Name;
            }
        }

        /// <summary>
        /// Перемещает элемент вверх
        /// </summary>
        /// <param name="index">Индекс перемещаемого элемента</param>
        public void MoveUp(int index)
        {
            // The lock is taken before the undo helper runs so the check, the move and the record
            // happen as one step.
            Lock _sync = new Lock(Synchronizer);

            try
            {
                UndoRedoHelper.ReorderingUndoCollection<WebServiceEndpoint>(index, this, true, Owner.UndoPolicy,
                       (WebServiceEndpoint changedItem, WebServiceEndpoint newItem) =>
                       {
                           // The read-only check runs inside the "before" callback so a read-only
                           // collection or owner throws before anything is moved or recorded.
                           Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                           Owner.OnEndpointsCollectionChanging(changedItem, CollectionChangeAction.Refresh);
                       },
                       (WebServiceEndpoint changedItem, WebServiceEndpoint newItem) =>
                       {
                           // The lock is released before notifications so handlers that read back
                           // into the collection do not run while it is held; the finally block
                           // disposes it again, so Lock disposal must tolerate a second call.
                           _sync.Dispose();
                           NotifyCollectionChanged(CollectionChangeAction.Refresh, changedItem);
                           Owner.OnEndpointsCollectionChanged(changedItem, CollectionChangeAction.Refresh);
                       }
                   );

            }
            catch (Exception e)
            {
                // Errors are logged and rethrown unchanged, so callers still see the original
                // exception.
                Log.TraceError(Log.System, e);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Перемещает элемент вниз
        /// </summary>
        /// <param name="index">Индекс перемещаемого элемента</param>
        public void MoveDown(int index)
        {
            Lock _sync = new Lock(Synchronizer);

            try
            {
                // Same sequence as MoveUp; the false argument selects the downward direction.
                UndoRedoHelper.ReorderingUndoCollection<WebServiceEndpoint>(index, this, false, Owner.UndoPolicy,
                       (WebServiceEndpoint changedItem, WebServiceEndpoint newItem) =>
                       {
                           Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                           Owner.OnEndpointsCollectionChanging(changedItem, CollectionChangeAction.Refresh);
                       },
                       (WebServiceEndpoint changedItem, WebServiceEndpoint newItem) =>
                       {
                           _sync.Dispose();
                           NotifyCollectionChanged(CollectionChangeAction.Refresh, changedItem);
                           Owner.OnEndpointsCollectionChanged(changedItem, CollectionChangeAction.Refresh);
                       }
                   );

            }
            catch (Exception e)
            {
                Log.TraceError(Log.System, e);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Добавляет набор конечных подключений одним шагом отмены; индекс -1 означает добавление в конец
        /// </summary>
        /// <param name="index">Индекс, с которого вставляются элементы</param>
        /// <param name="items">Добавляемые элементы</param>
        public void InsertRangeItems(int index, IEnumerable<WebServiceEndpoint> items)
        {
            UndoRedoHelper.InsertRangeUndoCollection(index, items, this, Owner.UndoPolicy,
                () => Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly),
                (i, item) => Insert(i < 0 ? Count : i, item),
                () => { });
        }

        /// <summary>
        /// Добавляет конечное подключение в коллекцию
        /// </summary>
        /// <param name="index">Индекс добавляемого элемента</param>
        /// <param name="item">Добавляемый элемент</param>
        protected override void InsertItem(int index, WebServiceEndpoint item)
        {
            Lock _sync = new Lock(Synchronizer);

            try
            {
                UndoRedoHelper.InsertUndoCollection<WebServiceEndpoint>(index, item, this, Owner.UndoPolicy,
                   () =>
                   {
                       Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                       // A duplicate name is rejected before the owner is told about the change,
                       // keeping names unique within the collection.
                       Constraints.CheckNameNotExist(item.Name, this, "item");
                       Owner.OnEndpointsCollectionChanging(item, CollectionChangeAction.Add);
                   },
                   (WebServiceEndpoint newItem) =>
                   {
                       // The item is stored before notifications so handlers see it in the list;
                       // the subscription is added last, after the owner has handled the add.
                       base.InsertItem(index, newItem);
                       _sync.Dispose();
                       NotifyCollectionChanged(CollectionChangeAction.Add, newItem);
                       Owner.OnEndpointsCollectionChanged(newItem, CollectionChangeAction.Add);
                       newItem.PropertyChanged += OnEndpointsPropertiesChanged;
                   }
               );

            }
            catch (Exception e)
            {
                Log.TraceError(Log.System, e);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Изменяет конечное подключение в коллекции
        /// </summary>
        /// <param name="index">Индекс изменяемого элемента</param>
        /// <param name="item">Новый элемент</param>
        protected override void SetItem(int index, WebServiceEndpoint item)
        {
            Lock _sync = new Lock(Synchronizer);

            try
            {
                UndoRedoHelper.SetUndoCollection<WebServiceEndpoint>(index, item, true, this, Owner.UndoPolicy,
                       (WebServiceEndpoint oldItem, WebServiceEndpoint newItem) =>
                       {
                           Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                           Owner.OnEndpointsCollectionChanging(oldItem, CollectionChangeAction.Refresh);
                       },
                       (WebServiceEndpoint oldItem, WebServiceEndpoint newItem) =>
                       {
                           // Notifications carry the old item rather than the new one. The
                           // replaced endpoint loses its PropertyChanged subscription and the new
                           // one is subscribed here.
                           base.SetItem(index, newItem);
                           _sync.Dispose();
                           NotifyCollectionChanged(CollectionChangeAction.Refresh, oldItem);
                           Owner.OnEndpointsCollectionChanged(oldItem, CollectionChangeAction.Refresh);
                           oldItem.PropertyChanged -= OnEndpointsPropertiesChanged;
                           newItem.PropertyChanged += OnEndpointsPropertiesChanged;
                       }
                   );

            }
            catch (Exception e)
            {
                Log.TraceError(Log.System, e);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Удаляет конечное подключение из коллекции
        /// </summary>
        /// <param name="index">Индекс удаляемого элемента</param>
        protected override void RemoveItem(int index)
        {
            Lock _sync = new Lock(Synchronizer);

            try
            {
                UndoRedoHelper.RemoveUndoCollection<WebServiceEndpoint>(index, this, Owner.UndoPolicy,
                       (WebServiceEndpoint oldItem) =>
                       {
                           Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                           Owner.OnEndpointsCollectionChanging(oldItem, CollectionChangeAction.Remove);
                       },
                       (WebServiceEndpoint oldItem) =>
                       {
                           // The item is removed and listeners notified before unsubscribing, so
                           // the collection stops hearing from the endpoint only after the removal
                           // has been reported.
                           base.RemoveItem(index);
                           _sync.Dispose();
                           NotifyCollectionChanged(CollectionChangeAction.Remove, oldItem);
                           Owner.OnEndpointsCollectionChanged(oldItem, CollectionChangeAction.Remove);
                           oldItem.PropertyChanged -= OnEndpointsPropertiesChanged;
                       }
                   );

            }
            catch (Exception e)
            {
                Log.TraceError(Log.System, e);
                throw;
            }
            finally
            {
                _sync.Dispose();
            }
        }

        /// <summary>
        /// Освобождает внутренние ресурсы, используемые коллекцией
        /// </summary>
        public void Dispose()
        {
            // Only unsubscribes from endpoint events; the endpoints themselves are not disposed
            // and stay in the list.
            ForEach(ep =>
            {
                ep.PropertyChanged -= OnEndpointsPropertiesChanged;
            });
        }

        /// <summary>
        /// Выполняет действие над каждым конечным подключением в коллекции
        /// </summary>
        /// <param name="action">Действие над конечным подключением</param>
        public void ForEach(Action<WebServiceEndpoint> action)
        {
            // Iterates over a snapshot array, so the action may add or remove endpoints without
            // breaking the loop.
            WebServiceEndpoint[] foundEndpoints = ToArray();
            foreach (WebServiceEndpoint endpoint in foundEndpoints)
            {
                action(endpoint);
            }
        }

        /// <summary>
        /// Ищет первое подходящее конечное подключение коллекции 
        /// </summary>
        /// <param name="predicate">Предикат для поиска</param>
        /// <returns>Если не найден то null</returns>
        public WebServiceEndpoint Find(Predicate<WebServiceEndpoint> predicate)
        {
            WebServiceEndpoint[] foundEndpoints = ToArray();
            // Searches a snapshot; returns null when nothing matches or the collection is empty.
            return foundEndpoints.FirstOrDefault(wsItem => predicate(wsItem));
        }

        /// <summary>
        /// Создает уникальное имя на основе базового имени
        /// </summary>
        /// <param name="baseName">Имя на основе которого создается уникальное имя</param>
        /// <returns>Строка, содержащая сгенерированное уникальное имя</returns>
        public string CreateName(string baseName)
        {
            // Builds the name list from current endpoints and lets CreateUniqueName derive a name
            // not already in it from baseName.
            return ArrayUtilities.CreateUniqueName(new List<WebServiceEndpoint>(this.InnerList).ConvertAll<string>(item => { return item.Name; }), baseName);
        }

        /// <summary>
        /// Проверяет есть ли уже имя в коллекции
        /// </summary>
        /// <param name="name">Проверяемое имя</param>
        /// <returns>true если есть иначе false</returns>
        public bool ContainsName(string name)
        {
            // Uses Equals on each Name, so the comparison is case-sensitive and a null Name
            // throws.
            return new List<WebServiceEndpoint>(InnerList).Exists(item => item.Name.Equals(name));
        }
    }



}

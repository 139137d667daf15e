namespace Ralvatix.ObjectModel.Binding
{
    using System.Collections.Generic;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Utilities;
    using System.Diagnostics;
    using Ralvatix.Tools.Logging;
    using Ralvatix.ObjectModel.Resources;
    using System;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Trees;

    /// <summary>
    /// Класс позволяет избежать повторного кода в менеджерах привязок.
    /// </summary>
    internal class NotificationBindManager : ProjectItemBoundObject, INotificationBindService
    {
        #region Закрытые поля

        /// <summary>
        /// Список связанных значений данного связывателя.
        /// </summary>
        private readonly List<NotificationBoundValue> m_boundValues = new List<NotificationBoundValue>();

        /// <summary>
        /// Список деревьев, события которых нужно отслеживать.
        /// </summary>
        private readonly List<TaggedObjectTree> m_treesToListen = new List<TaggedObjectTree>();

        #endregion

        #region Конструктор/Деструктор

        /// <summary>
        /// Устанавливает значения по умолчанию для экземпляра класса.
        /// </summary>
        public NotificationBindManager()
            : base(false)
        {
        }

        #endregion

        #region Закрытые, открытые и защищённые методы

        /// <summary>
        /// "Регистрирует" связыватель в менеджере привязок.
        /// </summary>
        /// <param name="binder">Связыватель, регистрация которого просится в менеджере привязок.</param>
        /// <param name="context">Сервис связывания получается относительно этого контекста.</param>
        /// <returns>
        /// Для наследников сервисов, которые просят создания связанных значений -
        /// неудавшаяся регистрация представляется значением <b>null</b>, а успешная -
        /// экземпляром наследника класса <see cref="BoundValue"/>.
        /// </returns>
        public virtual BoundValue RegisterBinder(ObjectBinder binder, object context)
        {
            Constraints.CheckNotNull(binder, "binder");
            Constraints.CheckNotNull(context, "context");

            // Binders whose locator is not a NotificationLocator are silently refused with null.
            NotificationLocator locator = binder.Locator as NotificationLocator;
            if (locator == null)
            {
                return null;
            }

            ObjectTreeNode objectTreeNode = locator.ObjectLocator.Find(context) as ObjectTreeNode;
            if (objectTreeNode == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(
                        TraceEventType.Warning, 0,
                        StringUtilities.Format(
                            Strings.AttributeNotFound, locator.SavedHintPath,
                            locator.NotificationName, locator.NotificationName));
                }

                return null;
            }

            // A node with no tree is treated as a deleted object: a warning is logged and no
            // binding is made.
            if (objectTreeNode.Tree == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format(Strings.ReferenceToDeletedObject,
                            locator.SavedHintPath, locator.NotificationName, locator.NotificationName));
                }

                return null;
            }

            // The tree is subscribed before the bound value exists; a duplicate tree is ignored,
            // so each tree is subscribed once.
            this.AddTaggedObjectTreeToListen((TaggedObjectTree)objectTreeNode.Tree);

            NotificationBoundValue boundValue = new NotificationBoundValue(binder, locator.NotificationName, objectTreeNode as ITaggedObjectTreeNode);

            IProjectItem projectItem = ProjectItem;
            // With no project item or in design mode the value stays inactive;
            // OnDesignModeChanging activates it later.
            if ((projectItem != null) && (!projectItem.IsDesignMode))
            {
                boundValue.Activate();
            }

            this.AddNotificationBoundValue(boundValue);
            return boundValue;
        }

        /// <summary>
        /// "Разрегистрирует" связыватель в менеджере привязок.
        /// </summary>
        /// <param name="binder">Связыватель, разрегистрация которого просится в менеджере привязок.</param>
        public virtual void UnregisterBinder(ObjectBinder binder)
        {
            // Only the first bound value with this binder is removed; the loop returns right
            // after.
            lock (this.SyncRoot)
            {
                for (int i = 0; i < this.m_boundValues.Count; i++)
                {
                    NotificationBoundValue boundValue = this.m_boundValues[i];
                    if (boundValue.Binder == binder)
                    {
                        // As in RegisterBinder, a missing project item means the value is inactive.
                        IProjectItem projectItem = ProjectItem;
                        if ((projectItem != null) && (!projectItem.IsDesignMode))
                        {
                            boundValue.Deactivate();
                        }

                        this.RemoveNotificationBoundValue(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет дерево объекта, на оповещение которого
        /// осуществляется привязка.
        /// </summary>
        /// <param name="tree">Дерево объекта, на оповещение которого
        /// осуществляется привязка.</param>
        protected void AddTaggedObjectTreeToListen(TaggedObjectTree tree)
        {
            Constraints.CheckNotNull(tree, "tree");
            lock (this.SyncRoot)
            {
                // The Contains check keeps a tree from being subscribed twice, which would fire
                // the reload handlers twice.
                if (!this.m_treesToListen.Contains(tree))
                {
                    this.m_treesToListen.Add(tree);
                    tree.TaggedObjectReloading += this.OnTaggedObjectReloading;
                    tree.TaggedObjectReloaded += this.OnTaggedObjectReloaded;
                }
            }
        }

        protected override void OnDesignModeChanging(Ralvatix.ObjectModel.ProjectManaging.ProjectItemState state)
        {
            if (state == ProjectItemState.Binding)
            {
                lock (this.SyncRoot)
                {
                    // Entering the Binding state activates every registered value, including those
                    // added while in design mode.
                    for (int i = 0; i < this.m_boundValues.Count; i++)
                    {
                        this.m_boundValues[i].Activate();
                    }
                }
            }
            else if (state == ProjectItemState.Stopping)
            {
                lock (this.SyncRoot)
                {
                    for (int i = 0; i < this.m_boundValues.Count; i++)
                    {
                        this.m_boundValues[i].Deactivate();
                    }

                    // Handlers are detached before the lists are cleared; clearing first would
                    // leave trees holding references to this manager.
                    foreach (TaggedObjectTree tree in this.m_treesToListen)
                    {
                        tree.TaggedObjectReloading -= this.OnTaggedObjectReloading;
                        tree.TaggedObjectReloaded -= this.OnTaggedObjectReloaded;
                    }

                    //
                    // Приходиться очищать признак тег объекта пришел
                    // так как когда пересоздаем привязки удаляем объект,
                    // тег которого привязан.При этом связанные значения привязки к пропавшему,
                    // удаляем, а вот когда объект заново появляется(в случае пересборки и дока с описанием),
                    // добавляем в список того, чего не нужно, а там наоборот: удаляем то,
                    // что нужно, поэтому и приходиться очищать.

                    this.m_boundValues.Clear();
                    // After NotBound every binding must be registered again; nothing is kept
                    // between bind cycles.
                    this.m_treesToListen.Clear();
                }
            }

            base.OnDesignModeChanging(state);
        }

        /// <summary>
        /// Обрабатывает событие начала пересоздания объекта в дереве.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        protected void OnTaggedObjectReloading(object sender, TaggedObjectEventArgs e)
        {
            lock (this.SyncRoot)
            {
                for (int i = 0; i < this.m_boundValues.Count; i++)
                {
                    NotificationBoundValue boundValue = this.m_boundValues[i];
                    // Nodes are compared by reference, so only values bound to the very node being
                    // rebuilt are deactivated.
                    if (boundValue.Node == e.Node)
                    {
                        boundValue.Deactivate();
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет новое связанное значение в список.
        /// </summary>
        /// <param name="value"> Связанное значение.</param>
        protected void AddNotificationBoundValue(NotificationBoundValue value)
        {
            lock (this.SyncRoot)
            {
                m_boundValues.Add(value);
            }
        }

        /// <summary>
        /// Обрабатывает событие завершения пересоздания объекта в дереве.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        protected void OnTaggedObjectReloaded(object sender, TaggedObjectEventArgs e)
        {
            lock (this.SyncRoot)
            {
                for (int i = 0; i < this.m_boundValues.Count; i++)
                {
                    NotificationBoundValue boundValue = this.m_boundValues[i];
                    if (boundValue.Node == e.Node)
                    {
                        // Reactivation happens after the rebuild so the bound value subscribes to
                        // the new stored object's notification.
                        boundValue.Activate();
                    }
                }
            }
        }

        /// <summary>
        /// Удаляет связанное значение из списка по указанному индексу.
        /// </summary>
        /// <param name="position">Позиция связанного значения  в списке.</param>
        protected void RemoveNotificationBoundValue(int position)
        {
            // No lock is taken here; the only shown caller, UnregisterBinder, already holds
            // SyncRoot.
            this.m_boundValues.RemoveAt(position);
        }

        #endregion
    }
}

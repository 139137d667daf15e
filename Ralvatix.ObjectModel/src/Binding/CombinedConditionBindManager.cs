/*
 * Binds combined alarm-condition values to object tree nodes and switches them on and off with the
 * owning project item's mode. RegisterBinder resolves the owner node from the binder's locator and
 * asks that node's ICombinedConditionService for the alarm condition locators. It wraps them in a
 * CombinedConditionBoundValue, activates it outside design mode and stores it. The owner node's
 * tree is subscribed once, so reload events deactivate and then reactivate the values of the
 * reloaded node. Entering Binding activates all stored values; Stopping deactivates them,
 * unsubscribes from the trees and empties both lists, all under SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{

    /// <summary>
    /// Менеджер привязок сводного сигнального состояния
    /// </summary>
    class CombinedConditionBindManager : ProjectItemBoundObject, ICombinedConditionBindServiceBase
    {
        #region Fields

        /// <summary>
        /// Коллекция связанных значений
        /// </summary>
        private readonly List<CombinedConditionBoundValue> m_boundValues = new List<CombinedConditionBoundValue>();

        /// <summary>
        /// Коллекция деревьев
        /// </summary>
        private readonly List<Ralvatix.ObjectModel.Trees.TaggedObjectTree> m_treesToListen = new List<ObjectModel.Trees.TaggedObjectTree>();

        #endregion

        #region Constructors

        /// <summary>
        /// Создает экземпляр <see cref="CombinedConditionBindManager"/>
        /// </summary>
        public CombinedConditionBindManager()
            : base(false)
        {
        }

        #endregion

        #region Methods

        #region IBindService Members

        /// <summary>
        /// Регистрация привязки реквизита
        /// </summary>
        /// <param name="binder">Менеджер привязки реквизита</param>
        /// <param name="context">Контекст привязкии</param>
        /// <param name="property">Название привязываемого реквизита</param>
        /// <returns>Привязанный реквизит или NULL если реквизит не найден в контексте</returns>
        public virtual BoundValue RegisterBinder(CombinedConditionBinder binder, Object context, string property)
        {
            // A null binder throws here, before its locator is read.
            Constraints.CheckNotNull(binder, "binder");

            // The cast assumes the binder carries a CombinedConditionLocator; any other locator
            // type throws InvalidCastException, while the owner locator inside it is what the
            // lookups below run.
            CombinedConditionLocator combinedLocator = (CombinedConditionLocator)binder.Locator;
            Locator treeNodeLocator = combinedLocator.OwnerLocator;
            // This first lookup uses the owner locator exactly as stored; if nothing is found,
            // registration ends with a warning and a null result instead of an exception.
            Object locatorOwner = treeNodeLocator.Find(context);

            if (locatorOwner == null)
            {
                // The switch is checked first so the message is formatted only when warnings are
                // actually traced.
                if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ObjectNotFound, treeNodeLocator.SavedHintPath));
                }
                return null;
            }

            // For a tree-node locator the second lookup goes through its BaseLocator, so the node
            // is resolved by the underlying locator rather than the wrapper.
            IObjectTreeNodeLocator objectTreeNodeLocator = treeNodeLocator as IObjectTreeNodeLocator;

            if (objectTreeNodeLocator != null)
            {
                treeNodeLocator = objectTreeNodeLocator.BaseLocator;
            }

            // The found object must be an ObjectTreeNode; any other type counts as not found and
            // returns null.
            ObjectTreeNode ownerNode = treeNodeLocator.Find(context) as ObjectTreeNode;

            if (ownerNode == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ObjectNotFound, treeNodeLocator.SavedHintPath));
                }
                return null;
            }

            // A node that is not in a tree cannot be watched for reloads, so it is not bound.
            if (ownerNode.Tree == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        StringUtilities.Format(Ralvatix.ObjectModel.Resources.Strings.ObjectNotFound, treeNodeLocator.SavedHintPath));
                }
                return null;
            }

            // Надо обрабатывать закрытие дерева
            AddTaggedObjectTreeToListen((ObjectModel.Trees.TaggedObjectTree) ownerNode.Tree);

            // Unlike the lookups above, a missing service throws; the tree has already been
            // subscribed at this point and stays subscribed.
            ICombinedConditionService service = ownerNode.GetService(typeof(ICombinedConditionService)) as ICombinedConditionService;
            if (service == null)
            {
                throw new ArgumentException(string.Format(Ralvatix.ObjectModel.Resources.Strings.ServiceNotFound, "ICombinedConditionService"));
            }

            // Получение ссылки на контекст, в котором осуществляется выполнение локатора
            ObjectTreeNode contextNode = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), context);

            // The locator list depends on both the adjusted context node and the combined locator,
            // so the same binder can yield different conditions in different contexts.
            IList<AlarmConditionLocator> conditionLocators = service.GetConditionLocators(contextNode, combinedLocator);

            // создание нового экземпляра класса для работы с привязками
            CombinedConditionBoundValue value = new CombinedConditionBoundValue(binder,
                ownerNode as ObjectModel.Trees.ITaggedObjectTreeNode, contextNode as ObjectModel.Trees.ITaggedObjectTreeNode, conditionLocators);

            // This is the same lock OnDesignModeChanging and the reload handlers take, so the
            // design-mode check and the add do not interleave with their loops over m_boundValues.
            lock (SyncRoot)
            {
                IProjectItem item = ProjectItem;

                // активация привязки
                if (item != null && !item.IsDesignMode)
                {
                    // In design mode the value is stored inactive and is activated later when the
                    // state changes to Binding.
                    value.Activate();
                }

                // Добавление нового значения в массив
                AddConditionBoundValue(value);
            }

            // The value is returned whether or not it was activated.
            return value;
        }

        /// <summary>
        /// Отмена регистрации привязки реквизита
        /// </summary>
        /// <param name="binder">Менеджер привязки реквизита</param>
        public virtual void UnregisterBinder(ObjectBinder binder)
        {
            // The search compares Binder by reference and removes only the first matching value.
            lock (SyncRoot)
            {
                for (int i = 0; i < m_boundValues.Count; i++)
                {
                    // Получение очередного значения
                    CombinedConditionBoundValue value = m_boundValues[i];

                    if (value.Binder == binder)
                    {
                        // Проверяем, находится ли объект в режиме проектирования
                        if (this.ProjectItem != null && !this.ProjectItem.IsDesignMode)
                        {
                            // Deactivation follows the same rule as activation in RegisterBinder:
                            // only outside design mode.
                            value.Deactivate();
                        }

                        // Removing by index inside the loop works because the method returns right
                        // after, so the shifted indexes are never used.
                        RemoveAttributeBoundValue(i);
                        return;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Добавляет дерево в список отслеживаемых.
        /// </summary>
        /// <param name="tree">Добавляемое дерево</param>
        protected void AddTaggedObjectTreeToListen(ObjectModel.Trees.TaggedObjectTree tree)
        {
            // A null tree throws before the lock is taken.
            Constraints.CheckNotNull(tree, "tree");

            lock (SyncRoot)
            {
                // если уже содержит, то ничего не делаем
                if (m_treesToListen.Contains(tree))
                {
                    return;
                }

                // добавляем в отслеживаемые
                m_treesToListen.Add(tree);
                // Both handlers stay attached until the state changes to Stopping.
                tree.TaggedObjectReloading += OnTaggedObjectReloading;
                tree.TaggedObjectReloaded += OnTaggedObjectReloaded;
            }
        }

        /// <summary>
        /// Изменение режима
        /// </summary>
        /// <param name="state">Состояние проекта</param>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // Объект стал в режим запуска проекта
            if (state == ProjectItemState.Binding)
            {
                // Entering Binding activates every stored value, including those registered while
                // in design mode.
                lock (SyncRoot)
                {
                    foreach (CombinedConditionBoundValue value in m_boundValues)
                    {
                        value.Activate();
                    }
                }
            }

            // Объект вернулся в режим дизайна
            if (state == ProjectItemState.Stopping)
            {
                // Stopping deactivates the values, detaches the reload handlers and clears both
                // lists, so binders must register again to be bound in the next run.
                lock (SyncRoot)
                {
                    // Отменяем регистрацию объекта
                    foreach (CombinedConditionBoundValue value in m_boundValues)
                    {
                        value.Deactivate();
                    }

                    foreach (TaggedObjectTree tree in m_treesToListen)
                    {
                        tree.TaggedObjectReloading -= OnTaggedObjectReloading;
                        tree.TaggedObjectReloaded -= OnTaggedObjectReloaded;
                    }

                    m_boundValues.Clear();
                    m_treesToListen.Clear();
                }
            }

            // Изменим свойства у базового класса
            base.OnDesignModeChanging(state);
        }

        /// <summary>
        /// Событие перезагрузки "роднительского" объекта
        /// </summary>
        /// <param name="sender">объект, посылающий сообщение</param>
        /// <param name="e">Параметры события</param>
        protected void OnTaggedObjectReloading(object sender, TaggedObjectEventArgs e)
        {
            lock (SyncRoot)
            {
                // Only values whose OwnerNode is the reloading node are deactivated, and this
                // happens without checking design mode.
                foreach (CombinedConditionBoundValue value in from value in m_boundValues
                                                              where value.OwnerNode == e.Node
                                                              select value)
                {
                    value.Deactivate();
                }
            }
        }

        /// <summary>
        /// Событие перезагрузки "роднительского" объекта
        /// </summary>
        /// <param name="sender">объект, посылающий сообщение</param>
        /// <param name="e">Параметры события</param>
        protected void OnTaggedObjectReloaded(object sender, TaggedObjectEventArgs e)
        {
            lock (SyncRoot)
            {
                // The ProjectItem check sits inside the filter, so it is evaluated per value; in
                // design mode nothing is reactivated.
                foreach (CombinedConditionBoundValue value in from value in m_boundValues
                                                              where value.OwnerNode == e.Node && ProjectItem != null && !ProjectItem.IsDesignMode
                                                              select value)
                {
                    value.Activate();
                }
            }
        }

        /// <summary>
        /// Добавление нового значения в массив связанных значений.
        /// </summary>
        /// <param name="value">Добавляемое значение</param>
        protected void AddConditionBoundValue(CombinedConditionBoundValue value)
        {
            // When called from RegisterBinder the lock is already held; Monitor locks are
            // reentrant, so this does not block.
            lock (SyncRoot)
            {
                m_boundValues.Add(value);
            }
        }

        /// <summary>
        /// Удаление значения из массива связанных
        /// </summary>
        /// <param name="position">Позиция на удаление</param>
        protected void RemoveAttributeBoundValue(Int32 position)
        {
            // There is no lock here; the caller must hold SyncRoot, as UnregisterBinder does.
            m_boundValues.RemoveAt(position);
        }

        #endregion
    }
}

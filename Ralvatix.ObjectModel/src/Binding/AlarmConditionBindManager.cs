/*
 * Resolves alarm-condition binders to nodes of a tagged-object tree and keeps the resulting bound
 * values in step with the owning project item's run state and with tree reloads. RegisterBinder
 * finds the node through the binder's AlarmConditionLocator and subscribes once to that node's
 * tree. It then wraps the node in an AlarmConditionBoundValue, activates the value at once if the
 * project item exists and is out of design mode, and stores it. UnregisterBinder, the two reload
 * handlers and the design-mode override all walk the shared list of bound values under SyncRoot.
 * On Binding every stored value is activated; on Stopping all are deactivated, tree subscriptions
 * are dropped and both lists are emptied, so binders must be registered again afterwards.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Alarms;
using System.Diagnostics;
using Ralvatix.Tools.Scripting;


namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Менеджер рег состояний для объекта проекта.
    /// </summary>
    internal class AlarmConditionBindManager : ProjectItemBoundObject, IAlarmConditionBindService, IAttributeBindService
    {
        /// <summary>
        /// Bound values created by RegisterBinder, in registration order; guarded by SyncRoot and
        /// searched linearly by binder or by node.
        /// </summary>
        private readonly List<AlarmConditionBoundValue> m_boundValues = new List<AlarmConditionBoundValue>();
        /// <summary>
        /// Trees whose reload events this manager has subscribed to; each tree is held once so its
        /// handlers are attached only once.
        /// </summary>
        private readonly List<TaggedObjectTree> m_treesToListen = new List<TaggedObjectTree>();

        public AlarmConditionBindManager() : base(false)
        {
        }
        #region IAttributeBindService Members

        /// <summary>
        /// Метод для регистрации состояния.
        /// </summary>
        /// <param name="binder">Состояние для регистрации.</param>
        /// <param name="context">Контекст для поиска. Может быть null.</param>
        /// <returns>Созданное привязанное значение.</returns>
        /// <exception cref="ArgumentNullException"> Входные параметры не могут быть <see langword="null"/></exception>
        public virtual BoundValue RegisterBinder(ObjectBinder binder, object context)
        {
            if (binder == null)
            {
                throw new ArgumentNullException("binder", Strings.ArgumentNull);
            }

            // The cast requires the binder's locator to be an AlarmConditionLocator, or an
            // InvalidCastException is thrown. A null result from Find means nothing was found for
            // this context, which is logged as a warning and yields null instead of a bound value.
            var locator = (AlarmConditionLocator)binder.Locator;
            var node = (ObjectTreeNode)locator.ObjectLocator.Find(context);
            if (node == null)
            {
                // Checking the switch first skips formatting the message when warnings are not
                // traced.
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(TraceEventType.Warning, 0, StringUtilities.Format(Strings.AttributeNotFound,
                        locator.ObjectLocator.SavedHintPath, locator.TagDescriptorName, locator.AlarmConditionName));
                }
                return null;
            }

            // A node that no longer belongs to a tree is treated as a reference to a deleted
            // object: it is logged and null is returned.
            if (node.Tree == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(TraceEventType.Warning, 0,
                                           StringUtilities.Format(Strings.ReferenceToDeletedObject,
                                                                  locator.ObjectLocator.SavedHintPath,
                                                                  locator.TagDescriptorName, locator.AlarmConditionName));
                }
                return null;
            }
            // Subscribing here lets reloads of this tree deactivate and reactivate the new value
            // through OnTaggedObjectReloading and OnTaggedObjectReloaded.
            AddTaggedObjectTreeToListen((TaggedObjectTree)node.Tree);
            // If the node does not implement ITaggedObjectTreeNode, the as-cast gives null and the
            // constructor's CheckNotNull rejects it.
            var value = new AlarmConditionBoundValue(
                binder, 
                locator.TagDescriptorName, 
                locator.AlarmConditionName, 
                node as ITaggedObjectTreeNode);
            var item = ProjectItem;
            // In design mode, or with no project item, the value stays inactive until
            // OnDesignModeChanging receives Binding.
            if (item != null && !item.IsDesignMode)
            {
                value.Activate();
            }
            AddConditionBoundValue(value);
            return value;
        }

        /// <summary>
        /// Метод для отмены регистрации состояния.
        /// </summary>
        /// <param name="binder">Состояние для отмены регистрации.</param>
        public virtual void UnregisterBinder(ObjectBinder binder)
        {
            lock (SyncRoot)
            {
                // Binders are compared by reference; only the first matching value is removed, and
                // an unknown binder leaves the list unchanged.
                for (int i = 0; i < m_boundValues.Count; i++)
                {
                    var bookmark = m_boundValues[i];
                    if (bookmark.Binder == binder)
                    {
                        // Deactivation mirrors RegisterBinder, which activates only outside design
                        // mode.
                        if (ProjectItem != null && !ProjectItem.IsDesignMode)
                        {
                            bookmark.Deactivate();
                        }
                        RemoveAttributeBoundValue(i);
                        return;
                    }
                }
            }
        }
        #endregion

        protected void AddTaggedObjectTreeToListen(TaggedObjectTree tree)
        {
            Constraints.CheckNotNull(tree, "tree");
            lock (SyncRoot)
            {
                // Contains prevents a second subscription, so each reload event reaches the
                // handlers once per tree.
                if (!m_treesToListen.Contains(tree))
                {
                    m_treesToListen.Add(tree);
                    tree.TaggedObjectReloading += OnTaggedObjectReloading;
                    tree.TaggedObjectReloaded += OnTaggedObjectReloaded;
                }
            }
        }

        #region ProjectItemBoundObject overrided Members
        /// <summary>
        /// Метод для обработки переключения режима работы проекта.
        /// </summary>
        /// <param name="state">Текущее состояние проекта.</param>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // Binding activates every stored value, including those registered while in design
            // mode.
            if (state == ProjectItemState.Binding)
            {
                lock (SyncRoot)
                {
                    for (int i = 0; i < m_boundValues.Count; i++)
                    {
                        var bookmark = m_boundValues[i];
                        bookmark.Activate();
                    }
                }
            }
            else if (ProjectItemState.Stopping == state)
            {
                lock (SyncRoot)
                {
                    for (int i = 0; i < m_boundValues.Count; i++)
                    {
                        var bookmark = m_boundValues[i];
                        bookmark.Deactivate();
                    }
                    // Handlers are detached from every tree before the lists are cleared, so no
                    // reload event reaches this manager after stopping.
                    foreach (var tree in m_treesToListen)
                    {
                        tree.TaggedObjectReloading -= OnTaggedObjectReloading;
                        tree.TaggedObjectReloaded -= OnTaggedObjectReloaded;
                    }
                    m_boundValues.Clear();
                    m_treesToListen.Clear();
                }
            }
            // The base handler runs after this class's own handling, for every state.
            base.OnDesignModeChanging(state);
        }

        #endregion

        /// <summary>
        /// Deactivates every bound value whose node is the reloading node (reference equality);
        /// values on other nodes are untouched. Deactivation here is unconditional, unlike the
        /// activation in OnTaggedObjectReloaded.
        /// </summary>
        protected void OnTaggedObjectReloading(object sender, TaggedObjectEventArgs e)
        {
            lock (SyncRoot)
            {
                for (int i = 0; i < m_boundValues.Count; i++)
                {
                    var bookmark = m_boundValues[i];
                    var attribute = e.Node;
                    if (bookmark.Node == attribute)
                    {
                        bookmark.Deactivate();
                    }
                }
            }
        }

        /// <summary>
        /// Reactivates the matching values only when the project item exists and is out of design
        /// mode.
        /// </summary>
        protected void OnTaggedObjectReloaded(object sender, TaggedObjectEventArgs e)
        {
            lock (SyncRoot)
            {
                for (int i = 0; i < m_boundValues.Count; i++)
                {
                    var bookmark = m_boundValues[i];
                    var attribute = e.Node;
                    if (bookmark.Node == attribute && ProjectItem != null && !ProjectItem.IsDesignMode)
                    {
                        bookmark.Activate();
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет переданное привязанное состояние в коллекцию.
        /// </summary>
        /// <param name="value">Привязанное состояние.</param>
        protected void AddConditionBoundValue(AlarmConditionBoundValue value)
        {
            lock (SyncRoot)
            {
                m_boundValues.Add(value);
            }
        }

        /// <summary>
        /// Удаляет привязанное состояние по его номеру в коллекции.
        /// </summary>
        /// <param name="position">Номер состояния.</param>
        protected void RemoveAttributeBoundValue(int position)
        {
            // Takes no lock of its own; the caller must hold SyncRoot, as UnregisterBinder does,
            // and position must be a valid index.
            m_boundValues.RemoveAt(position);
        }
    }
}

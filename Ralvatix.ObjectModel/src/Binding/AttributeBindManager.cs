/*
 * Tag attribute bindings of one project item are kept here. RegisterBinder resolves the binder's
 * locator to a node in a tagged object tree, wraps it in an AttributeBoundValue and activates it
 * at once unless the project item is in design mode. It also subscribes once to that tree's reload
 * events, so values on a reloading node are deactivated before the reload and reactivated after
 * it. A change of state to Binding activates every stored value. Stopping deactivates them,
 * unsubscribes from the trees and empties both lists, so binders must be registered again. Both
 * lists are guarded by SyncRoot.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Logging;
using System.Diagnostics;


namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Менеджер привязок к атрибутам тегов для объекта проекта.
    /// </summary>
    public class AttributeBindManager : ProjectItemBoundObject, IAttributeBindService
    {
        /// <summary>
        /// Values from RegisterBinder. UnregisterBinder removes them by binder, and Stopping clears
        /// them all.
        /// </summary>
        private readonly List<AttributeBoundValue> m_boundValues = new List<AttributeBoundValue>();
        /// <summary>
        /// Trees whose reload events are handled. Each tree is listed once, so its handlers are
        /// attached only once.
        /// </summary>
        private readonly List<TaggedObjectTree> m_treesToListen = new List<TaggedObjectTree>();

        public AttributeBindManager() : base(false)
        {
        }

        #region IAttributeBindService Members

        /// <summary>
        /// Метод для регистрации привязки к атрибуту.
        /// </summary>
        /// <param name="binder">Привязка с локатором <see cref="AttributeDescriptorLocator"/>.</param>
        /// <param name="context">Контекст для поиска. Может быть null.</param>
        /// <returns>Созданное привязанное значение.</returns>
        public virtual BoundValue RegisterBinder(ObjectBinder binder, object context)
        {
            if (binder == null)
            {
                throw new ArgumentNullException("binder", Strings.ArgumentNull);
            }

            // The cast throws InvalidCastException when the binder carries another kind of
            // locator.
            var locator = (AttributeDescriptorLocator)binder.Locator;
            // A result that is not an ObjectTreeNode is handled the same as a missing one.
            var node = locator.ObjectLocator.Find(context) as ObjectTreeNode;
            if (node == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(TraceEventType.Warning, 0, StringUtilities.Format(Strings.AttributeNotFound,
                        locator.ObjectLocator.SavedHintPath, locator.TagDescriptorName, locator.AttributeDescriptorName));
                }
                // No value is bound, and the null goes back to the caller, which passes it on (see
                // ConnectToBindManager).
                return null;
            }

            // A node with no tree has been deleted from its tree, so no value is bound.
            if (node.Tree == null)
            {
                if (Log.Warnings.Switch.ShouldTrace(TraceEventType.Warning))
                {
                    Log.Warnings.TraceData(TraceEventType.Warning, 0,
                                           StringUtilities.Format(Strings.ReferenceToDeletedObject,
                                                                  locator.ObjectLocator.SavedHintPath,
                                                                  locator.TagDescriptorName, locator.AttributeDescriptorName));
                }
                return null;
            }
            // The subscription comes before the value is created, so a reload of this node reaches
            // the value's handlers.
            AddTaggedObjectTreeToListen((TaggedObjectTree)node.Tree);
            var value = new AttributeBoundValue(
                binder,
                locator.TagDescriptorName,
                locator.AttributeDescriptorName,
                (ITaggedObjectTreeNode)node);
            var item = ProjectItem;
            // In design mode the value stays inactive. It is activated later, when the state
            // changes to Binding.
            if (item != null && !item.IsDesignMode)
            {
                value.Activate();
            }
            AddAttributeBoundValue(value);
            return value;
        }

        /// <summary>
        /// Метод для отмены регистрации привязки: снимает все значения этой привязки (у привязки
        /// тега их по одному на пару атрибутов).
        /// </summary>
        /// <param name="binder">Привязка для отмены регистрации.</param>
        public virtual void UnregisterBinder(ObjectBinder binder)
        {
            lock (SyncRoot)
            {
                // The loop runs backward so RemoveAt does not shift items not yet visited. Every
                // value of this binder is removed, not only the first.
                for (int i = m_boundValues.Count - 1; i >= 0; i--)
                {
                    var bookmark = m_boundValues[i];
                    if (bookmark.Binder == binder)
                    {
                        var item = ProjectItem;
                        // Values are deactivated only outside design mode, matching
                        // RegisterBinder, which activates them only then.
                        if (item != null && !item.IsDesignMode)
                        {
                            bookmark.Deactivate();
                        }
                        m_boundValues.RemoveAt(i);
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
                // Without this check a second binding on the same tree would attach the handlers
                // twice and run each reload handler twice.
                if (!m_treesToListen.Contains(tree))
                {
                    m_treesToListen.Add(tree);
                    tree.TaggedObjectReloading += OnTaggedObjectReloading;
                    tree.TaggedObjectReloaded += OnTaggedObjectReloaded;
                }
            }
        }

        /// <summary>
        /// Добавляет переданное привязанное значение в коллекцию.
        /// </summary>
        /// <param name="value">Привязанное значение.</param>
        protected void AddAttributeBoundValue(AttributeBoundValue value)
        {
            lock (SyncRoot)
            {
                m_boundValues.Add(value);
            }
        }

        #region ProjectItemBoundObject overrided Members
        /// <summary>
        /// Метод для обработки переключения режима работы проекта.
        /// </summary>
        /// <param name="state">Текущее состояние проекта.</param>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // Every stored value is activated here, including those registered while the project
            // was in design mode.
            if (state == ProjectItemState.Binding)
            {
                lock (SyncRoot)
                {
                    foreach (var bookmark in m_boundValues)
                    {
                        bookmark.Activate();
                    }
                }
            }
            else if (ProjectItemState.Stopping == state)
            {
                lock (SyncRoot)
                {
                    foreach (var bookmark in m_boundValues)
                    {
                        bookmark.Deactivate();
                    }
                    // Handlers are detached before the list is cleared. Otherwise the cleared
                    // trees would keep calling into this manager.
                    foreach (var tree in m_treesToListen)
                    {
                        tree.TaggedObjectReloading -= OnTaggedObjectReloading;
                        tree.TaggedObjectReloaded -= OnTaggedObjectReloaded;
                    }
                    m_boundValues.Clear();
                    m_treesToListen.Clear();
                }
            }
            // The base handler runs after this class's work, whatever the state.
            base.OnDesignModeChanging(state);
        }

        #endregion

        protected void OnTaggedObjectReloading(object sender, TaggedObjectEventArgs e)
        {
            lock (SyncRoot)
            {
                foreach (var bookmark in m_boundValues)
                {
                    // Only values bound to the reloading node are deactivated. Values on other
                    // nodes of the same tree are not touched.
                    if (bookmark.Node == e.Node)
                    {
                        bookmark.Deactivate();
                    }
                }
            }
        }

        protected void OnTaggedObjectReloaded(object sender, TaggedObjectEventArgs e)
        {
            lock (SyncRoot)
            {
                foreach (var bookmark in m_boundValues)
                {
                    // A value is reactivated only outside design mode. In design mode it stays
                    // inactive until the next change to Binding.
                    if (bookmark.Node == e.Node && ProjectItem != null && !ProjectItem.IsDesignMode)
                    {
                        bookmark.Activate();
                    }
                }
            }
        }
    }
}

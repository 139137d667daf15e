/*
 * Lets an editor change a list of history settings groups through builders, then applies the edits
 * to an IHistoricalManager. The constructor wraps each group in a HistorySettingsGroupBuilder and
 * records its id, after which the editor adds, removes or edits entries of Builders. Synchronize
 * compares the current builder ids with the recorded ones. Ids that vanished are removed from the
 * manager, remaining dirty builders replace their group, and new ids are appended, with storage
 * replication after each replace or add. Each step first raises SynchronizeOperationHistorySources
 * with a status message.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Данный класс предназначен для синхронизации колекции источников при их редактировании моделью-редактором истоичников.
    /// </summary>
    internal class HistorySettingsGroupReplication
    {
        /// <summary>
        /// Коллекция построителей источников.
        /// </summary>
        private List<HistorySettingsGroupBuilder> m_builders;

        /// <summary>
        /// Первоначально переданные идентификаторы.
        /// </summary>
        private List<Guid> m_initialSettingsGroupIds;

        /// <summary>
        /// Initializes a new instance of the HistorySettingsGroupReplication class.
        /// </summary>
        public HistorySettingsGroupReplication(IList<IHistorySettingsGroup> settingsGroupsToEdit)
        {
            if (settingsGroupsToEdit == null)
                throw new ArgumentNullException(nameof(settingsGroupsToEdit));

            m_builders = new List<HistorySettingsGroupBuilder>(settingsGroupsToEdit.Count);
            m_initialSettingsGroupIds = new List<Guid>(settingsGroupsToEdit.Count);

            // Builders made from existing groups start clean, so SynchronizeChanged leaves an
            // untouched group alone.
            foreach (IHistorySettingsGroup Setting in settingsGroupsToEdit)
            {
                m_builders.Add(new HistorySettingsGroupBuilder(Setting));
                m_initialSettingsGroupIds.Add(Setting.Id);
            }
        }

        /// <summary>
        /// Коллекция паттернов.
        /// </summary>
        public IList<HistorySettingsGroupBuilder> Builders
        {
            // The list itself is returned, so adding or removing builders here is what Synchronize
            // later treats as added or removed groups.
            get { return m_builders; }
        }

        /// <summary>
        /// Провести синхронизацию.
        /// </summary>
        /// <param name="manager">Менеджер истоичников для которого происходит синхронизация.</param>
        public void Synchronize(IHistoricalManager manager)
        {
            // Example: recorded ids {A,B,C} and builders {A,C,D} give B removed, A and C checked
            // for changes, and D added. Removal runs first, so added groups are appended after the
            // removals.
            SynchronizeRemoved(manager);
            SynchronizeChanged(manager);
            SynchronizeAdded(manager);
        }

        /// <summary>
        /// Raised at the start of each of the three steps, with this object as sender and
        /// SynchronizeOperationEventArgs carrying a message from Strings.
        /// </summary>
        public event EventHandler SynchronizeOperationHistorySources;

        /// <summary>
        /// Синхронизация удалённых истоичников.
        /// </summary>
        /// <param name="manager">Менеджер истоичников для которого происходит синхронизация.</param>
        private void SynchronizeRemoved(IHistoricalManager manager)
        {
            SynchronizeOperationHistorySources?.Invoke(this, new SynchronizeOperationEventArgs(Strings.SynchronizeRemovedGroups));

            // An id that the manager no longer holds matches nothing and is skipped.
            foreach (Guid id in GetRemovedHistorySettingsGroupIds())
            {
                foreach (IHistorySettingsGroup settingsGroup in manager.HistorySettingsGroups)
                {
                    if (id.Equals(settingsGroup.Id))
                    {
                        // The break right after Remove stops enumerating the collection that was
                        // just changed.
                        manager.HistorySettingsGroups.Remove(settingsGroup);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Синхронизация изменённых истоичников.
        /// </summary>
        /// <param name="manager">Менеджер истоичников для которого происходит синхронизация.</param>
        private void SynchronizeChanged(IHistoricalManager manager)
        {
            SynchronizeOperationHistorySources?.Invoke(this, new SynchronizeOperationEventArgs(Strings.SynchronizeChangedGroups));

            foreach (HistorySettingsGroupBuilder builder in GetResiduaryHistorySettingsGroupBuilders())
            {
                // Clean builders are skipped, so their groups stay the same objects in the
                // manager.
                if (builder.IsDirty)
                {
                    for (int i = 0; i < manager.HistorySettingsGroups.Count; i++)
                    {
                        if (manager.HistorySettingsGroups[i].Id.Equals(builder.Id))
                        {
                            // The new group takes the old group's index, which keeps the manager's
                            // order, and ReplicateStorage then runs for that id.
                            manager.HistorySettingsGroups[i] = builder.CreateSettingsGroup();
                            manager.ReplicateStorage(builder.Id);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Синхронизация добавленных источников.
        /// </summary>
        /// <param name="manager">Менеджер источников для которого происходит синхронизация.</param>
        private void SynchronizeAdded(IHistoricalManager manager)
        {
            SynchronizeOperationHistorySources?.Invoke(this, new SynchronizeOperationEventArgs(Strings.SynchronizeAddedGroups));

            IList<HistorySettingsGroupBuilder> addedBuilders = GetAddedHistorySettingsGroupBuilders();
            if (addedBuilders != null
                && addedBuilders.Count > 0)
            {
                foreach (HistorySettingsGroupBuilder builder in addedBuilders)
                {
                    // Added groups are appended at the end in builder order, each followed by
                    // storage replication for its id.
                    manager.HistorySettingsGroups.Add(builder.CreateSettingsGroup());
                    manager.ReplicateStorage(builder.Id);
                }
            }
        }

        /// <summary>
        /// Получить удалённые идентификаторы.
        /// </summary>
        /// <returns>Коллекция идентифийкторов.</returns>
        private IList<Guid> GetRemovedHistorySettingsGroupIds()
        {
            // An id counts as removed when no builder has it. The scans are nested, so the cost
            // grows with the recorded count times the builder count.
            var settings = new List<Guid>(m_initialSettingsGroupIds.Count);

            foreach (Guid id in m_initialSettingsGroupIds)
            {
                bool isResiduary = false;

                foreach (HistorySettingsGroupBuilder builder in m_builders)
                {
                    if (id.Equals(builder.Id))
                    {
                        isResiduary = true;
                        break;
                    }
                }

                if (!isResiduary)
                    settings.Add(id);
            }

            return settings;
        }

        /// <summary>
        /// Получение добавленные построителей.
        /// </summary>
        /// <returns>Коллекция построителей.</returns>
        private IList<HistorySettingsGroupBuilder> GetAddedHistorySettingsGroupBuilders()
        {
            // A builder counts as added when its id is not among the recorded ids. A builder made
            // by HistorySettingsGroupBuilder.Clone keeps its source's id, so it is never added.
            var settings = new List<HistorySettingsGroupBuilder>(m_builders.Count);

            foreach (HistorySettingsGroupBuilder builder in m_builders)
            {
                bool isResiduary = false;

                foreach (Guid id in m_initialSettingsGroupIds)
                {
                    if (builder.Id.Equals(id))
                    {
                        isResiduary = true;
                        break;
                    }
                }

                if (!isResiduary)
                    settings.Add(builder);
            }

            return settings;
        }

        /// <summary>
        /// Получить не изменённые построители истоичников.
        /// </summary>
        /// <returns>Коллекция построителей.</returns>
        private IList<HistorySettingsGroupBuilder> GetResiduaryHistorySettingsGroupBuilders()
        {
            // Results follow the recorded id order. When several builders share one id, only the
            // first in m_builders is returned, so only that one can be written back.
            var settings = new List<HistorySettingsGroupBuilder>(m_initialSettingsGroupIds.Count);

            foreach (Guid id in m_initialSettingsGroupIds)
            {
                foreach (HistorySettingsGroupBuilder builder in m_builders)
                {
                    if (id.Equals(builder.Id))
                    {
                        settings.Add(builder);
                        break;
                    }
                }
            }

            return settings;
        }
    }
}

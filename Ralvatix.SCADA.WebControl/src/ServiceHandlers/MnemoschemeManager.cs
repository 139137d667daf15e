/*
 * Keeps one shared entry per mnemoscheme for a user session, keyed by project item, tree, node and
 * name. GetMnemoschemeEntry searches the list under a lock and builds a missing entry outside it.
 * It then adds the entry under a second lock that repeats the disposal check and the search, so
 * concurrent requests get the same entry and the spare one is disposed. OpenedViews reports a
 * snapshot of the list, and Dispose empties the list and disposes its entries.
 */
using System;
using Ralvatix.SCADA.WebControl.Lib;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>Сервис для управление мнемосхемой.</summary>
    /// <remarks>Предоставляет доступ к удаленному мнемосхеме и производит запуск реакций.</remarks>
    internal class MnemoschemeManager : ServiceHandlerManagerBase, IServiceProvider
    {
        /// <summary>
        /// Shared by every member below and also used as their lock object; it is only read or
        /// changed while that lock is held.
        /// </summary>
        private readonly List<MnemoschemeEntry> m_mnemoschems = new List<MnemoschemeEntry>();

        public MnemoschemeManager(UserSession userSession)
            : base(userSession)
        { }

        public override IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                // A fresh list is filled under the lock, so callers can enumerate the result
                // without holding it; each item pairs an entry's name with its last access time.
                List<OpenedViewInfo> openedViewsInfo = new List<OpenedViewInfo>();

                lock (m_mnemoschems)
                {
                    foreach (MnemoschemeEntry entry in m_mnemoschems)
                    {
                        openedViewsInfo.Add(new OpenedViewInfo(entry.m_name, entry.LastAccess));
                    }
                }

                return openedViewsInfo;
            }
        }

        public object GetService(Type serviceType)
        {
            // Answers only for its own type; any other requested type yields null.
            if (serviceType == typeof(MnemoschemeManager))
            {
                return this;
            }

            return null;
        }

        /// <summary>Освобождает занятые ресурсы.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MnemoschemeEntry[] mnemoschems;

                // Setting the flag and emptying the list in one locked step means a later
                // GetMnemoschemeEntry call that enters the lock throws ObjectDisposedException
                // instead of adding to a discarded list.
                lock (m_mnemoschems)
                {
                    m_disposed = true;

                    mnemoschems = new MnemoschemeEntry[m_mnemoschems.Count];
                    m_mnemoschems.CopyTo(mnemoschems);

                    m_mnemoschems.Clear();
                }

                // Entries are disposed from the copied array after the lock is released, so their
                // disposal does not hold up threads waiting on the list.
                foreach (MnemoschemeEntry mnemoscheme in mnemoschems)
                {
                    mnemoscheme.Dispose();
                }
            }
        }

        /// <summary>Добавляет в список мнемосхем новую мнемосхему.</summary>
        public MnemoschemeEntry GetMnemoschemeEntry(Guid projectItemId, Guid treeId, Guid nodeId, String name)
        {
            lock (m_mnemoschems)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Session");
                }

                // проверить в коллекции нет ли уже такого ресурса
                foreach (MnemoschemeEntry entry in m_mnemoschems)
                {
                    // A match needs all three ids equal and an equal name; the same ids with
                    // another name fall through and lead to a second entry.
                    if (entry.m_projectItemId == projectItemId && entry.m_treeId == treeId && entry.m_nodeId == nodeId)
                    {
                        if (entry.m_name.Equals(name))
                        {
                            // Reusing an entry refreshes its last access time, which OpenedViews
                            // then reports.
                            entry.UpdateLastAccess();
                            return entry;
                        }
                    }
                }
            }

            // если такой ресурс в коллекции ресурсов уже существует то вернуть его, если нет то создать новый.
            MnemoschemeEntry newEntry = new MnemoschemeEntry(Owner, projectItemId, treeId, nodeId, name);

            // The new entry is built outside the lock and added under a second lock, which checks
            // again for disposal and for an equal entry added in the meantime.
            MnemoschemeEntry existing = null;
            bool disposed;
            lock (m_mnemoschems)
            {
                // The flag is copied so that the decision taken after the lock uses the value seen
                // while the lock was held.
                disposed = m_disposed;
                if (!disposed)
                {
                    // Another thread may have added an equal entry between the two locks, so the
                    // four-field test of the first search is repeated here.
                    existing = m_mnemoschems.Find(e => e.m_projectItemId == projectItemId && e.m_treeId == treeId && e.m_nodeId == nodeId && e.m_name.Equals(name));
                    if (existing == null)
                    {
                        m_mnemoschems.Add(newEntry);
                    }
                    else
                    {
                        existing.UpdateLastAccess();
                    }
                }
            }

            // In this case the freshly built entry was never stored, so it is disposed. The caller
            // then gets either ObjectDisposedException or the entry that was added first.
            if (disposed || existing != null)
            {
                newEntry.Dispose();
                if (disposed)
                {
                    throw new ObjectDisposedException("Session");
                }
                return existing;
            }

            return newEntry;
        }
    }
}

/*
 * Caches one session's mnemoscheme entries, keyed by project item, tree, node and name, with every
 * list access under a lock on the list. GetMnemoschemeEntry returns a cached entry and refreshes
 * its last access. On a miss it builds the entry outside the lock and adds it unless another
 * caller already added the same key. OpenedViews exposes the entries as name and last-access
 * pairs, and DisposeView removes the entry matching such a pair. After Dispose empties the cache,
 * lookups throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
	internal class MnemoschemeManager : ServiceHandlerManagerBase, IServiceProvider
	{
		private readonly List<MnemoschemeEntry> m_mnemoschems = new List<MnemoschemeEntry>();

		public MnemoschemeManager(ApplicationService owner)
			: base(owner)
		{
		}

		public override IEnumerable<OpenedViewInfo> OpenedViews
		{
			get
			{
				lock (m_mnemoschems)
				{
					// The list is copied to an array under the lock, so callers enumerate a
					// snapshot rather than the live list.
					return m_mnemoschems.Select(entry => new OpenedViewInfo(entry.m_name, entry.LastAccess)).ToArray();
				}
			}
		}

		public override void DisposeView(OpenedViewInfo view)
		{
			MnemoschemeEntry entry = null;
			lock (m_mnemoschems)
			{
				// Both name and last-access time must match, so an entry whose LastAccess has
				// changed since the snapshot is not removed.
				var index = m_mnemoschems.FindIndex(e => e.m_name == view.ViewName && e.LastAccess == view.LastAccess);
				if (index > -1)
				{
					entry = m_mnemoschems[index];
					m_mnemoschems.RemoveAt(index);
				}
			}
			if (entry != null)
			{
				// The entry is disposed after the lock is released.
				entry.Dispose();
			}
		}

		public object GetService(Type serviceType)
		{
			// Only a request for this manager's own type is served; any other type yields null.
			if (serviceType != typeof(MnemoschemeManager))
			{
				return null;
			}
			return this;
		}
		
		/// <summary>
		/// Освобождает неуправляемые и управляемые ресурсы, используемые объектом
		/// </summary>
		/// <param name="disposing">Освобождать управляемые ресурсы</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MnemoschemeEntry[] mnemoschems;
				lock (m_mnemoschems)
				{
					m_disposed = true;
					mnemoschems = new MnemoschemeEntry[m_mnemoschems.Count];
					// The entries are copied and cleared under the lock, then disposed after it is
					// released.
					m_mnemoschems.CopyTo(mnemoschems);
					m_mnemoschems.Clear();
				}
				foreach (var mnemoschem in mnemoschems)
				{
					mnemoschem.Dispose();
				}
			}
		}

		public MnemoschemeEntry GetMnemoschemeEntry(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			lock (m_mnemoschems)
			{
				if (m_disposed)
				{
					throw new ObjectDisposedException("Session");
				}
				foreach (var mnemoschem in m_mnemoschems)
				{
					if ((mnemoschem.m_projectItemId == projectItemId) && (mnemoschem.m_treeId == treeId) && (mnemoschem.m_nodeId == nodeId) && mnemoschem.m_name.Equals(name))
					{
						mnemoschem.UpdateLastAccess();
						return mnemoschem;
					}
				}
			}
			// Если в справочнике не найдена мнемосхема - создаем ее
			var entry = new MnemoschemeEntry(Owner, projectItemId, treeId, nodeId, name);
			MnemoschemeEntry existing = null;
			bool disposed;
			lock (m_mnemoschems)
			{
				// The disposed flag and the key are checked again here, so an entry created while the
				// manager is being disposed, or after another lookup added the same key, is not added.
				disposed = m_disposed;
				if (!disposed)
				{
					existing = m_mnemoschems.FirstOrDefault(e => (e.m_projectItemId == projectItemId) && (e.m_treeId == treeId) && (e.m_nodeId == nodeId) && e.m_name.Equals(name));
					if (existing == null)
					{
						m_mnemoschems.Add(entry);
					}
					else
					{
						existing.UpdateLastAccess();
					}
				}
			}
			if (disposed || existing != null)
			{
				// A freshly built entry that lost the race, or arrived after disposal, is
				// disposed.
				entry.Dispose();
				if (disposed)
				{
					throw new ObjectDisposedException("Session");
				}
				return existing;
			}
			return entry;
		}
	}
}

// Stand-in for TD.SandBar's item collection (Divelements SandBar, not served by any registry):
// keeps the WinForms items of its owner in step with the SandBar items it holds.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>A toolbar or menu: something that holds items.</summary>
	public interface IItemContainer
	{
		ToolbarItemBaseCollection Items { get; }
	}

	public class ToolbarItemBaseCollection : Collection<ToolbarItemBase>
	{
		private readonly ToolStripItemCollection m_target;
		private readonly ToolBar m_toolBar;
		private readonly ToolbarItemBase m_parent;

		protected internal ToolbarItemBaseCollection(ToolStripItemCollection target, ToolBar toolBar, ToolbarItemBase parent)
		{
			m_target = target;
			m_toolBar = toolBar;
			m_parent = parent;
		}

		/// <summary>Whether the items stand on a toolbar itself (not in a menu).</summary>
		internal bool IsToolBarItems
		{
			get { return m_toolBar != null; }
		}

		/// <summary>The toolbar or menu that holds the items.</summary>
		internal IItemContainer Owner
		{
			get { return (IItemContainer)m_toolBar ?? (IItemContainer)m_parent; }
		}

		/// <summary>The toolbar the items end up on (through the parent menu for sub-items).</summary>
		internal ToolBar ToolBar
		{
			get { return m_toolBar ?? (m_parent != null ? m_parent.ToolBar : null); }
		}

		public void AddRange(ToolbarItemBase[] items)
		{
			foreach (ToolbarItemBase item in items)
			{
				Items.Add(item);
				item.Collection = this;
			}
			Refresh();
		}

		/// <summary>Removes the item; returns nothing, as callers pass it as an Action (019 CollectionEditorControl).</summary>
		public new void Remove(ToolbarItemBase item)
		{
			base.Remove(item);
		}

		protected override void InsertItem(int index, ToolbarItemBase item)
		{
			base.InsertItem(index, item);
			item.Collection = this;
			Refresh();
		}

		protected override void SetItem(int index, ToolbarItemBase item)
		{
			this[index].Collection = null;
			base.SetItem(index, item);
			item.Collection = this;
			Refresh();
		}

		protected override void RemoveItem(int index)
		{
			this[index].Collection = null;
			base.RemoveItem(index);
			Refresh();
		}

		protected override void ClearItems()
		{
			foreach (ToolbarItemBase item in this)
			{
				item.Collection = null;
			}
			base.ClearItems();
			Refresh();
		}

		/// <summary>Lays the WinForms items out again: each item, with a separator before a group.</summary>
		internal void Refresh()
		{
			System.Collections.Generic.List<ToolStripItem> separators = new System.Collections.Generic.List<ToolStripItem>();
			foreach (ToolStripItem old in m_target)
			{
				if (old is ToolStripSeparator)
				{
					separators.Add(old);
				}
			}
			m_target.Clear();
			foreach (ToolStripItem separator in separators)
			{
				separator.Dispose();
			}
			for (int i = 0; i < Count; i++)
			{
				if (this[i].BeginGroup && i > 0)
				{
					m_target.Add(new ToolStripSeparator());
				}
				m_target.Add(this[i].HostItem);
				if (ToolBar != null)
				{
					ToolBar.ApplyTextAlign(this[i]);
				}
			}
		}
	}
}

namespace TD.SandBar
{
	/// <summary>The entries of a menu.</summary>
	public class MenuItemCollection : ToolbarItemBaseCollection
	{
		internal MenuItemCollection(ToolStripItemCollection target, ToolbarItemBase parent)
			: base(target, null, parent)
		{
		}

		public new MenuButtonItem this[int index]
		{
			get { return base[index] as MenuButtonItem; }
		}

		/// <summary>Adds a menu entry with the given text; returns its index.</summary>
		public int Add(string text)
		{
			Add(new MenuButtonItem(text));
			return Count - 1;
		}

		/// <summary>Adds a menu entry with the given text that runs the handler when picked.</summary>
		public MenuButtonItem Add(string text, EventHandler activate)
		{
			MenuButtonItem item = new MenuButtonItem(text, activate);
			Add(item);
			return item;
		}
	}
}

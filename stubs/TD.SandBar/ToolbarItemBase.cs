// Stand-in for TD.SandBar's ToolbarItemBase (Divelements SandBar, not served by any registry):
// the base of every toolbar and menu item. Each item wraps a WinForms ToolStripItem that does the
// real drawing and clicking; only the members the Ralvatix code calls are written.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>How much an item matters when its toolbar runs out of room: all but Normal stay on it.</summary>
	public enum ItemImportance
	{
		Normal,
		Important,
		Always
	}

	[ToolboxItem(false)]
	public abstract class ToolbarItemBase : Component
	{
		private readonly ToolStripItem m_host;
		private bool m_beginGroup;
		private object m_tag;
		private Icon m_icon;
		private ItemImportance m_importance = ItemImportance.Normal;

		protected ToolbarItemBase(ToolStripItem host)
		{
			m_host = host;
			m_host.Tag = this;
			ToolStripSplitButton split = host as ToolStripSplitButton;
			if (split != null)
			{
				// Only the button part activates; the arrow opens the menu.
				split.ButtonClick += delegate { OnActivate(EventArgs.Empty); };
			}
			else
			{
				m_host.Click += delegate
				{
					ToolStripMenuItem menuItem = m_host as ToolStripMenuItem;
					if (menuItem == null || !menuItem.HasDropDownItems)
					{
						OnActivate(EventArgs.Empty);
					}
				};
			}
		}

		/// <summary>The WinForms item that shows this item.</summary>
		internal ToolStripItem HostItem
		{
			get { return m_host; }
		}

		/// <summary>The collection the item belongs to, if any.</summary>
		internal ToolbarItemBaseCollection Collection { get; set; }

		public event EventHandler Activate;

		[Localizable(true)]
		public virtual string Text
		{
			get { return m_host.Text; }
			set { m_host.Text = value; }
		}

		[Localizable(true)]
		public virtual string ToolTipText
		{
			get { return m_host.ToolTipText; }
			set { m_host.ToolTipText = value; }
		}

		public bool Visible
		{
			get { return m_host.Available; }
			set { m_host.Available = value; }
		}

		public bool Enabled
		{
			get { return m_host.Enabled; }
			set { m_host.Enabled = value; }
		}

		/// <summary>Shows a separator before the item.</summary>
		public bool BeginGroup
		{
			get { return m_beginGroup; }
			set
			{
				m_beginGroup = value;
				if (Collection != null)
				{
					Collection.Refresh();
				}
			}
		}

		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		[Localizable(true)]
		public Image Image
		{
			get { return m_host.Image; }
			set { m_host.Image = value; }
		}

		[Localizable(true)]
		public Icon Icon
		{
			get { return m_icon; }
			set
			{
				m_icon = value;
				m_host.Image = value != null ? value.ToBitmap() : null;
			}
		}

		public int ImageIndex
		{
			get { return m_host.ImageIndex; }
			set { m_host.ImageIndex = value; }
		}

		/// <summary>The toolbar the item is on, or the toolbar of its top menu.</summary>
		public ToolBar ToolBar
		{
			get { return Collection != null ? Collection.ToolBar : null; }
		}

		/// <summary>The toolbar or menu that holds the item.</summary>
		public IItemContainer Parent
		{
			get { return Collection != null ? Collection.Owner : null; }
		}

		/// <summary>Where the item is drawn, in the coordinates of its toolbar or menu.</summary>
		public Rectangle ButtonBounds
		{
			get { return m_host.Bounds; }
		}

		/// <summary>How much the item matters when its toolbar runs out of room.</summary>
		public ItemImportance ItemImportance
		{
			get { return m_importance; }
			set
			{
				m_importance = value;
				m_host.Overflow = value == ItemImportance.Normal ? ToolStripItemOverflow.AsNeeded : ToolStripItemOverflow.Never;
			}
		}

		protected virtual void OnActivate(EventArgs e)
		{
			if (Activate != null)
			{
				Activate(this, e);
			}
			// Buttons (plain or drop-down) standing on a toolbar itself are reported by its ButtonClick.
			if (Collection != null && Collection.IsToolBarItems && !(this is ComboBoxItem) && !(this is StatusBarItem))
			{
				Collection.ToolBar.RaiseButtonClick(this);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_host.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

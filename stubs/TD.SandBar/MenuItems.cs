// Stand-in for TD.SandBar's menu items (Divelements SandBar, not served by any registry):
// MenuItemBase, MenuBarItem (a top-level or context menu), MenuButtonItem (a menu entry) and
// DropDownMenuItem (a toolbar button with a drop-down arrow). Each wraps a WinForms drop-down item;
// BeforePopup is raised just before the menu opens, so handlers may fill it then.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	public class MenuPopupEventArgs : CancelEventArgs
	{
		private readonly Point m_position;

		public MenuPopupEventArgs(Point position)
		{
			m_position = position;
		}

		/// <summary>Where the menu opens, in screen coordinates.</summary>
		public Point Position
		{
			get { return m_position; }
		}
	}

	/// <summary>
	/// The menu part shared by menu items and drop-down buttons: the entries, and BeforePopup, which
	/// may fill or cancel the menu just before it opens.
	/// </summary>
	internal sealed class MenuPart
	{
		private readonly ToolbarItemBase m_item;
		private readonly ToolStripDropDownItem m_host;
		private readonly MenuItemCollection m_items;
		private Point m_popupPosition;
		private bool m_positionSet;
		private bool m_popupRaised;

		public MenuPart(ToolbarItemBase item, ToolStripDropDownItem host)
		{
			m_item = item;
			m_host = host;
			m_items = new MenuItemCollection(host.DropDownItems, item);
			host.DropDown.Opening += OnDropDownOpening;
			host.MouseDown += OnHostMouseDown;
		}

		public MenuItemBase.BeforePopupEventHandler BeforePopup;

		public MenuItemCollection Items
		{
			get { return m_items; }
		}

		/// <summary>A menu that is still empty is opened by hand, so BeforePopup can fill it.</summary>
		private void OnHostMouseDown(object sender, MouseEventArgs e)
		{
			ToolStripSplitButton split = m_host as ToolStripSplitButton;
			bool onMenuPart = split == null || split.DropDownButtonBounds.Contains(e.Location);
			if (e.Button == MouseButtons.Left && onMenuPart && !m_host.HasDropDownItems && BeforePopup != null)
			{
				if (RaiseBeforePopup() && m_items.Count > 0)
				{
					m_popupRaised = true;
					m_host.ShowDropDown();
				}
			}
		}

		/// <summary>Raises BeforePopup; false when a handler cancels the menu.</summary>
		private bool RaiseBeforePopup()
		{
			Point position = m_positionSet ? m_popupPosition : Cursor.Position;
			m_positionSet = false;
			MenuPopupEventArgs popup = new MenuPopupEventArgs(position);
			if (BeforePopup != null)
			{
				BeforePopup(m_item, popup);
			}
			return !popup.Cancel;
		}

		private void OnDropDownOpening(object sender, CancelEventArgs e)
		{
			// Menu entries take their ImageIndex images from the bar's image list.
			if (m_item.ToolBar != null && m_item.ToolBar.ImageList != null)
			{
				m_host.DropDown.ImageList = m_item.ToolBar.ImageList;
			}
			bool raised = m_popupRaised;
			m_popupRaised = false;
			if ((!raised && !RaiseBeforePopup()) || m_items.Count == 0)
			{
				e.Cancel = true;
			}
		}

		/// <summary>Opens the menu as a context menu at a point of the control.</summary>
		public void Show(Control control, Point position)
		{
			m_popupPosition = control.PointToScreen(position);
			m_positionSet = true;
			if (RaiseBeforePopup() && m_items.Count > 0)
			{
				m_popupRaised = true;
				if (m_host.GetCurrentParent() == null)
				{
					// A context menu stands on no bar; WinForms would place it against its owner item.
					m_host.DropDown.OwnerItem = null;
				}
				m_host.DropDown.Show(control, position);
			}
		}
	}

	public abstract class MenuItemBase : ToolbarItemBase, IItemContainer
	{
		public delegate void BeforePopupEventHandler(object sender, MenuPopupEventArgs e);

		private readonly MenuPart m_menu;

		protected MenuItemBase(ToolStripDropDownItem host)
			: base(host)
		{
			m_menu = new MenuPart(this, host);
		}

		public event BeforePopupEventHandler BeforePopup
		{
			add { m_menu.BeforePopup += value; }
			remove { m_menu.BeforePopup -= value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MenuItemCollection Items
		{
			get { return m_menu.Items; }
		}

		ToolbarItemBaseCollection IItemContainer.Items
		{
			get { return m_menu.Items; }
		}

		/// <summary>Opens the menu as a context menu at a point of the control.</summary>
		public void Show(Control control, Point position)
		{
			m_menu.Show(control, position);
		}
	}

	/// <summary>A menu of a MenuBar, or a context menu.</summary>
	public class MenuBarItem : MenuItemBase
	{
		private bool m_mdiWindowList;

		public MenuBarItem()
			: base(new ToolStripMenuItem())
		{
		}

		/// <summary>Whether the menu lists the MDI child windows of the owner form.</summary>
		public bool MdiWindowList
		{
			get { return m_mdiWindowList; }
			set { m_mdiWindowList = value; }
		}
	}

	/// <summary>An entry of a menu; may hold a sub-menu.</summary>
	public class MenuButtonItem : MenuItemBase
	{
		public MenuButtonItem()
			: base(new ToolStripMenuItem())
		{
		}

		public MenuButtonItem(string text)
			: this()
		{
			Text = text;
		}

		public MenuButtonItem(string text, EventHandler activateHandler)
			: this(text)
		{
			Activate += activateHandler;
		}

		private ToolStripMenuItem MenuItem
		{
			get { return (ToolStripMenuItem)HostItem; }
		}

		[DefaultValue(false)]
		public bool Checked
		{
			get { return MenuItem.Checked; }
			set { MenuItem.Checked = value; }
		}

		[DefaultValue(Shortcut.None)]
		public Shortcut Shortcut
		{
			get { return (Shortcut)MenuItem.ShortcutKeys; }
			set { MenuItem.ShortcutKeys = (Keys)value; }
		}
	}

	/// <summary>
	/// A toolbar button with a drop-down arrow: the button activates, the arrow opens the menu.
	/// A checked one is drawn framed, as WinForms' split button has no checked state.
	/// </summary>
	public class DropDownMenuItem : ButtonItemBase, IItemContainer
	{
		private readonly MenuPart m_menu;
		private bool m_checked;

		public DropDownMenuItem()
			: base(new ToolStripSplitButton())
		{
			m_menu = new MenuPart(this, (ToolStripDropDownItem)HostItem);
			HostItem.Paint += OnHostPaint;
		}

		public event MenuItemBase.BeforePopupEventHandler BeforePopup
		{
			add { m_menu.BeforePopup += value; }
			remove { m_menu.BeforePopup -= value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MenuItemCollection Items
		{
			get { return m_menu.Items; }
		}

		ToolbarItemBaseCollection IItemContainer.Items
		{
			get { return m_menu.Items; }
		}

		[DefaultValue(false)]
		public override bool Checked
		{
			get { return m_checked; }
			set
			{
				// Repainted only on a change: the shell sets every item's state on each idle pass, and a repaint
				// brings the next one.
				if (m_checked != value)
				{
					m_checked = value;
					HostItem.Invalidate();
				}
			}
		}

		private void OnHostPaint(object sender, PaintEventArgs e)
		{
			if (m_checked)
			{
				Rectangle bounds = ((ToolStripSplitButton)HostItem).ButtonBounds;
				bounds.Width -= 1;
				bounds.Height -= 1;
				e.Graphics.DrawRectangle(SystemPens.Highlight, bounds);
			}
		}
	}
}

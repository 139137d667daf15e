// Stand-in for TD.SandBar's ToolBar (Divelements SandBar, not served by any registry): a WinForms
// ToolStrip whose Items are SandBar items; a click on any button raises ButtonClick.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	public class ToolBarItemEventArgs : EventArgs
	{
		private readonly ToolbarItemBase m_item;

		public ToolBarItemEventArgs(ToolbarItemBase item)
		{
			m_item = item;
		}

		public ToolbarItemBase Item
		{
			get { return m_item; }
		}
	}

	/// <summary>Where a toolbar's item text stands beside the image.</summary>
	public enum ToolBarTextAlign
	{
		Underneath,
		Right
	}

	/// <summary>What a toolbar does with items that find no room.</summary>
	public enum ToolBarOverflow
	{
		None,
		Show,
		Hide
	}

	/// <summary>Where a toolbar is.</summary>
	public enum ToolBarSituation
	{
		Docked,
		Floating
	}

	public class ToolBar : ToolStrip, IItemContainer
	{
		public delegate void ButtonClickEventHandler(object sender, ToolBarItemEventArgs e);

		private readonly ToolbarItemBaseCollection m_items;
		private Guid m_guid;
		private bool m_movable = true;
		private int m_dockLine;
		private bool m_resizable = true;
		private bool m_closable = true;
		private bool m_allowVerticalDock = true;
		private bool m_layoutState = true;
		private ToolBarTextAlign m_textAlign = ToolBarTextAlign.Right;
		private ToolBarOverflow m_overflow = ToolBarOverflow.Show;
		private Form m_ownerForm;
		private bool m_drawActionsButton = true;
		private bool m_open = true;

		public ToolBar()
		{
			m_items = new ToolbarItemBaseCollection(base.Items, this, null);
		}

		public event ButtonClickEventHandler ButtonClick;

		/// <summary>Identifies the toolbar when its layout is saved and restored.</summary>
		public Guid Guid
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new ToolbarItemBaseCollection Items
		{
			get { return m_items; }
		}

		[DefaultValue(true)]
		public bool Movable
		{
			get { return m_movable; }
			set
			{
				m_movable = value;
				GripStyle = value ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
			}
		}

		/// <summary>The line of its container the toolbar stands on.</summary>
		public int DockLine
		{
			get { return m_dockLine; }
			set { m_dockLine = value; }
		}

		[DefaultValue(true)]
		public bool Resizable
		{
			get { return m_resizable; }
			set { m_resizable = value; }
		}

		[DefaultValue(true)]
		public bool Closable
		{
			get { return m_closable; }
			set { m_closable = value; }
		}

		[DefaultValue(true)]
		public bool AllowVerticalDock
		{
			get { return m_allowVerticalDock; }
			set { m_allowVerticalDock = value; }
		}

		/// <summary>Whether the toolbar takes part in saved layouts.</summary>
		[DefaultValue(true)]
		public bool LayoutState
		{
			get { return m_layoutState; }
			set { m_layoutState = value; }
		}

		/// <summary>This stand-in docks its toolbars only; they never float.</summary>
		[Browsable(false)]
		public ToolBarSituation Situation
		{
			get { return ToolBarSituation.Docked; }
		}

		public ToolBarOverflow Overflow
		{
			get { return m_overflow; }
			set
			{
				m_overflow = value;
				CanOverflow = value == ToolBarOverflow.Show;
			}
		}

		[DefaultValue(ToolBarTextAlign.Right)]
		public ToolBarTextAlign TextAlign
		{
			get { return m_textAlign; }
			set
			{
				m_textAlign = value;
				foreach (ToolbarItemBase item in m_items)
				{
					ApplyTextAlign(item);
				}
			}
		}

		internal void ApplyTextAlign(ToolbarItemBase item)
		{
			item.HostItem.TextImageRelation = m_textAlign == ToolBarTextAlign.Right
				? TextImageRelation.ImageBeforeText
				: TextImageRelation.ImageAboveText;
		}

		/// <summary>The form whose keys and MDI windows the bar serves.</summary>
		public Form OwnerForm
		{
			get { return m_ownerForm; }
			set { m_ownerForm = value; }
		}

		/// <summary>Whether the toolbar shows its button for adding and removing buttons.</summary>
		[DefaultValue(true)]
		public bool DrawActionsButton
		{
			get { return m_drawActionsButton; }
			set { m_drawActionsButton = value; }
		}

		/// <summary>Whether the toolbar is shown (not closed by its user or the program).</summary>
		[Browsable(false)]
		public bool IsOpen
		{
			get { return m_open; }
		}

		protected override void SetVisibleCore(bool value)
		{
			m_open = value;
			base.SetVisibleCore(value);
		}

		/// <summary>Moves the toolbar into a container.</summary>
		public void Redock(ToolBarContainer container)
		{
			container.Controls.Add(this);
		}

		internal void RaiseButtonClick(ToolbarItemBase item)
		{
			OnButtonClick(new ToolBarItemEventArgs(item));
		}

		protected virtual void OnButtonClick(ToolBarItemEventArgs e)
		{
			if (ButtonClick != null)
			{
				ButtonClick(this, e);
			}
		}
	}
}

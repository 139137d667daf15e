// Stand-in for TD.SandBar's MenuBar, StatusBar and StatusBarItem (Divelements SandBar, not served by
// any registry): a toolbar of menus, and a toolbar docked at the bottom that shows text panels.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>The main menu of a form: a toolbar whose items are MenuBarItems.</summary>
	public class MenuBar : ToolBar
	{
		public MenuBar()
		{
			GripStyle = ToolStripGripStyle.Hidden;
			Stretch = true;
		}
	}

	/// <summary>A bar of text panels along the bottom of a form.</summary>
	public class StatusBar : ToolBar
	{
		public StatusBar()
		{
			Dock = DockStyle.Bottom;
			GripStyle = ToolStripGripStyle.Hidden;
			CanOverflow = false;
		}

		/// <summary>Gives stretching items the width the others leave.</summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			int used = Padding.Horizontal;
			int stretching = 0;
			foreach (ToolbarItemBase item in Items)
			{
				StatusBarItem statusItem = item as StatusBarItem;
				if (statusItem != null && statusItem.Stretch)
				{
					stretching++;
				}
				else if (item.Visible)
				{
					used += item.HostItem.Width + item.HostItem.Margin.Horizontal;
				}
			}
			if (stretching > 0)
			{
				int width = (DisplayRectangle.Width - used) / stretching;
				foreach (ToolbarItemBase item in Items)
				{
					StatusBarItem statusItem = item as StatusBarItem;
					if (statusItem != null && statusItem.Stretch)
					{
						statusItem.HostItem.Width = System.Math.Max(statusItem.MinimumSize, width - statusItem.HostItem.Margin.Horizontal);
					}
				}
			}
			base.OnLayout(e);
		}
	}

	/// <summary>A text panel of a StatusBar.</summary>
	public class StatusBarItem : ToolbarItemBase
	{
		private bool m_stretch;
		private int m_minimumSize;

		public StatusBarItem()
			: base(new ToolStripStatusLabel())
		{
			ShowBorder = true;
			Label.TextAlign = ContentAlignment.MiddleLeft;
		}

		private ToolStripStatusLabel Label
		{
			get { return (ToolStripStatusLabel)HostItem; }
		}

		public bool ShowBorder
		{
			get { return Label.BorderSides != ToolStripStatusLabelBorderSides.None; }
			set
			{
				Label.BorderSides = value ? ToolStripStatusLabelBorderSides.All : ToolStripStatusLabelBorderSides.None;
				Label.BorderStyle = Border3DStyle.SunkenOuter;
			}
		}

		/// <summary>Whether the panel takes the room the others leave.</summary>
		public bool Stretch
		{
			get { return m_stretch; }
			set
			{
				m_stretch = value;
				Label.AutoSize = !value && m_minimumSize == 0;
			}
		}

		/// <summary>The least width of the panel.</summary>
		public int MinimumSize
		{
			get { return m_minimumSize; }
			set
			{
				m_minimumSize = value;
				if (!m_stretch)
				{
					Label.AutoSize = false;
					Label.Width = value;
				}
			}
		}
	}
}

// Stand-in for TD.SandBar's ToolBarContainer and SandBarManager (Divelements SandBar, not served by
// any registry): a panel at an edge of a form that stacks its toolbars, and the component that
// gives the toolbars of its containers a common renderer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TD.SandBar
{
	public class SandBarManager : Component
	{
		private readonly List<ToolBarContainer> m_containers = new List<ToolBarContainer>();
		private Form m_ownerForm;
		private ToolStripRenderer m_renderer;

		public SandBarManager()
		{
		}

		public SandBarManager(IContainer container)
			: this()
		{
			container.Add(this);
		}

		public Form OwnerForm
		{
			get { return m_ownerForm; }
			set { m_ownerForm = value; }
		}

		/// <summary>The renderer of the toolbars in the manager's containers.</summary>
		public ToolStripRenderer Renderer
		{
			get { return m_renderer; }
			set
			{
				m_renderer = value;
				foreach (ToolBarContainer container in m_containers)
				{
					foreach (ToolBar toolBar in container.ToolBars)
					{
						toolBar.Renderer = value;
					}
				}
			}
		}

		/// <summary>The toolbars of all the manager's containers.</summary>
		public ToolBar[] GetToolBars()
		{
			var toolBars = new List<ToolBar>();
			foreach (ToolBarContainer container in m_containers)
			{
				foreach (ToolBar toolBar in container.ToolBars)
				{
					toolBars.Add(toolBar);
				}
			}
			return toolBars.ToArray();
		}

		internal void Register(ToolBarContainer container)
		{
			if (!m_containers.Contains(container))
			{
				m_containers.Add(container);
			}
		}

	}

	public class ToolBarContainer : Panel
	{
		private Guid m_guid;
		private SandBarManager m_manager;

		public Guid Guid
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		public SandBarManager Manager
		{
			get { return m_manager; }
			set
			{
				m_manager = value;
				if (value != null)
				{
					value.Register(this);
				}
			}
		}

		internal IEnumerable<ToolBar> ToolBars
		{
			get
			{
				foreach (Control control in Controls)
				{
					ToolBar toolBar = control as ToolBar;
					if (toolBar != null)
					{
						yield return toolBar;
					}
				}
			}
		}

		private bool IsVertical
		{
			get { return Dock == DockStyle.Left || Dock == DockStyle.Right; }
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			ToolBar toolBar = e.Control as ToolBar;
			if (toolBar != null)
			{
				toolBar.Dock = IsVertical ? DockStyle.Left : DockStyle.Top;
				if (m_manager != null && m_manager.Renderer != null && toolBar.RenderMode == ToolStripRenderMode.ManagerRenderMode)
				{
					toolBar.Renderer = m_manager.Renderer;
				}
				// The first toolbar added is the top line; later ones go below it.
				toolBar.BringToFront();
			}
		}

		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged(e);
			foreach (ToolBar toolBar in ToolBars)
			{
				toolBar.Dock = IsVertical ? DockStyle.Left : DockStyle.Top;
			}
		}

		/// <summary>Sizes the container to the toolbars it shows; empty, it takes no room.</summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			if (Dock != DockStyle.None && Dock != DockStyle.Fill)
			{
				int size = 0;
				foreach (ToolBar toolBar in ToolBars)
				{
					if (toolBar.Visible || !Visible)
					{
						size += IsVertical ? toolBar.Width : toolBar.Height;
					}
				}
				if (IsVertical)
				{
					Width = size;
				}
				else
				{
					Height = size;
				}
			}
			base.OnLayout(e);
		}
	}
}

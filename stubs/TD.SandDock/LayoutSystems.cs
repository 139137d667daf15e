// Stand-in for TD.SandDock's layout systems (Divelements SandDock, not served by any registry):
// the tree that says which windows a container holds and in what order. This replacement shows
// every window of a container as one of its tabs, in the order of the tree.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock
{
	public abstract class LayoutSystemBase
	{
		private SizeF m_workingSize;
		private DockContainer m_dockContainer;

		protected LayoutSystemBase()
		{
		}

		protected LayoutSystemBase(int desiredWidth, int desiredHeight)
		{
			m_workingSize = new SizeF(desiredWidth, desiredHeight);
		}

		internal SizeF WorkingSize
		{
			get { return m_workingSize; }
			set { m_workingSize = value; }
		}

		/// <summary>The container the layout system is shown in.</summary>
		internal DockContainer DockContainer
		{
			get { return m_dockContainer; }
		}

		internal abstract IEnumerable<ControlLayoutSystem> ControlLayoutSystems { get; }

		internal virtual void Attach(DockContainer container)
		{
			m_dockContainer = container;
		}
	}

	/// <summary>Holds child layout systems side by side.</summary>
	public class SplitLayoutSystem : LayoutSystemBase
	{
		private readonly LayoutSystemBaseCollection m_layoutSystems;
		private Orientation m_splitMode = Orientation.Horizontal;

		public SplitLayoutSystem()
		{
			m_layoutSystems = new LayoutSystemBaseCollection(this);
		}

		public SplitLayoutSystem(int desiredWidth, int desiredHeight, Orientation splitMode, LayoutSystemBase[] layoutSystems)
			: base(desiredWidth, desiredHeight)
		{
			m_layoutSystems = new LayoutSystemBaseCollection(this);
			m_splitMode = splitMode;
			foreach (LayoutSystemBase layoutSystem in layoutSystems)
			{
				m_layoutSystems.Add(layoutSystem);
			}
		}

		internal Orientation SplitMode
		{
			get { return m_splitMode; }
			set { m_splitMode = value; }
		}

		public LayoutSystemBaseCollection LayoutSystems
		{
			get { return m_layoutSystems; }
		}

		internal override IEnumerable<ControlLayoutSystem> ControlLayoutSystems
		{
			get
			{
				foreach (LayoutSystemBase layoutSystem in m_layoutSystems)
				{
					foreach (ControlLayoutSystem controlLayout in layoutSystem.ControlLayoutSystems)
					{
						yield return controlLayout;
					}
				}
			}
		}

		internal override void Attach(DockContainer container)
		{
			base.Attach(container);
			foreach (LayoutSystemBase layoutSystem in m_layoutSystems)
			{
				layoutSystem.Attach(container);
			}
		}

		public class LayoutSystemBaseCollection : Collection<LayoutSystemBase>
		{
			private readonly SplitLayoutSystem m_owner;

			internal LayoutSystemBaseCollection(SplitLayoutSystem owner)
			{
				m_owner = owner;
			}

			protected override void InsertItem(int index, LayoutSystemBase item)
			{
				base.InsertItem(index, item);
				if (m_owner.DockContainer != null)
				{
					item.Attach(m_owner.DockContainer);
				}
			}

			protected override void RemoveItem(int index)
			{
				LayoutSystemBase item = this[index];
				base.RemoveItem(index);
				foreach (ControlLayoutSystem controlLayout in item.ControlLayoutSystems)
				{
					foreach (DockControl control in controlLayout.Controls.ToArray())
					{
						controlLayout.Controls.Remove(control);
					}
				}
			}
		}
	}

	/// <summary>The windows of a ControlLayoutSystem, in tab order.</summary>
	public class DockControlCollection : Collection<DockControl>
	{
		private readonly ControlLayoutSystem m_owner;

		internal DockControlCollection(ControlLayoutSystem owner)
		{
			m_owner = owner;
		}

		internal DockControl[] ToArray()
		{
			DockControl[] result = new DockControl[Count];
			CopyTo(result, 0);
			return result;
		}

		/// <summary>A window moves here from any other layout system it was in.</summary>
		protected override void InsertItem(int index, DockControl item)
		{
			if (item.CurrentLayoutSystem != null && item.CurrentLayoutSystem != m_owner)
			{
				item.CurrentLayoutSystem.Controls.Remove(item);
			}
			int oldIndex = IndexOf(item);
			if (oldIndex >= 0)
			{
				base.RemoveItem(oldIndex);
				if (oldIndex < index)
				{
					index--;
				}
			}
			base.InsertItem(System.Math.Min(index, Count), item);
			item.CurrentLayoutSystem = m_owner;
			if (m_owner.DockContainer != null)
			{
				m_owner.DockContainer.Adopt(item);
			}
		}

		protected override void RemoveItem(int index)
		{
			DockControl item = this[index];
			base.RemoveItem(index);
			if (item.CurrentLayoutSystem == m_owner)
			{
				item.CurrentLayoutSystem = null;
			}
			if (m_owner.SelectedControl == item)
			{
				m_owner.SelectedControl = Count > 0 ? this[Count - 1] : null;
			}
			if (m_owner.DockContainer != null)
			{
				m_owner.DockContainer.Release(item);
			}
		}
	}

	/// <summary>Holds windows shown as tabs; may be collapsed to its tabs at the edge.</summary>
	public class ControlLayoutSystem : LayoutSystemBase
	{
		private readonly DockControlCollection m_controls;
		private DockControl m_selectedControl;
		private bool m_collapsed;

		public ControlLayoutSystem()
		{
			m_controls = new DockControlCollection(this);
		}

		public ControlLayoutSystem(int desiredWidth, int desiredHeight, DockControl[] controls, DockControl selectedControl)
			: base(desiredWidth, desiredHeight)
		{
			m_controls = new DockControlCollection(this);
			foreach (DockControl control in controls)
			{
				m_controls.Add(control);
			}
			m_selectedControl = selectedControl;
		}

		public DockControlCollection Controls
		{
			get { return m_controls; }
		}

		public DockControl SelectedControl
		{
			get { return m_selectedControl; }
			set
			{
				m_selectedControl = value;
				if (DockContainer != null && value != null && DockContainer.SelectedControl != value)
				{
					DockContainer.SelectedControl = value;
				}
			}
		}

		public bool Collapsed
		{
			get { return m_collapsed; }
			set
			{
				m_collapsed = value;
				if (DockContainer != null)
				{
					DockContainer.UpdateCollapsed();
				}
			}
		}

		internal override IEnumerable<ControlLayoutSystem> ControlLayoutSystems
		{
			get { yield return this; }
		}

		internal override void Attach(DockContainer container)
		{
			base.Attach(container);
			foreach (DockControl control in m_controls)
			{
				container.Adopt(control);
			}
			if (m_selectedControl != null)
			{
				container.SelectedControl = m_selectedControl;
			}
			container.UpdateCollapsed();
		}
	}

	/// <summary>The layout system of documents in a DocumentContainer.</summary>
	public class DocumentLayoutSystem : ControlLayoutSystem
	{
		public DocumentLayoutSystem()
		{
		}

		public DocumentLayoutSystem(int desiredWidth, int desiredHeight, DockControl[] controls, DockControl selectedControl)
			: base(desiredWidth, desiredHeight, controls, selectedControl)
		{
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Desktops.Design
{
	/// <summary>
	/// Missing from the first commit: shows a <see cref="Desktops.Desktop"/>. Its one child is the
	/// desktop surface (the desktop's size) holding nested SplitContainers, one per split region.
	/// In design mode each leaf is a <see cref="DesktopRegionEditorControl"/> (tagged with its
	/// <see cref="RegionProperties"/>, splitters with <see cref="SplitterProperties"/>) and the
	/// outline form edits the tree; at run time each leaf holds its presentation's control.
	/// </summary>
	public class DesktopControl : UserControl
	{
		private Desktop m_desktop;
		private bool m_isDirty;
		private bool m_designMode;
		private readonly Dictionary<Control, Guid> m_regionIds = new Dictionary<Control, Guid>();
		private readonly Dictionary<Guid, Panel> m_regionPanels = new Dictionary<Guid, Panel>();
		private DesktopEditorOutlineForm m_outlineForm;

		public DesktopControl()
		{
			AutoScroll = true;
		}

		public event EventHandler DesktopOpened;

		public Desktop Desktop
		{
			get { return m_desktop; }
		}

		/// <summary>
		/// Whether the scroll position is kept when the desktop is rebuilt.
		/// </summary>
		public bool UseScrollOffset { get; set; }

		public bool IsDirty
		{
			get { return m_isDirty; }
			set
			{
				m_isDirty = value;
				UpdateText();
			}
		}

		/// <summary>
		/// The desktop surface, parent of the root region.
		/// </summary>
		public Control RootRegionEditorControl
		{
			get { return Controls.Count > 0 ? Controls[0] : null; }
		}

		public Size DesktopSize
		{
			get { return RootRegionEditorControl != null ? RootRegionEditorControl.Size : Size.Empty; }
			set
			{
				if (RootRegionEditorControl != null && RootRegionEditorControl.Size != value)
				{
					RootRegionEditorControl.Size = value;
					IsDirty = true;
				}
			}
		}

		public void OpenDesktop(Desktop desktop, bool designMode)
		{
			Constraints.CheckNotNull(desktop, "desktop");
			Point scroll = AutoScrollPosition;
			SuspendLayout();
			try
			{
				ClearDesktop();
				m_desktop = desktop;
				m_designMode = designMode;
				var surface = new Panel { Size = new Size(desktop.Width, desktop.Height), Location = Point.Empty };
				if (!designMode && desktop.ResizeToDesktop)
					surface.Dock = DockStyle.Fill;
				Controls.Add(surface);
				AddRegion(desktop.RootRegion, surface);
				if (UseScrollOffset)
					AutoScrollPosition = new Point(-scroll.X, -scroll.Y);
			}
			finally
			{
				ResumeLayout();
			}
			m_isDirty = false;
			UpdateText();
			if (designMode)
				OnTreeUpdated();
			EventHandler handler = DesktopOpened;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Builds the region tree from the controls as the user has edited them.
		/// </summary>
		public DesktopRegion CreateDesktopRegions()
		{
			if (RootRegionEditorControl == null || RootRegionEditorControl.Controls.Count == 0)
				return new DesktopRegion();
			return CreateRegion(RootRegionEditorControl.Controls[0]);
		}

		public Guid QueryRegionIdFromControl(Control control)
		{
			Guid id;
			return control != null && m_regionIds.TryGetValue(control, out id) ? id : Guid.Empty;
		}

		/// <summary>
		/// Whether one region already shows its presentation's name (only one may).
		/// </summary>
		public bool IsShowFlagActive()
		{
			foreach (Control control in m_regionIds.Keys)
			{
				var properties = control.Tag as RegionProperties;
				if (properties != null && properties.ShowMnemoName)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Called when regions are added or removed: the outline form shows the new tree.
		/// </summary>
		public void OnTreeUpdated()
		{
			if (!m_designMode || m_desktop == null)
				return;
			if (m_outlineForm == null || m_outlineForm.IsDisposed)
			{
				m_outlineForm = new DesktopEditorOutlineForm(this);
				m_outlineForm.Owner = FindForm();
				m_outlineForm.Show();
			}
			else
			{
				m_outlineForm.UpdateTree();
			}
		}

		public void SelectControlInOutlineForm(Control control)
		{
			if (m_outlineForm != null && !m_outlineForm.IsDisposed)
				m_outlineForm.SelectControl(control);
		}

		/// <summary>
		/// Makes the desktop exactly as large as the visible area.
		/// </summary>
		public void AdjustItselfSizeToClientSize()
		{
			DesktopSize = ClientSize;
		}

		/// <summary>
		/// Shows the presentation in the region (run time), replacing what the region showed.
		/// </summary>
		public bool OpenPresentationInRegion(Guid regionId, IPresentation presentation, object parameters)
		{
			Panel panel;
			if (!m_regionPanels.TryGetValue(regionId, out panel))
				return false;
			ShowPresentation(panel, presentation, parameters);
			return true;
		}

		/// <summary>
		/// The region (id) whose panel holds the control, or Guid.Empty.
		/// </summary>
		public Guid FindRegionId(Control control)
		{
			for (Control current = control; current != null; current = current.Parent)
			{
				foreach (KeyValuePair<Guid, Panel> entry in m_regionPanels)
				{
					if (entry.Value == current)
						return entry.Key;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// The presentations shown at run time, in region order.
		/// </summary>
		public IList<IPresentation> GetOpenedPresentations()
		{
			var result = new List<IPresentation>();
			foreach (Panel panel in m_regionPanels.Values)
			{
				var presentation = panel.Tag as IPresentation;
				if (presentation != null)
					result.Add(presentation);
			}
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ClearDesktop();
				if (m_outlineForm != null)
					m_outlineForm.Dispose();
			}
			base.Dispose(disposing);
		}

		private void ClearDesktop()
		{
			while (Controls.Count > 0)
			{
				Control control = Controls[0];
				Controls.RemoveAt(0);
				control.Dispose();
			}
			m_regionIds.Clear();
			m_regionPanels.Clear();
			m_desktop = null;
		}

		private void UpdateText()
		{
			string text = m_desktop == null ? string.Empty : m_desktop.FullName + (m_isDirty ? "*" : string.Empty);
			if (Text != text)
				Text = text;
		}

		private void AddRegion(DesktopRegion region, Control parent)
		{
			if (region.FirstRegion != null && region.SecondRegion != null)
			{
				var container = new SplitContainer
				{
					Orientation = region.IsVerticalSplitter ? Orientation.Vertical : Orientation.Horizontal,
					Dock = DockStyle.Fill,
					Size = parent.ClientRectangle.Size,
					Panel1MinSize = m_desktop.SplitPanelMinSize,
					Panel2MinSize = m_desktop.SplitPanelMinSize,
					IsSplitterFixed = !m_designMode,
					BackColor = region.Color
				};
				if (region.SplitterPosition > 0)
					container.SplitterDistance = region.SplitterPosition;
				if (m_designMode)
					container.Tag = new SplitterProperties(this, container, region.Color);
				parent.Controls.Add(container);
				AddRegion(region.FirstRegion, container.Panel1);
				AddRegion(region.SecondRegion, container.Panel2);
				return;
			}

			if (m_designMode)
			{
				var editor = new DesktopRegionEditorControl(this) { Dock = DockStyle.Fill, BackColor = region.Color };
				m_regionIds[editor] = region.Id;
				editor.Tag = new RegionProperties(this, editor, region.Color, region.ShowMnemoName, true);
				parent.Controls.Add(editor);
				editor.PresentationLocator = region.Locator;
				return;
			}

			var panel = new Panel { Dock = DockStyle.Fill, BackColor = region.Color };
			m_regionIds[panel] = region.Id;
			m_regionPanels[region.Id] = panel;
			parent.Controls.Add(panel);
			if (region.Locator != null)
			{
				var presentation = region.Locator.Find(m_desktop.ProjectItem) as IPresentation;
				if (presentation != null)
					ShowPresentation(panel, presentation, null);
			}
		}

		private void ShowPresentation(Panel panel, IPresentation presentation, object parameters)
		{
			while (panel.Controls.Count > 0)
			{
				Control old = panel.Controls[0];
				panel.Controls.RemoveAt(0);
				old.Dispose();
			}
			var control = (Control)presentation.CreateControl(null);
			var scalable = control as IScalablePresentationControl;
			if (scalable != null)
			{
				scalable.ScaleType = m_desktop.AutoScalePresentation ? ScaleType.Proportional : ScaleType.No;
				scalable.ScaleMode = m_desktop.ScaleMode;
			}
			control.Dock = DockStyle.Fill;
			panel.Controls.Add(control);
			panel.Tag = presentation;
			var presentationControl = control as IPresentationControl;
			if (presentationControl != null)
				presentationControl.OpenPresentation(presentation, parameters);
		}

		private DesktopRegion CreateRegion(Control control)
		{
			var container = control as SplitContainer;
			if (container != null)
			{
				var splitter = container.Tag as SplitterProperties;
				var region = new DesktopRegion
				{
					IsVerticalSplitter = container.Orientation == Orientation.Vertical,
					SplitterPosition = container.SplitterDistance,
					Color = splitter != null ? splitter.Color : container.BackColor,
					FirstRegion = CreateRegion(container.Panel1.Controls[0]),
					SecondRegion = CreateRegion(container.Panel2.Controls[0])
				};
				return region;
			}

			var properties = control.Tag as RegionProperties;
			var editor = control as DesktopRegionEditorControl;
			return new DesktopRegion(properties != null ? properties.Id : Guid.NewGuid())
			{
				Locator = editor != null ? editor.PresentationLocator : null,
				Color = properties != null ? properties.Color : control.BackColor,
				ShowMnemoName = properties != null && properties.ShowMnemoName
			};
		}
	}
}

/*
 * Provides one editable region of a desktop layout designer. Each region shows a presentation
 * link, an icon and size text. A region can be split into two regions, removed so that its sibling
 * takes the split's place, or given a presentation through a dialog, a link click or drag and
 * drop. Regions sit inside SplitContainer panels under a DesktopControl. Every layout or
 * presentation change sets that host's IsDirty flag, and each structural change ends with
 * OnTreeUpdated. The assigned presentation's preferred size drives both the dotted outline painted
 * in the background and the size text and tooltips built by UpdateUI.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;
using TD.SandBar;

namespace Ralvatix.SCADA.Core.Desktops.Design
{
	internal class DesktopRegionEditorControl : UserControl
	{
		private readonly DesktopControl m_desktopControl;
		private PresentationLocator m_locator;
		/// <summary>
		/// Preferred size of the presentation resolved from m_locator; it stays empty when nothing
		/// resolves, which turns off the outline and the size comparison.
		/// </summary>
		private Size m_prefferedSize;
		/// <summary>
		/// Context menu registered with the shell's bar manager for this control; it is
		/// unregistered and disposed in Dispose.
		/// </summary>
		private readonly MenuBarItem m_contextMenu;

		#region Designer fields
		private IContainer components;
		private ImageList m_imageList;
		private PictureBox m_pictureBox;
		private LinkLabel m_linkLabel;
		private Label m_infoLabel;
		private ToolTip m_infoTooltip;
		#endregion

		public DesktopRegionEditorControl(DesktopControl desktopControl)
		{
			m_desktopControl = desktopControl;

			InitializeComponent();
			m_infoTooltip.ToolTipTitle = Strings.RegionProperties;

			m_contextMenu = Shell.Instance.BarManager.CreateContextMenu(this);
			((MenuItemBase) m_contextMenu).BeforePopup += BeforePopupEventHandler;

			DragDrop += OnDragDrop;
			DragOver += OnDragOver;
			AllowDrop = true;

			// m_prefferedSize is still empty here, so the first info text uses the simple size
			// format.
			UpdateUI();
		}

		#region Public Properties
		public PresentationLocator PresentationLocator
		{
			get { return m_locator; }
			set
			{
				// Marks the desktop dirty on every assignment, even when the same locator is set
				// again.
				m_locator = value;

				m_desktopControl.IsDirty = true;
				object context = m_desktopControl.Desktop != null ? m_desktopControl.Desktop.ProjectItem : null;
				// Resolves the locator against the desktop's project item, or against null when
				// there is no desktop, and updates the link label and picture box to match.
				IPresentation presentation = Utilities.FindPresentationAndUpdateState(m_locator, context, m_linkLabel, m_pictureBox);
				if (presentation != null)
					m_prefferedSize = presentation.PreferedSize;
				else
					m_prefferedSize = new Size();

				// Only a null locator replaces the link text with the prompt; a locator that fails
				// to resolve keeps whatever text the utility set.
				if (m_locator == null)
					m_linkLabel.Text = Strings.SelectPresentationHere;

				Invalidate();
				UpdateUI();
			}
		}

		public Size PresentationPrefferedSize
		{
			get { return m_prefferedSize; }
		}
		#endregion

		/// <summary>
		/// Resizes, including splitter drags, change whether the preferred size fits, so the info
		/// text is rebuilt here.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			m_desktopControl.IsDirty = true;
			UpdateUI();
			base.OnSizeChanged(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if (m_prefferedSize.IsEmpty)
				return;
			using (Pen pen = new Pen(Color.Red))
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				// One is subtracted so the right and bottom edges stay inside the preferred area;
				// a 200x100 preferred size draws a 199x99 rectangle covering pixels 0..199 and
				// 0..99.
				e.Graphics.DrawRectangle(pen, new Rectangle(ClientRectangle.Location,
																			new Size(m_prefferedSize.Width - 1, m_prefferedSize.Height - 1)));
			}
		}

		/// <summary>
		/// The menu is rebuilt on each popup so it follows current state: Properties is always
		/// shown, and edit items appear only for an existing, writable desktop. Remove Region needs
		/// a SplitterPanel parent, so the root region cannot be removed.
		/// </summary>
		private void BeforePopupEventHandler(object sender, MenuPopupEventArgs e)
		{
			MenuBarItem barItem = (MenuBarItem)sender;
			barItem.Items.Clear();

			MenuButtonItem buttonitem = new MenuButtonItem(Strings.Properties);
			buttonitem.Icon = LR.GetIcon("Properties.ico");
			buttonitem.Activate += OnShowPropertiesMenu;
			barItem.Items.Add(buttonitem);

			if (m_desktopControl.Desktop == null)
				return;

			if (!m_desktopControl.Desktop.IsReadOnly)
			{
				buttonitem = new MenuButtonItem(Strings.AddVerticalSplitter);
				buttonitem.BeginGroup = true;
				buttonitem.Icon = LR.GetIcon("BoundsVert2.ico");
				buttonitem.Activate += OnAddVerticalSplitter;
				barItem.Items.Add(buttonitem);

				buttonitem = new MenuButtonItem(Strings.AddHorizontalSplitter);
				buttonitem.Icon = LR.GetIcon("BoundsHorz2.ico");
				buttonitem.Activate += OnAddHorisontalSplitter;
				barItem.Items.Add(buttonitem);

				buttonitem = new MenuButtonItem(Strings.AddPresentationLocator);
				buttonitem.Icon = LR.GetIcon("Presentation.ico");
				buttonitem.Activate += OnSetPresentationLocatorMenu;
				barItem.Items.Add(buttonitem);

				if (PresentationLocator != null)
				{
					buttonitem = new MenuButtonItem(Strings.RemovePresentationLocator);
					buttonitem.Icon = LR.GetIcon("DeleteItem.ico");
					buttonitem.Activate += OnRemovePresentationLocatorMenu;
					barItem.Items.Add(buttonitem);
				}

				SplitterPanel panel = Parent as SplitterPanel;
				if (panel != null)
				{
					buttonitem = new MenuButtonItem(Strings.RemoveRegion);
					buttonitem.Icon = LR.GetIcon("Delete.ico");
					buttonitem.BeginGroup = true;
					buttonitem.Activate += OnRemoveControl;
					barItem.Items.Add(buttonitem);
				}
			}
		}

		private void OnShowPropertiesMenu(object sender, EventArgs e)
		{
			m_desktopControl.SelectControlInOutlineForm(this);
		}

		private void OnSetPresentationLocatorMenu(object sender, EventArgs e)
		{
			SetPresentationLocator();
		}

		private void OnRemovePresentationLocatorMenu(object sender, EventArgs e)
		{
			PresentationLocator = null;
		}

		private void OnSetPresentationLocatorLink(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Only left clicks open the presentation chooser.
			if (e.Button != MouseButtons.Left)
				return;
			SetPresentationLocator();
		}

		private void OnAddVerticalSplitter(object sender, EventArgs e)
		{
			AddSplitter(Orientation.Vertical);
		}

		private void OnAddHorisontalSplitter(object sender, EventArgs e)
		{
			AddSplitter(Orientation.Horizontal);
		}

		private void OnRemoveControl(object sender, EventArgs e)
		{
			m_desktopControl.IsDirty = true;

			// The menu only offers this when the parent is a SplitterPanel; the panel's parent is
			// the SplitContainer, and that container's parent hosts it.
			SplitterPanel panel = (SplitterPanel)Parent;
			Control transform = panel.Parent.Parent;
			transform.SuspendLayout();
			try
			{
				Control controlToSave;
				SplitContainer oldTransform = (SplitContainer)panel.Parent;
				// Each panel is expected to hold exactly one child, either a region or a nested
				// split container, so the other panel's child is the sibling that survives.
				if (oldTransform.Panel1.Controls[0] == this)
					controlToSave = oldTransform.Panel2.Controls[0];
				else
					controlToSave = oldTransform.Panel1.Controls[0];

				// The sibling is detached before the container is disposed; disposing a control
				// disposes its children, so this region goes with the container while the sibling
				// lives on.
				controlToSave.Parent.Controls.Remove(controlToSave);
				transform.Controls.Remove(oldTransform);
				transform.Controls.Add(controlToSave);
				oldTransform.Dispose();
			}
			finally
			{
				transform.ResumeLayout();
				// Runs in finally so the host refreshes even when restructuring throws.
				m_desktopControl.OnTreeUpdated();
			}
		}

		/// <summary>
		/// Replaces this region in its parent with a new SplitContainer: this region moves into
		/// Panel1 and a fresh empty region goes into Panel2.
		/// </summary>
		private void AddSplitter(Orientation orientation)
		{
			if (!CheckLevels())
				return;

			m_desktopControl.IsDirty = true;

			Control parent = Parent;
			parent.SuspendLayout();
			try
			{
				SplitContainer newTransform = new SplitContainer();
				newTransform.Orientation = orientation;
				newTransform.Panel1MinSize = m_desktopControl.Desktop.SplitPanelMinSize;
				newTransform.Panel2MinSize = m_desktopControl.Desktop.SplitPanelMinSize;
				newTransform.Tag = new SplitterProperties(m_desktopControl, newTransform, newTransform.BackColor);
				newTransform.Dock = DockStyle.Fill;
				// The size is set before SplitterDistance so the halfway point comes from the
				// parent; a parent 800 wide with a vertical split gives a distance of 400.
				newTransform.Size = parent.ClientRectangle.Size;
				newTransform.SplitterDistance = orientation == Orientation.Vertical ? newTransform.ClientRectangle.Width / 2 : newTransform.ClientRectangle.Height / 2;

				// This region must leave its current parent before it can be added to Panel1.
				parent.Controls.Remove(this);
				Dock = DockStyle.Fill;
				newTransform.Panel1.Controls.Add(this);

				DesktopRegionEditorControl desktopRegionEditorControl = new DesktopRegionEditorControl((m_desktopControl));
				desktopRegionEditorControl.Dock = DockStyle.Fill;
				desktopRegionEditorControl.Tag = new RegionProperties(m_desktopControl, desktopRegionEditorControl, desktopRegionEditorControl.BackColor, false, !m_desktopControl.IsShowFlagActive());

				newTransform.Panel2.Controls.Add(desktopRegionEditorControl);
				// The container is attached last, after both panels are filled, while the parent's
				// layout is still suspended.
				parent.Controls.Add(newTransform);
			}
			finally
			{
				parent.ResumeLayout();
				m_desktopControl.OnTreeUpdated();
			}
		}

		private void SetPresentationLocator()
		{
			if (m_desktopControl.Desktop == null)
				return;
			// The chooser allows a single Presentation from the project and preselects the one the
			// current locator resolves to.
			using (PeekProjectElementForm chooseItemForm = new PeekProjectElementForm())
			{
				chooseItemForm.HelpTopicId = "Desktops";
				chooseItemForm.IsMultySelect = false;
				chooseItemForm.Text = Strings.SelectPresentation;
				chooseItemForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
				chooseItemForm.TypeToSelect = typeof(Presentation);
				if (PresentationLocator != null)
					chooseItemForm.SelectedItem = PresentationLocator.Find(m_desktopControl.Desktop.ProjectItem);

				// On OK a new locator is stored with a path relative to the desktop's project
				// item; on cancel the current locator stays.
				if (chooseItemForm.ShowDialog() == DialogResult.OK)
					PresentationLocator = PresentationLocator.Create((IPresentation)chooseItemForm.SelectedItem, m_desktopControl.Desktop.ProjectItem, PathType.Relative);
			}
		}

		private void UpdateUI()
		{
			string info;
			if (m_prefferedSize.IsEmpty)
				info = StringUtilities.Format(Strings.DesktopRegionSizeSimple, ClientRectangle.Width, ClientRectangle.Height);
			else
			{
				info = StringUtilities.Format(Strings.DesktopRegionSize, ClientRectangle.Width, ClientRectangle.Height,
																						m_prefferedSize.Width, m_prefferedSize.Height);
				// Warns when the preferred rectangle, placed at the client origin, does not fit; a
				// 300x200 client with a 400x150 preferred size overflows in width.
				if (!ClientRectangle.Contains(new Rectangle(ClientRectangle.Location, m_prefferedSize)))
				{
					info += Environment.NewLine;
					info += Strings.SmallRegionWarning;
				}
			}

			m_infoLabel.Text = info;

			// The tooltip joins the link text, size info and usage hint, and is set on this
			// control and all three children so it shows anywhere over the region.
			string text = m_linkLabel.Text;
			text += Environment.NewLine;
			text += info;
			text += Environment.NewLine;
			text += Strings.RegionUseContextMenu;

			m_infoTooltip.SetToolTip(this, text);
			m_infoTooltip.SetToolTip(m_pictureBox, text);
			m_infoTooltip.SetToolTip(m_linkLabel, text);
			m_infoTooltip.SetToolTip(m_infoLabel, text);
		}

		private bool CheckLevels()
		{
			int levels = CalculateLevels(m_desktopControl, 0);
			// The count covers every split container under the whole desktop. At 10 or more the
			// split is refused, and the message reports levels + 1, the count the split would have
			// produced.
			if (levels >= 10)
			{
				using (MessageDialog messageDialog = new MessageDialog(StringUtilities.Format(Strings.DesktopMaximulLevelsReached, levels + 1)))
				{
					messageDialog.ShowDialog(this);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Walks all descendants and adds one per SplitContainer, passing a running total down and
		/// back. It counts every container, not nesting depth, so two side-by-side splits count as
		/// 2.
		/// </summary>
		private static int CalculateLevels(Control control, int currentLevel)
		{
			foreach (Control child in control.Controls)
			{
				if (child is SplitContainer)
					currentLevel++;
				currentLevel = CalculateLevels(child, currentLevel);
			}
			return currentLevel;
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			// Every drag is offered a link; the payload is checked only on drop.
			e.Effect = DragDropEffects.Link;
		}

		private void OnDragDrop(object sender, DragEventArgs e)
		{
			// Drops are ignored without a desktop or when it is read-only. Only a single-item
			// payload that is an IPresentation is used, and anything else is ignored.
			if (m_desktopControl.Desktop == null || m_desktopControl.Desktop.IsReadOnly)
				return;
			System.Collections.IList items = ClipboardBoundObjectFactory.Unpack(e.Data);
			if (items == null || items.Count == 0)
				return;

			if (items.Count == 1)
			{
				IPresentation presentation = items[0] as IPresentation;
				if (presentation != null)
				{
					PresentationLocator = PresentationLocator.Create(presentation, m_desktopControl.Desktop.ProjectItem, PathType.Relative);
				}
			}
		}

		#region Designer code
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			// The context menu is unregistered from the bar manager before it is disposed.
			if (disposing && m_contextMenu != null)
			{
				Shell.Instance.BarManager.RemoveContextMenu(this, m_contextMenu);
				m_contextMenu.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesktopRegionEditorControl));
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_pictureBox = new System.Windows.Forms.PictureBox();
			this.m_linkLabel = new System.Windows.Forms.LinkLabel();
			this.m_infoLabel = new System.Windows.Forms.Label();
			this.m_infoTooltip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
			this.SuspendLayout();
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imageList.Images.SetKeyName(0, "BoundsVert2.ico");
			this.m_imageList.Images.SetKeyName(1, "BoundsHorz2.ico");
			this.m_imageList.Images.SetKeyName(2, "Presentation.ico");
			this.m_imageList.Images.SetKeyName(3, "Delete.ico");
			resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
			this.m_pictureBox.Name = "m_pictureBox";
			this.m_pictureBox.TabStop = false;
			resources.ApplyResources(this.m_linkLabel, "m_linkLabel");
			this.m_linkLabel.AutoEllipsis = true;
			this.m_linkLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_linkLabel.Name = "m_linkLabel";
			this.m_linkLabel.TabStop = true;
			this.m_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSetPresentationLocatorLink);
			resources.ApplyResources(this.m_infoLabel, "m_infoLabel");
			this.m_infoLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_infoLabel.Name = "m_infoLabel";
			this.m_infoTooltip.IsBalloon = true;
			this.m_infoTooltip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.m_infoLabel);
			this.Controls.Add(this.m_linkLabel);
			this.Controls.Add(this.m_pictureBox);
			this.Name = "DesktopRegionEditorControl";
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}

using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	///  Multi Tabbed Container.
	/// </summary>
	/// <seealso cref="UserControl" />
	public class ObjectPropertySheetTabControl : UserControl
	{
		/// <summary>
		/// BeforeSelectTabDelegate AfterSelectTabDelegate.
		/// </summary>
		/// <param name="sender">AfterSelectTabDelegate Sender.</param>
		/// <param name="e">AfterSelectTabDelegate Event arguments.</param>
		[Browsable(false)]
		public event System.EventHandler<BeforeSelectObjectEventArgs<ObjectTabData>> BeforeSelectTabChanged;

		/// <summary>
		/// AfterSelectTabDelegate.
		/// </summary>
		/// <param name="sender">AfterSelectTabDelegate Sender.</param>
		/// <param name="e">AfterSelectTabDelegate Event arguments.</param>
		[Browsable(false)]
		public event System.EventHandler<AfterSelectObjectEventArgs<ObjectTabData>> AfterSelectTabChanged;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectPropertySheetTabControl"/> class.
		/// </summary>
		public ObjectPropertySheetTabControl()
		{
			InitializeComponent();
			InitializeControls();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectPropertySheetTabControl" /> class.
		/// </summary>
		/// <param name="controller">The controller.</param>
		/// <exception cref="System.ArgumentNullException"><attr>controller</attr> is null.</exception>
		public ObjectPropertySheetTabControl(ITabPropertyController controller)
		{
			// The controller is checked before the designer layout is built, so a null argument
			// fails before any child controls exist.
			Constraints.CheckNotNull(controller, "controller");
			InitializeComponent();
			m_Controller = controller;
			InitializeControls();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Inits the controls.
		/// </summary>
		private void InitializeControls()
		{
			InitTabControl();
			InitPropertyGrid();
		}

		/// <summary>
		/// Inits the tab control.
		/// </summary>
		private void InitTabControl()
		{
			m_TabControl.Alignment = TabAlignment.Top;
			m_TabControl.SizeMode = TabSizeMode.Normal;
			m_TabControl.Multiline = false;
			m_TabControl.Dock = DockStyle.Fill;
			m_TabControl.Visible = true;

			// for tab container must be setup a selecting    
			m_TabControl.Deselecting += TabControl_DeselectingChanged;
			m_TabControl.Deselected += TabControl_DeselectedChanged;
			m_TabControl.Selecting += TabControl_SelectingChanged;
			m_TabControl.Selected += TabControl_SelectedChanged;
		}

		/// <summary>
		/// Inits the property.
		/// </summary>
		private void InitPropertyGrid()
		{
			m_PropertyGrid.PropertySort = PropertySort.Categorized;
			m_PropertyGrid.Dock = DockStyle.Fill;
			// The grid stays hidden until a tab is selected and it has been moved onto that page.
			m_PropertyGrid.Visible = false;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The grid is detached from the tabs before the pages are cleared, so it is not
				// disposed along with a page.
				RemoveElements();
				var pages = m_TabControl.TabPages.Cast<TabPage>().ToArray();
				m_TabControl.TabPages.Clear();
				foreach (var page in pages)
				{
					page.Dispose();
				}

				FinalizeControls();
				m_PropertyGrid.Dispose();

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Finalizes the controls.
		/// </summary>
		private void FinalizeControls()
		{
			FinalPropertyGrid();
			FinalTabControl();
		}

		/// <summary>
		/// Finals the tab control.
		/// </summary>
		private void FinalTabControl()
		{
			// cut event
			m_TabControl.Selected -= TabControl_SelectedChanged;
			m_TabControl.Selecting -= TabControl_SelectingChanged;
			m_TabControl.Deselected -= TabControl_DeselectedChanged;
			m_TabControl.Deselecting -= TabControl_DeselectingChanged;
		}

		/// <summary>
		/// Finals the property grid.
		/// </summary>
		private void FinalPropertyGrid()
		{
			m_PropertyGrid.SelectedObject = null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a connected object.
		/// </summary>
		/// <value>An object with the interface <see cref="ICompositeObjectProvider"/></value>
		[Browsable(false)]
		public ICompositeObjectProvider EditingObject
		{
			get
			{
				return m_EditingObject;
			}
			set
			{
				// Setting the same instance again does nothing, which keeps the current tab
				// selection and the grid state.
				if (ReferenceEquals(m_EditingObject, value))
				{
					return;
				}

				// Old tabs are detached first. The new object's panels then reuse those pages.
				RemoveElements();
				m_EditingObject = value;
				AddElements();
				UpdateUI();
			}
		}

		/// <summary>
		/// Gets a current changing an editable object of the active tab.
		/// </summary>
		/// <value>An editable object of the active tab</value>
		[Browsable(false)]
		public object ActiveObject
		{
			get
			{
				if (m_TabControl.SelectedTab != null)
				{
					// Each tab's Tag holds the object its page edits.
					return m_TabControl.SelectedTab.Tag;
				}
				return null;
			}
		}
		#endregion

		#region Protected methods

		#region Component Overrides

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			LoadControls();
		}

		/// <summary>
		/// Loads the controls.
		/// </summary>
		private void LoadControls()
		{
			UpdateUI();
		}
		#endregion

		#endregion

		#region Private methods

		/// <summary>
		/// Notifies the controller about starting of selecting tab page.
		/// </summary>
		/// <param name="isSelecting">if set to <c>true</c> notified for selecting is occurs else for deselecting.</param>
		/// <param name="tab">Param selecting or deselecting tab page.</param>
		/// <returns>
		/// <see langword="true"/> if the event of change tab page is canceled, otherwise will be <see langword="false"/>.
		/// </returns>
		private bool NotifyBeforeSelectTab(bool isSelecting, TabPage tab)
		{
			var item = tab != null ? new ObjectTabData(tab.Text, tab.Tag) : null;

			// Without a controller, the public events decide. With no subscriber, a tab change is
			// never vetoed.
			if (m_Controller == null)
			{
				if (BeforeSelectTabChanged == null)
				{
					return false;
				}

				// propagate the event to the outside world.
				var args = new BeforeSelectObjectEventArgs<ObjectTabData>(isSelecting, item);
				BeforeSelectTabChanged(m_PropertyGrid, args);
				return args.Cancel;
			}

			// The controller returns true to allow the change, while this method returns true to
			// cancel it, hence the negation.
			return !m_Controller.BeforeSelectTabProperty(isSelecting, item, m_PropertyGrid);
		}

		/// <summary>
		/// Notifies the controller about selecting or starting of deselecting tab page.
		/// </summary>
		/// <param name="isSelected">if set to <c>true</c> occurs selecting else deselecting.</param>
		/// <param name="tab">Tab property.</param>
		private void NotifyAfterSelectTab(bool isSelected, TabPage tab)
		{
			var item = tab != null ? new ObjectTabData(tab.Text, tab.Tag) : null;

			if (m_Controller == null)
			{
				if (AfterSelectTabChanged != null)
				{
					// propagate the event to the outside world.
					var args = new AfterSelectObjectEventArgs<ObjectTabData>(isSelected, item);
					AfterSelectTabChanged(m_PropertyGrid, args);
				}
			}
			else
			{
				m_Controller.AfterSelectTabProperty(isSelected, item, m_PropertyGrid);
				// After a controller-handled change, the enabled state is refreshed, because the
				// controller may have altered the editing state.
				UpdateUI();
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// A method which informs about  deselecting tab page . <b>Set to property m_TabControl.DeselectingChanged.</b>
		/// </summary>
		/// <param name="sender"><see cref="TabControl"/> objetc.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void TabControl_DeselectingChanged(object sender, TabControlCancelEventArgs e)
		{
			if (e.TabPage == null)
			{
				return;
			}
			e.Cancel = NotifyBeforeSelectTab(false, e.TabPage);
		}

		/// <summary>
		/// Tabs the control after deselected.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void TabControl_DeselectedChanged(object sender, TabControlEventArgs e)
		{
			if (e.TabPage == null)
			{
				return;
			}
			// One property grid is shared by all tabs. It is released from the old page before
			// moving to the new one.
			m_PropertyGrid.SelectedObject = null;
			e.TabPage.Controls.Clear();
			NotifyAfterSelectTab(false, e.TabPage);
		}

		/// <summary>
		/// A method which informs about select tab page . <b>Set to property m_TabControl.SelectingChanged.</b>
		/// </summary>
		/// <param name="sender"><see cref="TabControl"/> object.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void TabControl_SelectingChanged(object sender, TabControlCancelEventArgs e)
		{
			if (e.TabPage == null)
			{
				return;
			}
			e.Cancel = NotifyBeforeSelectTab(true, e.TabPage);
		}

		/// <summary>
		/// A method which informs about an occur of selecting tab page. <b>Set to property m_TabControl.SelectedChanged</b>
		/// </summary>
		/// <param name="sender"><see cref="TabControl"/> object.</param>
		/// <param name="e">An object which contains the event data.</param>
		private void TabControl_SelectedChanged(object sender, TabControlEventArgs e)
		{
			if (e.TabPage == null)
			{
				return;
			}
			// This moves the shared grid onto the selected page and binds it to that page's
			// object.
			e.TabPage.Controls.Add(m_PropertyGrid);
			m_PropertyGrid.SelectedObject = e.TabPage.Tag;
			m_PropertyGrid.Visible = true;
			NotifyAfterSelectTab(true, e.TabPage);
		}
		#endregion

		#region Private fields

		private ITabPropertyController m_Controller;

		private ICompositeObjectProvider m_EditingObject;

		private IContainer components;

		private TabControl m_TabControl;

		private PropertyGrid m_PropertyGrid;
		#endregion

		private void UpdateUI()
		{
			// Tabs are enabled only when an object is bound and at least one page exists.
			m_TabControl.Enabled = m_EditingObject != null && m_TabControl.TabPages.Count > 0;
		}

		private TabPage FindPage(string text)
		{
			return (from TabPage page in m_TabControl.TabPages
				where page.Text.Equals(text)
				select page).FirstOrDefault();
		}

		private void AddElements()
		{
			if (m_EditingObject == null)
			{
				return;
			}

			var panels = m_EditingObject.GetNestedObjects();

			// Surplus pages are removed from the end so that existing pages can be reused by
			// index.
			while (m_TabControl.TabPages.Count > panels.Count)
			{
				m_TabControl.TabPages.RemoveAt(m_TabControl.TabPages.Count - 1);
			}

			int i = 0;
			foreach (var panel in panels)
			{
				if (i < m_TabControl.TabPages.Count)
				{
					TabPage tp = m_TabControl.TabPages[i];
					// A null key becomes an empty tab title.
					tp.Text = panel.Key ?? string.Empty;
					tp.Tag = panel.Value;
					tp.TabIndex = i;
					tp.Visible = true;
				}
				else
				{
					m_TabControl.TabPages.Add(
						new TabPage(panel.Key ?? string.Empty)
							{
								Dock = DockStyle.Fill,
								Tag = panel.Value
							});
				}
				i++;
			}

			// select the first tab.
			if (m_TabControl.TabPages.Count > 0)
			{
				// Setting SelectedTab does not raise Selected when the page is already selected,
				// so the handler is called directly to bind the grid when the selection did not change.
				var previousTab = m_TabControl.SelectedTab;
				m_TabControl.SelectedTab = m_TabControl.TabPages[0];
				if (m_TabControl.SelectedTab == previousTab)
				{
					TabControl_SelectedChanged(
						m_TabControl,
						new TabControlEventArgs(
							m_TabControl.SelectedTab,
							m_TabControl.SelectedTab.TabIndex,
							TabControlAction.Selected));
				}
			}
		}

		private void RemoveElements()
		{
			if (m_EditingObject == null)
			{
				return;
			}

			// The grid is unbound before the pages lose it, so it stops editing the old object.
			m_PropertyGrid.SelectedObject = null;

			// remove a property grid from the tabs.
			foreach (TabPage tp in m_TabControl.TabPages)
			{
				tp.Controls.Clear();
				tp.Visible = false;
			}

			// Only the object reference is cleared here. The pages stay for reuse by AddElements.
			m_EditingObject = null;
		}

		/// <summary>
		/// Clears the tabs.
		/// </summary>
		public void ClearTabs()
		{
			// This removes the pages without unbinding the editing object.
			m_TabControl.TabPages.Clear();
			m_PropertyGrid.Visible = false;
		}

		/// <summary>
		/// Initializes the designer layout.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(ObjectPropertySheetTabControl));
			m_TabControl = new TabControl();
			m_PropertyGrid = new PropertyGrid();
			SuspendLayout();
			// 
			// m_TabControl
			// 
			resources.ApplyResources(m_TabControl, "m_TabControl");
			m_TabControl.Name = "m_TabControl";
			m_TabControl.SelectedIndex = 0;
			// 
			// m_PropertyGrid
			// 
			resources.ApplyResources(m_PropertyGrid, "m_PropertyGrid");
			m_PropertyGrid.Name = "m_PropertyGrid";
			// 
			// ObjectPropertySheetTabControl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(m_PropertyGrid);
			Controls.Add(m_TabControl);
			Name = "ObjectPropertySheetTabControl";
			ResumeLayout(false);
		}
	}
}

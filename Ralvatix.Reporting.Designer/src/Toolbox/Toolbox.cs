/*
 * Shows the registered toolbox tabs as a stack of header buttons with a ToolListBox between them,
 * and serves as the designer's IToolboxService. The first time DesignerHost is set, the buttons
 * and list are built from ToolboxManager's shared tab collection and the last tab is shown.
 * Clicking a header redocks the buttons so that headers up to the clicked one sit at the top and
 * the rest at the bottom, with the list between. Pressing a row other than index 0 (the pointer
 * ToolboxManager puts first in every tab) starts a drag, while a double click or Enter hands the
 * item to the root designer's IToolboxUser. Many IToolboxService members throw
 * NotSupportedException or do nothing.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Designer.Toolbox
{
	public class Toolbox : UserControl, IToolboxService
	{
		const int ToolButtonHeigth = 20;

		readonly Container components;
		ToolboxTabCollection m_toolboxTabs;
		Button[] m_tabPageButtons;
		IDesignerHost m_designerHost;
		ToolListBox m_toolsList;
		/// <summary>
		/// Tab whose items are in the list; UpdateToolboxItems sets it.
		/// </summary>
		int m_activeButtonIndex;

		public Toolbox()
		{
			InitializeComponent();
		}

		public IDesignerHost DesignerHost
		{
			get
			{
				return m_designerHost;
			}
			set
			{
				m_designerHost = value;
				// The report items window's toolbox fills its list when the first report editor hands it its host.
				if (m_toolsList == null)
					InitializeToolbox();
			}
		}

		public void InitializeToolbox()
		{
			// The shared static collection, not a copy. Tabs registered after this call get no
			// button unless InitializeToolbox runs again.
			m_toolboxTabs = ToolboxManager.GetToolbox();
			SuspendLayout();
			Controls.Clear();
			// CreateToolsList reads the button array's length to place and size the list, so the
			// buttons must exist before that call. With zero buttons the list starts at the top and fills
			// the whole height.
			CreateButtons();
			CreateToolsList();
			// Shows the last tab. With no tabs, -1 is passed and UpdateToolboxItems returns before
			// it indexes anything.
			UpdateToolboxItems(m_toolboxTabs.Count - 1);
			ResumeLayout();
			AddEventHandlers();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();

			MinimumSize = new Size(180, 280);
			Name = "Toolbox";
			Size = new Size(183, 283);

			ResumeLayout(false);
		}

		private void TabPageButton_Click(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			// Tag holds the tab index set in CreateButtons.
			int buttonIndex = (int)button.Tag;

			//If the same button is clicked do nothing.
			if (m_activeButtonIndex == buttonIndex)
			{
				return;
			}

			SuspendLayout();

			//Control arrangement depends on the Dock property
			//of the clicked button.
			if (button.Dock == DockStyle.Top)
			{
				// Headers after a top-docked clicked one move to the bottom. For example, with 4
				// tabs and tab 1 clicked, tabs 2 and 3 dock at the bottom.
				for (int currIndex = buttonIndex + 1; currIndex < m_tabPageButtons.Length; currIndex++)
				{
					m_tabPageButtons[currIndex].Dock = DockStyle.Bottom;
				}
			}
			else
			{
				// For a bottom-docked header, that header and every one before it dock at the top.
				for (int currIndex = 0; currIndex <= buttonIndex; currIndex++)
				{
					m_tabPageButtons[currIndex].Dock = DockStyle.Top;
				}
			}
			// The list starts below the clicked header: tab 1 puts it at y = 2 * 20 = 40.
			m_toolsList.Location = new Point(0, (buttonIndex + 1) * ToolButtonHeigth);
			UpdateToolboxItems(buttonIndex);
			ResumeLayout();
		}

		void ToolPicked(object sender, ToolPickedEventArgs e)
		{
			// A pick made before a host is set is ignored.
			if (DesignerHost == null)
			{
				return;
			}
			// Only a root designer that implements IToolboxUser receives the picked item.
			IToolboxUser user = DesignerHost.GetDesigner(DesignerHost.RootComponent) as IToolboxUser;
			if (user != null)
			{
				user.ToolPicked((ToolboxItem)m_toolsList.Items[e.ToolIndex]);
			}
		}

		void list_MouseDown(object sender, MouseEventArgs e)
		{
			//If there is a selected item on the list drag it.
			if (m_toolsList.SelectedIndex != 0 && e.Clicks < 2)
			{
				try
				{
					m_toolsList.DoDragDrop(m_toolsList.Items[m_toolsList.SelectedIndex],
											DragDropEffects.Copy | DragDropEffects.Move);
				}
				catch (Exception ex)
				{
					// A drag failure is shown in a message box and not passed on.
					MessageBox.Show(ex.Message);
				}
			}
		}

		//Create the buttons
		void CreateButtons()
		{
			// Buttons are created from last to first, each docked at the top. Button i keeps Tag i
			// and goes into slot i of the array.
			m_tabPageButtons = new Button[m_toolboxTabs.Count];
			for (int i = m_toolboxTabs.Count - 1; i >= 0; i--)
			{
				Button button = new Button();
				button.Dock = DockStyle.Top;
				button.FlatStyle = FlatStyle.Popup;
				button.Location = new Point(0, (i + 1) * ToolButtonHeigth);
				button.Name = m_toolboxTabs[i].Name;
				// The width is the toolbox width at the moment the button is created.
				button.Size = new Size(this.Width, ToolButtonHeigth);
				button.TabIndex = i + 1;
				button.Text = m_toolboxTabs[i].DisplayName;
				button.TextAlign = ContentAlignment.MiddleLeft;
				button.Tag = i;
				button.Click += new System.EventHandler(TabPageButton_Click);
				this.Controls.Add(button);
				m_tabPageButtons[i] = button;
			}
		}

		void UpdateToolboxItems(int tabIndex)
		{
			// The list is emptied first, so an empty tab collection leaves it blank and leaves
			// m_activeButtonIndex unchanged.
			m_toolsList.Items.Clear();
			if (m_toolboxTabs.Count < 1)
			{
				return;
			}
			// tabIndex must be a valid tab index whenever any tabs exist.
			foreach (ToolboxItem toolItem in m_toolboxTabs[tabIndex].TabToolItems)
			{
				m_toolsList.Items.Add(toolItem);
			}

			m_activeButtonIndex = tabIndex;
		}

		void CreateToolsList()
		{
			m_toolsList = new ToolListBox();
			m_toolsList.Name = "ToolsListBox";
			m_toolsList.BackColor = SystemColors.Window;
			m_toolsList.ItemHeight = 18;
			// With N headers the list begins at N * 20. For example, 3 tabs place it at y = 60
			// with a height of Height - 60.
			m_toolsList.Location = new Point(0, m_tabPageButtons.Length * ToolButtonHeigth);
			m_toolsList.Size = new Size(this.Width, this.Height - m_tabPageButtons.Length * ToolButtonHeigth);
			m_toolsList.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			m_toolsList.TabIndex = m_tabPageButtons.Length + 1;
			m_toolsList.IntegralHeight = false;
			this.Controls.Add(m_toolsList);
		}

		void AddEventHandlers()
		{
			m_toolsList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.list_MouseDown);
			m_toolsList.ToolItemPicked += new EventHandler<ToolPickedEventArgs>(ToolPicked);
		}

		#region IToolboxService Members

		/// <summary>
		/// A host that offers its own IToolboxService answers first. Otherwise the chosen tool is
		/// returned until the designer reports it used (Mono's designer asks twice for one drop), when
		/// the selection falls back to the pointer; the pointer or no selection gives null.
		/// </summary>
		public ToolboxItem GetSelectedToolboxItem(IDesignerHost host)
		{
			if (host != null)
			{
				IToolboxService ts = (IToolboxService)host.GetService(typeof(IToolboxService));
				if (ts != null)
				{
					return ts.GetSelectedToolboxItem();
				}
			}
			if (m_toolsList.SelectedIndex <= 0)
			{
				return null;
			}
			return (ToolboxItem)m_toolsList.Items[m_toolsList.SelectedIndex];
		}

		public ToolboxItem GetSelectedToolboxItem()
		{
			return GetSelectedToolboxItem(null);
		}

		public void AddToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem, string category)
		{
			throw new NotSupportedException();
		}

		public void AddToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem)
		{
			throw new NotSupportedException();
		}

		public bool IsToolboxItem(object serializedObject, System.ComponentModel.Design.IDesignerHost host)
		{
			throw new NotSupportedException();
		}

		public bool IsToolboxItem(object serializedObject)
		{
			throw new NotSupportedException();
		}

		public void SetSelectedToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem)
		{
			if (toolboxItem == null)
			{
				// A null item resets the list to the pointer row; any other item throws.
				m_toolsList.SelectedIndex = 0;
				return;
			}
			throw new NotSupportedException();
		}

		public void SelectedToolboxItemUsed()
		{
			// Going through ToolListBox.SelectedIndex also repaints the old and the new
			// highlighted rows.
			m_toolsList.SelectedIndex = 0;
		}

		public CategoryNameCollection CategoryNames
		{
			get { throw new NotSupportedException(); }
		}

		void System.Drawing.Design.IToolboxService.Refresh()
		{
			throw new NotSupportedException();
		}

		public void AddLinkedToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem, string category, System.ComponentModel.Design.IDesignerHost host)
		{
		}

		public void AddLinkedToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem, System.ComponentModel.Design.IDesignerHost host)
		{
		}

		public bool IsSupported(object serializedObject, System.Collections.ICollection filterAttributes)
		{
			// Every serialized object is accepted.
			return true;
		}

        public bool IsSupported(object serializedObject, IDesignerHost host)
		{
			return true;
		}

		public string SelectedCategory
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

        public System.Drawing.Design.ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
		{
			// Expects a DataObject like the one SerializeToolboxItem produces; an object of
			// another type throws InvalidCastException.
			return (ToolboxItem)((DataObject)serializedObject).GetData(typeof(ToolboxItem));
		}

        public ToolboxItem DeserializeToolboxItem(object serializedObject)
		{
			// Passes the current DesignerHost, although the two-argument overload does not read
			// it.
			return DeserializeToolboxItem(serializedObject, DesignerHost);
		}

        public System.Drawing.Design.ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
		{
			return null;
		}

        public System.Drawing.Design.ToolboxItemCollection GetToolboxItems(string category)
		{
			return null;
		}

        public System.Drawing.Design.ToolboxItemCollection GetToolboxItems(IDesignerHost host)
		{
			return null;
		}

        public System.Drawing.Design.ToolboxItemCollection GetToolboxItems()
		{
			return null;
		}

		public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
		{
		}

		public void AddCreator(ToolboxItemCreatorCallback creator, string format)
		{
		}

		public bool SetCursor()
		{
			return false;
		}

		public void RemoveToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem, string category)
		{
		}

        public void RemoveToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem)
		{
		}

        public object SerializeToolboxItem(System.Drawing.Design.ToolboxItem toolboxItem)
		{
			// Wraps the item in a DataObject, the form DeserializeToolboxItem reads back.
			return new DataObject(toolboxItem);
		}

		public void RemoveCreator(string format, IDesignerHost host)
		{
		}

		public void RemoveCreator(string format)
		{
		}

		#endregion
	}
}

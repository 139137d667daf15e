/*
 * Shows a table item collection as a list beside a property grid, with toolbar buttons to add,
 * delete and reorder items. Each toolbar action changes the list box and the TableItemCollection
 * together, so their indices stay aligned, and then calls UpdateForm to refresh button states and
 * item names. The New button's dropdown lists the editor's item types, and the last chosen type
 * becomes the default. OK and Cancel set DialogResult, which the editor uses to commit or roll
 * back; an OK close is held back when fewer items remain than the minimum.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableItemCollectionEditorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Pairs a list entry with its item; ToString returns the cached text for the ListBox to
		/// show, and UpdateForm refreshes that text when the item's name changes.
		/// </summary>
		private class ListItem
		{
			public ListItem(string text, TableItem item)
			{
				m_text = text;
				m_item = item;
			}

			public string Text
			{
				get
				{
					return m_text;
				}
				set
				{
					m_text = value;
				}
			}

			public TableItem Item
			{
				get
				{
					return m_item;
				}
				set
				{
					m_item = value;
				}
			}

			public override string ToString()
			{
				return m_text;
			}

			string m_text; 
			TableItem m_item;
		}

		private System.Windows.Forms.ToolBar m_toolBar;
		private System.Windows.Forms.ToolBarButton m_newButton;
		private System.Windows.Forms.ToolBarButton m_deleteButton;
		private System.Windows.Forms.ToolBarButton m_separator;
		private System.Windows.Forms.ToolBarButton m_upButton;
		private System.Windows.Forms.ToolBarButton m_downButton;
		private System.Windows.Forms.ImageList m_toolBarImages;
		private System.Windows.Forms.Panel m_buttonPanel;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_okButton;
		private System.Windows.Forms.ListBox m_itemsList;
		private System.Windows.Forms.Splitter m_vertSplit;
		private System.Windows.Forms.PropertyGrid m_itemProperty;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenu m_itemMenu;

		private TableItemCollectionEditor			m_editor;
		private TableItemCollection					m_value;
		private readonly int						m_minimumItemsCountLimit;
		private System.Windows.Forms.HelpProvider helpProvider1;

		private const string HelpTopicId = "Table";

		/// <summary>
		/// The chained constructor runs first and sets the limit to 0, so the value assigned here
		/// is the one kept.
		/// </summary>
		public TableItemCollectionEditorForm(TableItemCollectionEditor editor, TableItemCollection value, int minimumItemsCountLimit)
			: this(editor, value )
		{
			m_minimumItemsCountLimit = minimumItemsCountLimit;
		}
		public TableItemCollectionEditorForm( TableItemCollectionEditor editor, TableItemCollection value )
		{
			InitializeComponent();
			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

			m_editor = editor;
			m_value = value;
			m_current = 0;

			m_toolBarImages.Images.Add(LR.GetIcon( "NewItem.ico" ) );
			m_toolBarImages.Images.Add(LR.GetIcon( "DeleteItem.ico" ) );
			m_toolBarImages.Images.Add(LR.GetIcon( "UpArrow.ico" ) );
			m_toolBarImages.Images.Add(LR.GetIcon( "DownArrow.ico" ) );

			if ( m_editor.FormCaption != String.Empty )
				Text = m_editor.FormCaption;

			foreach ( ITableItemInfo info in m_editor.ItemTypes )
			{
				m_itemMenu.MenuItems.Add(info.Name, new EventHandler(MenuItem_Click));
			}
			foreach ( MenuItem item in m_itemMenu.MenuItems )
			{
				item.DefaultItem = false;
			}
			// m_current indexes both this menu and the editor's ItemTypes; the first type starts
			// as the default.
			m_itemMenu.MenuItems[m_current].DefaultItem = true;

			m_minimumItemsCountLimit = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableItemCollectionEditorForm));
			this.m_toolBar = new System.Windows.Forms.ToolBar();
			this.m_newButton = new System.Windows.Forms.ToolBarButton();
			this.m_itemMenu = new System.Windows.Forms.ContextMenu();
			this.m_deleteButton = new System.Windows.Forms.ToolBarButton();
			this.m_separator = new System.Windows.Forms.ToolBarButton();
			this.m_upButton = new System.Windows.Forms.ToolBarButton();
			this.m_downButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
			this.m_buttonPanel = new System.Windows.Forms.Panel();
			this.m_okButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_itemsList = new System.Windows.Forms.ListBox();
			this.m_vertSplit = new System.Windows.Forms.Splitter();
			this.m_itemProperty = new System.Windows.Forms.PropertyGrid();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_toolBar
			// 
			resources.ApplyResources(this.m_toolBar, "m_toolBar");
			this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_newButton,
            this.m_deleteButton,
            this.m_separator,
            this.m_upButton,
            this.m_downButton});
			this.m_toolBar.Divider = false;
			this.m_toolBar.ImageList = this.m_toolBarImages;
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
			// 
			// m_newButton
			// 
			this.m_newButton.DropDownMenu = this.m_itemMenu;
			resources.ApplyResources(this.m_newButton, "m_newButton");
			this.m_newButton.Name = "m_newButton";
			this.m_newButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			// 
			// m_deleteButton
			// 
			resources.ApplyResources(this.m_deleteButton, "m_deleteButton");
			this.m_deleteButton.Name = "m_deleteButton";
			// 
			// m_separator
			// 
			this.m_separator.Name = "m_separator";
			this.m_separator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// m_upButton
			// 
			resources.ApplyResources(this.m_upButton, "m_upButton");
			this.m_upButton.Name = "m_upButton";
			// 
			// m_downButton
			// 
			resources.ApplyResources(this.m_downButton, "m_downButton");
			this.m_downButton.Name = "m_downButton";
			// 
			// m_toolBarImages
			// 
			this.m_toolBarImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			resources.ApplyResources(this.m_toolBarImages, "m_toolBarImages");
			this.m_toolBarImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_buttonPanel
			// 
			this.m_buttonPanel.Controls.Add(this.m_okButton);
			this.m_buttonPanel.Controls.Add(this.m_cancelButton);
			resources.ApplyResources(this.m_buttonPanel, "m_buttonPanel");
			this.m_buttonPanel.Name = "m_buttonPanel";
			// 
			// m_okButton
			// 
			resources.ApplyResources(this.m_okButton, "m_okButton");
			this.m_okButton.Name = "m_okButton";
			this.m_okButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// m_itemsList
			// 
			resources.ApplyResources(this.m_itemsList, "m_itemsList");
			this.m_itemsList.Name = "m_itemsList";
			this.m_itemsList.SelectedIndexChanged += new System.EventHandler(this.ItemsList_SelectedIndexChanged);
			// 
			// m_vertSplit
			// 
			this.m_vertSplit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.m_vertSplit, "m_vertSplit");
			this.m_vertSplit.Name = "m_vertSplit";
			this.m_vertSplit.TabStop = false;
			// 
			// m_itemProperty
			// 
			resources.ApplyResources(this.m_itemProperty, "m_itemProperty");
			this.m_itemProperty.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_itemProperty.Name = "m_itemProperty";
			this.m_itemProperty.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			// 
			// TableItemCollectionEditorForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_itemProperty);
			this.Controls.Add(this.m_vertSplit);
			this.Controls.Add(this.m_itemsList);
			this.Controls.Add(this.m_buttonPanel);
			this.Controls.Add(this.m_toolBar);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MinimizeBox = false;
			this.Name = "TableItemCollectionEditorForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.Form_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TableItemCollectionEditorForm_FormClosing);
			this.m_buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region Toolbar Event Handlers
		private void ToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if ( e.Button == m_newButton  )
				NewButton_Click( );
			else if ( e.Button == m_deleteButton  )
				DeleteButton_Click();
			else if ( e.Button == m_upButton  )
				UpButton_Click( );
			else if ( e.Button == m_downButton )
				DownButton_Click( );
		}

		private int m_current;

		/// <summary>
		/// Makes the clicked type the default (bold) entry and remembers its index, so a later
		/// plain click on the New button creates the same type; one item is added right away.
		/// </summary>
		private void MenuItem_Click( object sender, EventArgs args )
		{
			for ( int i = 0; i < m_itemMenu.MenuItems.Count; ++i )
			{
				if ( sender == m_itemMenu.MenuItems[i] )
				{
					foreach ( MenuItem item in m_itemMenu.MenuItems )
					{
						item.DefaultItem = false;
					}
					m_current = i;
					m_itemMenu.MenuItems[m_current].DefaultItem = true;
					NewButton_Click();
					return;
				}
			}
		}

		private void NewButton_Click( )
		{
			// The item goes to the end of both the collection and the list, so list index i keeps
			// matching collection index i; a null from the factory adds nothing.
			TableItem item = m_editor.ItemTypes[m_current].Create();
			if ( item != null )
			{
				m_value.Add( item );
				m_itemsList.Items.Add( new ListItem(item.Name, item)  );
				UpdateForm( );
			}
		}

		private void DeleteButton_Click()
		{
			if ( m_itemsList.SelectedIndex != -1 )
			{
				int index = m_itemsList.SelectedIndex;
				// The selection moves before the collection changes: if the last entry went, the
				// new last one is picked, otherwise the entry that slid into its place. Deleting
				// index 2 of 3 selects index 1; deleting index 0 of 3 selects the former index 1,
				// now index 0.
				m_itemsList.Items.RemoveAt( m_itemsList.SelectedIndex );
				if ( index == m_itemsList.Items.Count)
					m_itemsList.SelectedIndex = m_itemsList.Items.Count-1;
				else
					m_itemsList.SelectedIndex = index;

				m_value.RemoveAt( index  );
				UpdateForm( );
			}
		}

		private void UpButton_Click( )
		{
			if ( m_itemsList.SelectedIndex > 0 )
			{
				int swapIndex = m_itemsList.SelectedIndex;
				object temp = m_itemsList.Items[ swapIndex - 1];
				m_itemsList.Items[swapIndex - 1] = m_itemsList.Items[swapIndex];
				m_itemsList.Items[swapIndex] = temp;
				m_itemsList.SelectedIndex = swapIndex - 1;

				// The collection call uses the index from before the swap; the Down button pairs
				// its list swap with MoveUp in the same way.
				m_value.MoveDown( swapIndex );

				UpdateForm();
			}
		}

		private void DownButton_Click()
		{
			if ( m_itemsList.SelectedIndex != -1 && m_itemsList.SelectedIndex < m_itemsList.Items.Count - 1 )
			{
				int swapIndex = m_itemsList.SelectedIndex;
				object temp = m_itemsList.Items[ swapIndex + 1];
				m_itemsList.Items[swapIndex + 1] = m_itemsList.Items[swapIndex];
				m_itemsList.Items[swapIndex] = temp;
				m_itemsList.SelectedIndex = swapIndex + 1;

				m_value.MoveUp( swapIndex );

				UpdateForm();
			}
		}
		#endregion Toolbar Event Handlers
		#region Button Event Handlers
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion Button Event Handlers
		#region List Event Handlers
		private void ItemsList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The item is shown through a wrapper that also takes the table's read-only flag.
			if ( m_itemsList.SelectedIndex != -1 )
				m_itemProperty.SelectedObject = 
					new CustomTypeDescriptorWrapper(
						(m_itemsList.Items[m_itemsList.SelectedIndex]
						as ListItem).Item, 
						m_value.Table.IsReadOnly);
			UpdateForm();
		}
		#endregion List Event Handlers
		#region Form Event Handlers
		/// <summary>
		/// UpdateForm runs before the list is filled, so with nothing selected, delete, up and down
		/// start disabled.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
		{
			UpdateForm( );
			for ( int i = 0; i < m_value.Count; ++i )
			{
				m_itemsList.Items.Add( new ListItem( m_value[i].Name, m_value[i] ) );
			}
		}

		private void TableItemCollectionEditorForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only an OK close with fewer items than the limit is checked; Cancel, and the default
			// limit of 0, always pass. For example, the row editor's limit of 1 with zero rows
			// shows the warning.
			if( DialogResult != DialogResult.OK  || m_value.Count >= m_minimumItemsCountLimit)
				return;

			if( MessageBox.Show(  this,
								string.Format( Strings.TableItemsMinLimitMessage, m_minimumItemsCountLimit),
								Text, 
								MessageBoxButtons.RetryCancel,
								MessageBoxIcon.Warning) == DialogResult.Retry )
			{
				// Retry keeps the dialog open so the user can add items.
				e.Cancel = true;
			}
			else
			{
				// Any other answer turns the result into Cancel, so the editor rolls the edit
				// back.
				DialogResult = DialogResult.Cancel;
			}
		}
		#endregion Form Event Handlers

		private void UpdateForm()
		{
			// Update Buttons
			m_newButton.Enabled = m_editor.ItemTypes.Count > 0;
			m_deleteButton.Enabled = ( m_itemsList.SelectedIndex != -1 );
			m_upButton.Enabled = m_itemsList.SelectedIndex > 0;
			m_downButton.Enabled = m_itemsList.SelectedIndex != -1 && m_itemsList.SelectedIndex < m_value.Count - 1;
			m_okButton.Enabled = true;
			m_cancelButton.Enabled = true;

			// Need to update any changed item names in the listbox
			for ( int i = 0; i < m_itemsList.Items.Count; ++i )
			{
				ListItem item = (ListItem)m_itemsList.Items[i];
				if ( item.Text != item.Item.Name )
				{
					item.Text = item.Item.Name;
					// Assigning the same entry back makes the ListBox redraw it with the new text,
					// which it otherwise keeps from when the entry was added.
					m_itemsList.Items[i] = item;
				}
			}
		}

	}
}

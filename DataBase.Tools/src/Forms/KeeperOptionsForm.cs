/*
 * Shows a name/value dictionary as rows of a two-column list view and lets the user add, rename,
 * change and delete entries, then hands the result back through GetOptions. The constructor copies
 * the dictionary into rows, and GetOptions rebuilds a new dictionary from them. Double-clicking a
 * cell lays a TextBox over it; Enter or leaving the box commits the text, and Escape drops it.
 * Every add, delete or commit sets _isEdit, so closing the form afterwards asks a yes/no question
 * whose answer becomes DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace DataBase.Tools.Forms
{
	public class KeeperOptionsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shown in place of an empty value and turned back into string.Empty by GetOptions, so a
		/// value that really is one space also comes back empty.
		/// </summary>
		private const string EmptyValue = " ";
		/// <summary>
		/// Set by OnOptionsEdit and never cleared; it decides whether FormClosing asks the
		/// question.
		/// </summary>
		private bool _isEdit = false;
		/// <summary>
		/// Row and column of the cell under edit, recorded on double-click and read by
		/// CommitFunctionEdit; column 0 is the name, 1 the value.
		/// </summary>
		private int _editItemIndex;
		private int _editSubItemIndex;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView optionsListView;
		private System.Windows.Forms.ColumnHeader optionsName;
		private System.Windows.Forms.ColumnHeader optionsValue;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton addToolStripButton;
		private System.Windows.Forms.ToolStripButton deleteToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton exitToolStripButton;

		/// <summary>
		/// The in-place editor; null whenever no cell is being edited.
		/// </summary>
		TextBox _optionsTextBox;

		public KeeperOptionsForm(Dictionary<string, string> options)
		{
			if (options == null)
			{
				throw new ArgumentNullException("options");
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			foreach (string key in options.Keys)
			{
				// A null or empty value is stored as EmptyValue.
				optionsListView.Items.Add(new ListViewItem(new string[] { key, string.IsNullOrEmpty(options[key]) ? EmptyValue : options[key] }));
			}
		}

		public Dictionary<string, string> GetOptions()
		{
			Dictionary<string, string> collection = new Dictionary<string, string>();
			for (int i = 0; i < optionsListView.Items.Count; i++)
			{
				string value = optionsListView.Items[i].SubItems[1].Text;
				// Dictionary.Add throws on a repeated name, so this depends on the name checks in
				// GetNewOptionsName and CommitFunctionEdit.
				collection.Add(optionsListView.Items[i].SubItems[0].Text, value == EmptyValue ? string.Empty : value);
			}
			return collection;
		}

		private void addToolStripButton_Click(object sender, EventArgs e)
		{
			OnOptionsEdit();
			// The new row gets the first free generated name and an empty value.
			optionsListView.Items.Add(new ListViewItem(new string[] { GetNewOptionsName(), EmptyValue }));
		}

		private void exitToolStripButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void optionsListView_DoubleClick(object sender, EventArgs e)
		{
			if (optionsListView.SelectedIndices.Count == 0)
			{ 
				return;
			}
		}

		private void optionsListView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (optionsListView.SelectedIndices.Count == 0)
			{
				return;
			}

			ListViewItem item = optionsListView.GetItemAt(e.X, e.Y);
			if (item == null)
			{
				return;
			}

			ListViewItem.ListViewSubItem subItem = item.GetSubItemAt(e.X, e.Y);
			if (subItem == null)
			{
				return;
			}
			// SubItems.IndexOf gives 0 for the name cell and 1 for the value cell.
			_editItemIndex = item.Index;
			_editSubItemIndex = item.SubItems.IndexOf(subItem);
			
			Rectangle itemRect = subItem.Bounds;
			// The editor width is always the value column's width, whichever cell was clicked.
			itemRect.Width = optionsListView.Columns[1].Width;
			
			BeginIDEdit(itemRect, subItem.Text);
		}

		private void KeeperOptionsForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (_isEdit)
			{
				// Closing is not cancelled here; the Yes or No answer is left in DialogResult for
				// the caller.
				DialogResult = MessageBox.Show(this, Strings.ExitQuestion, Strings.ExitText, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			}
		}

		private void deleteToolStripButton_Click(object sender, EventArgs e)
		{
			if (optionsListView.SelectedItems.Count == 0)
			{
				return;
			}

			OnOptionsEdit();
			// The index is taken before removal so selection can stay in place: deleting row 2 of
			// 3 leaves 2 rows, index 2 is past the end, and row 1 is selected instead.
			int index = optionsListView.SelectedItems[0].Index;
			optionsListView.Items.Remove(optionsListView.SelectedItems[0]);
			if (optionsListView.Items.Count > 0)
			{
				if (index >= optionsListView.Items.Count)
				{
					optionsListView.Items[(optionsListView.Items.Count - 1)].Selected = true;
					return;
				}
				else
				{
					optionsListView.Items[index].Selected = true;
				}
			}
		}

		private void optionsListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Keeps delete usable only while a row is selected.
			deleteToolStripButton.Enabled = optionsListView.SelectedItems.Count > 0;
		}

		public string GetNewOptionsName()
		{
			string name = string.Empty;
			bool exists = true;
			int index = 1;
			while (exists)
			{
				// Tries 1, 2, 3 and so on until no row already has that name; if the names for 1
				// and 2 exist, the name for 3 is returned.
				name = string.Format(Strings.OptionsName, index);
				exists = false;
				for (int i = 0; i < optionsListView.Items.Count; i++)
				{
					if (optionsListView.Items[i].SubItems[0].Text.Equals(name))
					{
						exists = true;
						break;
					}
				}
				index++;
			}
			return name;
		}

		private void OnOptionsEdit()
		{
			_isEdit = true;
		}

		private void BeginIDEdit(Rectangle rectangle, string value)
		{
			// Starting a new edit drops any open one without saving it.
			if (_optionsTextBox != null)
			{
				CancelFunctionEdit();
			}

			_optionsTextBox = new TextBox();
			_optionsTextBox.Parent = optionsListView;
			_optionsTextBox.Visible = true;

			// Adjust for the textbox border.
			rectangle.Y -= 4;
			_optionsTextBox.Bounds = rectangle;
			_optionsTextBox.Text = value;

			_optionsTextBox.Leave += new EventHandler(ValueTextBox_Leave);
			_optionsTextBox.KeyDown += new KeyEventHandler(ValueTextBox_KeyDown);

			_optionsTextBox.Focus();
		}

		private void CancelFunctionEdit()
		{
			if (_optionsTextBox != null)
			{
				_optionsTextBox.Dispose();
				_optionsTextBox = null;
			}
		}

		private void CommitFunctionEdit()
		{
			if (_optionsTextBox != null)
			{
				// When the text equals the edited row's current name, every pass continues, so an
				// unchanged name is accepted; otherwise any row with that name blocks the rename.
				if (_editSubItemIndex == 0)
				{
					bool exists = false;
					for (int i = 0; i < optionsListView.Items.Count; i++)
					{
						if (_optionsTextBox.Text.Equals(optionsListView.Items[_editItemIndex].SubItems[0].Text))
						{
							continue;
						}

						if (optionsListView.Items[i].SubItems[0].Text.Equals(_optionsTextBox.Text))
						{
							exists = true;
							break;
						}
					}
					if (exists)
					{
						MessageBox.Show(this, Strings.OptionsNameExists, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						// The editor stays open so the user can correct the name.
						return;
					}
					optionsListView.Items[_editItemIndex].SubItems[0].Text = _optionsTextBox.Text;
				}
				else
				{
					optionsListView.Items[_editItemIndex].SubItems[1].Text = _optionsTextBox.Text;
				}
				// Runs for any commit, even when the text did not change.
				OnOptionsEdit();
				_optionsTextBox.Dispose();
				_optionsTextBox = null;
			}
		}

		private void ValueTextBox_Leave(object sender, EventArgs e)
		{
			CommitFunctionEdit();
		}

		private void ValueTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Enter saves the text; Escape closes the editor and leaves the cell unchanged.
				CommitFunctionEdit();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				CancelFunctionEdit();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the list view, toolbar and form, applies the localized resources and wires up the
		/// event handlers.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KeeperOptionsForm));
			this.optionsListView = new System.Windows.Forms.ListView();
			this.optionsName = new System.Windows.Forms.ColumnHeader();
			this.optionsValue = new System.Windows.Forms.ColumnHeader();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.addToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.deleteToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.optionsListView, "optionsListView");
			this.optionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.optionsName,
            this.optionsValue});
			this.optionsListView.FullRowSelect = true;
			this.optionsListView.GridLines = true;
			this.optionsListView.MultiSelect = false;
			this.optionsListView.Name = "optionsListView";
			this.optionsListView.UseCompatibleStateImageBehavior = false;
			this.optionsListView.View = System.Windows.Forms.View.Details;
			this.optionsListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.optionsListView_MouseDoubleClick);
			this.optionsListView.SelectedIndexChanged += new System.EventHandler(this.optionsListView_SelectedIndexChanged);
			this.optionsListView.DoubleClick += new System.EventHandler(this.optionsListView_DoubleClick);
			resources.ApplyResources(this.optionsName, "optionsName");
			resources.ApplyResources(this.optionsValue, "optionsValue");
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripButton,
            this.deleteToolStripButton,
            this.toolStripSeparator1,
            this.exitToolStripButton});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			this.addToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.addToolStripButton, "addToolStripButton");
			this.addToolStripButton.Name = "addToolStripButton";
			this.addToolStripButton.Click += new System.EventHandler(this.addToolStripButton_Click);
			this.deleteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.deleteToolStripButton, "deleteToolStripButton");
			this.deleteToolStripButton.Name = "deleteToolStripButton";
			this.deleteToolStripButton.Click += new System.EventHandler(this.deleteToolStripButton_Click);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.exitToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.exitToolStripButton, "exitToolStripButton");
			this.exitToolStripButton.Name = "exitToolStripButton";
			this.exitToolStripButton.Click += new System.EventHandler(this.exitToolStripButton_Click);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.optionsListView);
			this.Name = "KeeperOptionsForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.KeeperOptionsForm_FormClosing);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

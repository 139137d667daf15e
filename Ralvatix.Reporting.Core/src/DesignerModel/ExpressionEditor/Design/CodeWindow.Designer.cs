namespace Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design
{
	[global::System.Security.Permissions.UIPermission(global::System.Security.Permissions.SecurityAction.InheritanceDemand, Window = global::System.Security.Permissions.UIPermissionWindow.AllWindows)]
	[global::System.ComponentModel.ToolboxItem(false)]
	public class CodeWindow : global::System.Windows.Forms.UserControl
	{
		public CodeWindow()
		{
			this.InitializeComponent();
			this.InitContextMenu();
			this._contextMenu.Popup += new global::System.EventHandler(this.ContextMenu_Popup);
		}

		private void InitContextMenu()
		{
			this._undoItem = new global::System.Windows.Forms.MenuItem(Ralvatix.Reporting.Core.Resources.Strings.ExpContextMenu_Undo);
			this._redoItem = new global::System.Windows.Forms.MenuItem(Ralvatix.Reporting.Core.Resources.Strings.ExpContextMenu_Redo);
			this._cutItem = new global::System.Windows.Forms.MenuItem(Ralvatix.Reporting.Core.Resources.Strings.ExpContextMenu_Cut);
			this._copyItem = new global::System.Windows.Forms.MenuItem(Ralvatix.Reporting.Core.Resources.Strings.ExpContextMenu_Copy);
			this._pasteItem = new global::System.Windows.Forms.MenuItem(Ralvatix.Reporting.Core.Resources.Strings.ExpContextMenu_Paste);
			this._selectAllItem = new global::System.Windows.Forms.MenuItem(Ralvatix.Reporting.Core.Resources.Strings.ExpContextMenu_SelectAll);
			this._contextMenu.MenuItems.Add(this._undoItem);
			this._contextMenu.MenuItems.Add(this._redoItem);
			this._contextMenu.MenuItems.Add(new global::System.Windows.Forms.MenuItem("-"));
			this._contextMenu.MenuItems.Add(this._cutItem);
			this._contextMenu.MenuItems.Add(this._copyItem);
			this._contextMenu.MenuItems.Add(this._pasteItem);
			this._contextMenu.MenuItems.Add(new global::System.Windows.Forms.MenuItem("-"));
			this._contextMenu.MenuItems.Add(this._selectAllItem);
			this._undoItem.Click += new global::System.EventHandler(this.UndoItem_Click);
			this._redoItem.Click += new global::System.EventHandler(this.RedoItem_Click);
			this._cutItem.Click += new global::System.EventHandler(this.CutItem_Click);
			this._copyItem.Click += new global::System.EventHandler(this.CopyItem_Click);
			this._pasteItem.Click += new global::System.EventHandler(this.PasteItem_Click);
			this._selectAllItem.Click += new global::System.EventHandler(this.SelectAllItem_Click);
		}

		public void InitText(string text)
		{
			this._code.SelectedText = text;
			this._code.SelectAll();
			this._code.Focus();
		}

		public void InsertText(string insertedText)
		{
			this._code.SelectedText = insertedText;
			this._code.Focus();
		}

		public string GetExpressionText()
		{
			return this._code.Text;
		}

		public void Clear()
		{
			this._code.Clear();
		}

		public void Undo()
		{
			if (this._code.CanUndo)
			{
				this._code.Undo();
			}
		}

		private void ShowContextMenu(global::System.Drawing.Point location)
		{
			global::System.Drawing.Rectangle rect = new global::System.Drawing.Rectangle(this._code.Location, this._code.Size);
			if (rect.Contains(location))
			{
				this._contextMenu.Show(this, location);
			}
		}

		private void OnMouseUp(object sender, global::System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == global::System.Windows.Forms.MouseButtons.Right)
			{
				this.ShowContextMenu(e.Location);
			}
		}

		[global::System.Security.Permissions.UIPermission(global::System.Security.Permissions.SecurityAction.LinkDemand, Window = global::System.Security.Permissions.UIPermissionWindow.AllWindows)]
		protected override bool ProcessDialogKey(global::System.Windows.Forms.Keys keyData)
		{
			global::System.Windows.Forms.Keys keys = keyData;
			if (keys == global::System.Windows.Forms.Keys.Return)
			{
				return false;
			}
			if (keys == (global::System.Windows.Forms.Keys.Tab | global::System.Windows.Forms.Keys.Control))
			{
				this.SelectNextControl();
				return true;
			}
			if (keys == global::System.Windows.Forms.Keys.Tab)
			{
				return false;
			}
			return base.ProcessDialogKey(keyData);
		}

		private void SelectNextControl()
		{
			this.Parent.SelectNextControl(this, true, true, false, false);
		}

		private void SelectAllItem_Click(object sender, global::System.EventArgs e)
		{
			this._code.SelectAll();
		}

		private void PasteItem_Click(object sender, global::System.EventArgs e)
		{
			this._code.Paste();
		}

		private void CopyItem_Click(object sender, global::System.EventArgs e)
		{
			this._code.Copy();
		}

		private void CutItem_Click(object sender, global::System.EventArgs e)
		{
			this._code.Cut();
		}

		private void RedoItem_Click(object sender, global::System.EventArgs e)
		{
			this._code.Redo();
		}

		private void UndoItem_Click(object sender, global::System.EventArgs e)
		{
			this._code.Undo();
		}

		private void ContextMenu_Popup(object sender, global::System.EventArgs e)
		{
			this._undoItem.Enabled = this._code.CanUndo;
			this._redoItem.Enabled = this._code.CanRedo;
			this._cutItem.Enabled = true;
			this._copyItem.Enabled = true;
			global::System.Windows.Forms.DataFormats.Format htmlFormat = global::System.Windows.Forms.DataFormats.GetFormat(global::System.Windows.Forms.DataFormats.Html);
			global::System.Windows.Forms.DataFormats.Format oemTextFormat = global::System.Windows.Forms.DataFormats.GetFormat(global::System.Windows.Forms.DataFormats.OemText);
			global::System.Windows.Forms.DataFormats.Format rtfFormat = global::System.Windows.Forms.DataFormats.GetFormat(global::System.Windows.Forms.DataFormats.Rtf);
			global::System.Windows.Forms.DataFormats.Format textFormat = global::System.Windows.Forms.DataFormats.GetFormat(global::System.Windows.Forms.DataFormats.Text);
			global::System.Windows.Forms.DataFormats.Format unicodeFormat = global::System.Windows.Forms.DataFormats.GetFormat(global::System.Windows.Forms.DataFormats.UnicodeText);
			this._pasteItem.Enabled = (this._code.CanPaste(htmlFormat) || this._code.CanPaste(oemTextFormat) || this._code.CanPaste(rtfFormat) || this._code.CanPaste(textFormat) || this._code.CanPaste(unicodeFormat));
			this._selectAllItem.Enabled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			if (disposing && this._contextMenu != null)
			{
				this._contextMenu.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._code = new global::System.Windows.Forms.RichTextBox();
			this._contextMenu = new global::System.Windows.Forms.ContextMenu();
			base.SuspendLayout();
			this._code.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			this._code.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this._code.Font = Ralvatix.Tools.FontHelper.CreateFont("Courier New", 9.75f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 204);
			this._code.Location = new global::System.Drawing.Point(0, 0);
			this._code.Name = "_code";
			this._code.Size = new global::System.Drawing.Size(344, 139);
			this._code.TabIndex = 0;
			this._code.Text = "";
			this._code.WordWrap = false;
			this._code.MouseUp += new global::System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this._code);
			base.Name = "CodeWindow";
			base.Size = new global::System.Drawing.Size(344, 139);
			base.ResumeLayout(false);
		}

		private global::System.Windows.Forms.MenuItem _undoItem;

		private global::System.Windows.Forms.MenuItem _redoItem;

		private global::System.Windows.Forms.MenuItem _cutItem;

		private global::System.Windows.Forms.MenuItem _copyItem;

		private global::System.Windows.Forms.MenuItem _pasteItem;

		private global::System.Windows.Forms.MenuItem _selectAllItem;

		private global::System.ComponentModel.IContainer components;

		private global::System.Windows.Forms.RichTextBox _code;

		private global::System.Windows.Forms.ContextMenu _contextMenu;
	}
}

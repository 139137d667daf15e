/*
 * Shows and edits a Boolean AttributeValue in a DataGrid column through a drop-down list that
 * holds the converter's strings for true and false. Edit places the combo box over the base
 * column's text box, loads the row's current value, and records the row and source. Committing a
 * selection calls Commit, which stores a new Boolean AttributeValue parsed from the selected
 * string. Leaving the combo box hides it, and Paint draws the value as text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.GraphicEngine.Algorithms
{
	public class ColumnAttributeValueBool : ColumnAttributeValue
	{
		/// <summary>
		/// One combo box serves every row and is moved into place on each Edit.
		/// </summary>
		private Ralvatix.Tools.UIBlocks.DataGridComboBox _comboBox = new DataGridComboBox();
		
		public ColumnAttributeValueBool() : base()
		{
			_comboBox.Items.Add(LBooleanConverter.ToString(true));
			_comboBox.Items.Add(LBooleanConverter.ToString(false));
			_comboBox.SelectedIndex = 0; 
			// DropDownList limits input to the two added strings, so FromString only receives
			// converter output.
			_comboBox.DropDownStyle = ComboBoxStyle.DropDownList; 
			_comboBox.SelectionChangeCommitted += new EventHandler(_comboBox_SelectionChangeCommitted);
			_comboBox.Leave += new EventHandler(LeaveComboBox);		
		}
		
		#region Overrides DataGridColumnStyle
		/// <summary>
		/// New rows start as Boolean true.
		/// </summary>
		public override Ralvatix.Tools.AttributeValue CreateNewAttributeValue()
		{
			Ralvatix.Tools.AttributeValue av = new Ralvatix.Tools.AttributeValue(Ralvatix.Tools.AttributeValue.TypeCode.Boolean);
			av.AsBoolean = true;
			return av;
		}
		protected override void Edit(System.Windows.Forms.CurrencyManager source, 
			int rowNum, System.Drawing.Rectangle bounds, bool readOnly, 
			string instantText, bool cellIsVisible)
		{
			base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
			// Read-only cells keep the base editing and never show the combo box.
			if (readOnly)
				return;
			isEditing = true;
			currentRow = rowNum;
			currentSource = source;

			_comboBox.Parent = this.TextBox.Parent;
			// Offsetting by 3 and widening by 6 covers the text box border, e.g. a text box at
			// (10,20) with width 100 gives a combo box at (7,17) with width 106.
			_comboBox.Location = 
			new Point(this.TextBox.Location.X-3, this.TextBox.Location.Y-3);
			_comboBox.Size = new Size(this.TextBox.Size.Width+6, _comboBox.Size.Height);
			
			Ralvatix.Tools.AttributeValue val = (Ralvatix.Tools.AttributeValue)this.GetColumnValueAtRow(source, rowNum);
			// Selection by string matches because the items were added with the same converter.
			_comboBox.SelectedItem = LBooleanConverter.ToString(val.AsBoolean);
			this.TextBox.Visible = false;			
			_comboBox.Visible = true;
			_comboBox.BringToFront();
			_comboBox.Focus();		
		}
		
		#endregion
		
		private void LeaveComboBox(object sender, EventArgs e)
		{
			_comboBox.Hide();
		}
		
		private void _comboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Uses the row and source recorded by Edit.
			Commit(currentSource, currentRow);
		}
		
		protected override void SetColumnValueAtRow(CurrencyManager source, int rowNum, object value)
		{
			Ralvatix.Tools.AttributeValue boolValue = new Ralvatix.Tools.AttributeValue(Ralvatix.Tools.AttributeValue.TypeCode.Boolean);
			// The incoming value is replaced, so the stored value always comes from the combo
			// box's current selection.
			boolValue.AsBoolean = LBooleanConverter.FromString((string)_comboBox.SelectedItem);
			value = boolValue;
			
			base.SetColumnValueAtRow(source, rowNum, value);			
		}
		
		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
		{
			Ralvatix.Tools.AttributeValue val = (Ralvatix.Tools.AttributeValue)base.GetColumnValueAtRow(source, rowNum);
			return val;
		}
		
		#region Helper Methods
		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			// After the first commit clears the flag, repeat commits do nothing but still return
			// true.
			if ( isEditing )
			{
				isEditing = false;
				SetColumnValueAtRow(dataSource, rowNum, _comboBox.SelectedItem);
				_comboBox.Hide();
				this.OnCommitComplete();
			}

			return true;
		}
		#endregion
		
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, 
			int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			base.Paint(g, bounds, source, rowNum, backBrush, backBrush, alignToRight);
			
			
			Ralvatix.Tools.AttributeValue val = (Ralvatix.Tools.AttributeValue)this.GetColumnValueAtRow(source, rowNum);
			bool value = val.AsBoolean;
			
			
			int y = bounds.Bottom - ((int)bounds.Height/2);
			
			Font fnt = SystemInformation.MenuFont;
			Brush br = SystemBrushes.WindowText;
			// Text is drawn from the cell's top-left corner.
			g.DrawString(LBooleanConverter.ToString(value), fnt, br, bounds.X, bounds.Y);
			fnt.Dispose();
			
		}
		
	}
}

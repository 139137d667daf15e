using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
	/// <summary>
	/// Grid editing control built on the colour combo box; the cell value is a
	/// System.Drawing.Color.
	/// </summary>
	internal class ColorEditingControl : ColorXComboBoxEx, IDataGridViewEditingControl
	{
		#region Constructor

		public ColorEditingControl()
		{
			this.ColorXChanged += new System.EventHandler(ColorChanged);
		}

		#endregion

		#region Implementation of IDataGridViewEditingControl

		/// <summary>
		/// Change the appearance of the editing control to match the current cell style.
		/// </summary>
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{}

		/// <summary>
		/// Determine whether the editing control "wants" a particular key that the DataGridView might be interested in.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
		    // Only F2 is kept by the control; every other key, including the arrow keys, goes to
		    // the grid whatever dataGridViewWantsInputKey says.
		    return keyData == Keys.F2;
		}

		/// <summary>
		/// Retrieve the formatted version of the edited cell's data by returning the selected Color directly.
		/// </summary>
		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return this.EditingControlFormattedValue;
		}

		/// <summary>
		/// This methods prepares the editing cell by doing nothing.
		/// </summary>
		public void PrepareEditingControlForEdit(bool selectAll)
		{}

		/// <summary>
		/// Returns the DataGridView that hosts the editing control.
		/// </summary>
		public DataGridView EditingControlDataGridView
		{
			get
			{
				return this.editingControlDataGridView;
			}
			set
			{
				this.editingControlDataGridView = value;
			}
		}

		/// <summary>
		/// Set and Get the current selected Color.
		/// </summary>
		public object EditingControlFormattedValue
		{
			get
			{
				return this.Color;
			}
			set
			{
				// A null value is ignored and the previous colour stays. Any non-null value that
				// is not a Color throws InvalidCastException.
				if (value != null)
				{
					this.Color = (System.Drawing.Color)value;
				}
			}
		}

		/// <summary>
		/// The row indiex containing the editing control.
		/// </summary>
		public int EditingControlRowIndex
		{
			get
			{
				return this.editingControlRowIndex;
			}
			set
			{
				this.editingControlRowIndex = value;
			}
		}

		/// <summary>
		/// Indicates whether the edited color has been changed.
		/// </summary>
		public bool EditingControlValueChanged
		{
			get
			{
				return this.editingControlValueChanged;
			}
			set
			{
				this.editingControlValueChanged = value;
			}
		}

		/// <summary>
		/// Returns the cursor for the editing panel.
		/// Returns the default curser of the inherited control.
		/// </summary>
		public Cursor EditingPanelCursor
		{
			get
			{
				return this.Cursor;
			}
		}

		/// <summary>
		/// Returns false to indicate that no reposition is needed when value is changed.
		/// </summary>
		public bool RepositionEditingControlOnValueChange
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Called when the event ColorXChanged is thrown.
		/// Simply stores value changes and notifies the host of the changes.
		/// </summary>
		protected void ColorChanged(object sender, EventArgs eventargs)
		{
			this.editingControlValueChanged = true;
			// Marks the cell dirty so the grid commits the new colour. This throws
			// NullReferenceException if the colour changes before the grid has assigned
			// EditingControlDataGridView.
			this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unsubscribing with a new delegate instance works because delegate equality
				// compares target and method.
				this.ColorXChanged -= new System.EventHandler(ColorChanged);
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Private fields

		private DataGridView editingControlDataGridView;
		private int editingControlRowIndex;
		private bool editingControlValueChanged;

		#endregion
	}
}

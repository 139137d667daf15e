/*
 * A DataGridView subclass that decides what is copied and dragged out of an argument grid. When no
 * cell is being edited, copying yields the formatted names from the name column of the selected
 * rows. While a cell is being edited, it yields the text box's selected text or the edited cell
 * text, and otherwise falls back to the base content. Pressing the left button and moving over the
 * first column or the name column starts a copy/move drag that carries that row's name.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ralvatix.SCADA.Devenv.Views
{
	internal class ArgumentsDataGridView : DataGridView
	{
		/// <summary>
		/// Column holding the argument name; both copying and dragging read this column.
		/// </summary>
		private const int ArgumentNameColumnIndex = 1;

		public override DataObject GetClipboardContent()
		{
			DataObject dataObject = new DataObject();

			if (null == EditingControl)
			{
				string resultFormat = string.Empty;
				IList<string> selectedArgumentNames = GetSelectedArgumentNames();
				// A single name is copied with no trailing newline. Several names are each
				// followed by Environment.NewLine, so "a","b" gives "a" + NewLine + "b" + NewLine.
				// With no selected rows, an empty string is copied.
				if (1 == selectedArgumentNames.Count)
				{
					resultFormat = selectedArgumentNames[0];
				}
				else
				{
					foreach (string argumentName in selectedArgumentNames)
					{
						resultFormat += argumentName + Environment.NewLine;
					}
				}
				dataObject.SetData(resultFormat);
			}
			else
			{
				// The branch is chosen by the editing control type's full name, not by a type
				// check.
				switch (CurrentCell.EditType.FullName)
				{
					case "System.Windows.Forms.DataGridViewTextBoxEditingControl":
						DataGridViewTextBoxEditingControl textBox = EditingControl as DataGridViewTextBoxEditingControl;
						if (null != textBox)
						{
							dataObject.SetData(textBox.SelectedText);
						}
						break;

					default:
						string text = CurrentCell.EditedFormattedValue as string;
						if (null != text)
						{
							dataObject.SetText(text);
						}
						else
						{
							// When the edited value is not a string, the grid's default copy
							// content is used instead.
							return base.GetClipboardContent();
						}
						break;
				}
			}

			return dataObject;
		}

		private IList<string> GetSelectedArgumentNames()
		{
			List<string> argumentNames = new List<string>(SelectedRows.Count);
			foreach (DataGridViewRow row in SelectedRows)
			{
				argumentNames.Add(row.Cells[ArgumentNameColumnIndex].FormattedValue.ToString());
			}
			return argumentNames;
		}

		protected override void OnCellMouseMove(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseMove(e);
			// An index of -1 means a header row or column, so drags that start on headers are
			// ignored.
			if
			(
				e.Button == MouseButtons.Left &&
				e.RowIndex != -1 &&
				e.ColumnIndex != -1
			)
			{
				if (e.ColumnIndex == 0 ||
					e.ColumnIndex == ArgumentNameColumnIndex)
				{
					DataObject data = new DataObject();
					data.SetData(Rows[e.RowIndex].Cells[ArgumentNameColumnIndex].FormattedValue);
					DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
				}
			}
		}
	}
}

using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.Styles;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
	/// <summary>
	/// Edits the style of a chart series (colours, border, fill, font, format) in place in a property grid.
	/// The model records each change for undo as it is made.
	/// </summary>
	internal class SeriesStyleDialog : Form
	{
		public SeriesStyleDialog(StyleDescriptor style, IServiceProvider reportData)
		{
			Text = style.ToString();
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			Size = new System.Drawing.Size(360, 420);

			var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = style };
			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(grid);
			Controls.Add(okButton);
			AcceptButton = okButton;
		}
	}
}

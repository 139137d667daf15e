using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.Styles;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
	/// <summary>
	/// Edits the font of the point labels of a chart series (the style's text font) in place in a property grid.
	/// The model records each change for undo as it is made.
	/// </summary>
	internal class FontPropertyDialog : Form
	{
		public FontPropertyDialog(StyleDescriptor style, IServiceProvider reportData)
		{
			Text = style.ToString();
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			Size = new System.Drawing.Size(360, 420);

			var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = style.TextFont };
			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(grid);
			Controls.Add(okButton);
			AcceptButton = okButton;
		}
	}
}

using System.Windows.Forms;

namespace Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design
{
	/// <summary>
	/// The read-only pane of the expression editor that describes the selected item.
	/// </summary>
	public class DescriptionPane : TextBox
	{
		public DescriptionPane()
		{
			Multiline = true;
			ReadOnly = true;
			WordWrap = true;
			ScrollBars = ScrollBars.Vertical;
			BorderStyle = BorderStyle.None;
		}
	}
}

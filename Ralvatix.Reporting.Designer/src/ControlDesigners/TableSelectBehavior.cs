using System.Windows.Forms;
using Ralvatix.Reporting.Designer.Controls;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
	#region TableBehavior

	/// <summary>
	///     Class for selecting table elements like columns and rows.
	/// </summary>
	internal class TableSelectBehavior : System.Windows.Forms.Design.Behavior.Behavior
	{
	}

	#endregion
}

using System.ComponentModel.Design;
using System;


namespace Ralvatix.Reporting.Designer.Designer
{
	/// <summary>
	/// Defines the IDs for report standard commands that are accessible with toolbar buttons.
	/// </summary>
	internal class ReportMenuCommands : StandardCommands
	{
		/// <summary>
		/// Commands that are accessible in the ProjectItem context menu.
		/// </summary>
		internal static readonly Guid ReportMenuGroup= new Guid("{FF8C182C-8498-49d0-B375-FB42C41F3792}");

		/// <summary>
		/// Both commands share ReportMenuGroup; the numbers only need to be unique within that
		/// group.
		/// </summary>
		internal static readonly CommandID MergeCells = new CommandID(ReportMenuGroup, 0);
		internal static readonly CommandID SplitCells = new CommandID(ReportMenuGroup, 1);
	}
}

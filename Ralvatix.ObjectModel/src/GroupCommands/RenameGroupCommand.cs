using System.Collections;
using System.Drawing;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.GroupCommands
{
	/// <summary>
	/// Base of the group commands that rename the selected items by a name template.
	/// </summary>
	public abstract class RenameGroupCommand : IGroupAction
	{
		#region IGroupAction Members

		public Icon Icon
		{
			get { return LR.GetIcon("GroupRename.ico"); }
		}

		public string ToolTip
		{
			get { return Strings.GroupRenameTooltip; }
		}

		public abstract void DoAction( IList objects );

		#endregion
	}
}

using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Reports.Design
{
	/// <summary>
	/// Drop-down list of the report manager's option names to tick; the ticked names, known ones
	/// (groupNames) and unknown ones still set (categoryNames), form the ';'-separated value.
	/// </summary>
	internal class SelectRepManagerGroupSettingsControl : CheckedListBox
	{
		public SelectRepManagerGroupSettingsControl(List<string> names, List<string> categoryNames, List<string> groupNames)
		{
			CheckOnClick = true;
			BorderStyle = BorderStyle.None;
			foreach (string name in names)
				Items.Add(name, groupNames != null && groupNames.Contains(name));
			if (categoryNames != null)
			{
				foreach (string name in categoryNames)
					Items.Add(name, true);
			}
		}

		/// <summary>
		/// The ticked names separated by ';'.
		/// </summary>
		public string GroupsSettings
		{
			get
			{
				var names = new List<string>();
				foreach (object item in CheckedItems)
					names.Add((string)item);
				return string.Join(";", names.ToArray());
			}
		}
	}
}

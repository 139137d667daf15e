using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.Reports.Design
{
	/// <summary>
	/// Splits a ';'-separated list of report manager option names, as the report manager reads
	/// it, into the names that are known and the names that are not.
	/// </summary>
	internal static class ParseGroupsSettingsHelper
	{
		public static void ParseSettingsGroups(string value, List<string> knownNames, out List<string> groupNames, out List<string> categoryNames)
		{
			groupNames = new List<string>();
			categoryNames = new List<string>();
			if (value == null)
				return;
			foreach (string name in value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (knownNames.Contains(name))
					groupNames.Add(name);
				else
					categoryNames.Add(name);
			}
		}
	}
}

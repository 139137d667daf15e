/*
 * Callback contract for resolving paths, checking names and trend storage, and listing
 * settings-group builders.
 */
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	interface IHistorySettingsGroupDialogCallback
	{
		string GetAbsolutePath(string relativeOrAbsolutePath);
		/// <summary>
		/// The check result comes back as a bool plus an out error string.
		/// </summary>
		bool CheckName(HistorySettingsGroupBuilder builder, string name, out string error);
		IEnumerable<HistorySettingsGroupBuilder> GetSettingsGroupBuilders(HistorySettingsGroupBuilder builderToExclude);

		bool CheckHistoryTrendStorage(HistorySettingsGroupBuilder builder);
	}
}

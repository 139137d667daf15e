/*
 * Contract for a control that holds history source builders and settings groups, with a selection
 * that can be set, cleared, filtered by tag mask or read back.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	interface IHistorySourcesControl
	{
		event EventHandler SelectedHistorySourcesChanged;

		IList<HistorySourceBuilder> SelectedHistorySources { get; }

		void Initialize
		(
			IList<HistorySourceBuilder> historySourceBuilders,
			IList<HistoricalServiceInterfaces.IHistorySettingsGroup> historySettingsGroups
		);

		void UpdateHistorySources();
		void SelectedTagsByMask(string tagMask);
		void Select(IList<HistorySourceBuilder> historySourceBuilders);
        void ClearSelection();
	}
}

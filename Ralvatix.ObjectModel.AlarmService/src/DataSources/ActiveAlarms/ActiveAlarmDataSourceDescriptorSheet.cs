/*
 * Edits an active alarm data source descriptor by adding a custom editor control, passing
 * read-only changes on to it and adding a column check after the base validation. The editor is
 * built by CreateSpecialEditor and reached later through SpecialEditor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms.Design;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms
{
	internal sealed class ActiveAlarmDataSourceDescriptorSheet : DataSourceDescriptorSheet
	{
		protected override string HelpTopicId
		{
			get
			{
				return "ActiveAlarmDataSource";
			}
		}

		protected override void ReadOnlyStateChanged()
		{
			base.ReadOnlyStateChanged();

			// The cast assumes the editor was made by CreateSpecialEditor.
			if (SpecialEditor != null)
			{
				((ActiveAlarmDataSourceEditor)SpecialEditor).UpdateReadOnlyState(IsReadOnly);
			}
		}

		public override bool Validate(out string message)
		{
			if (!base.Validate(out message))
				return false;

			// An empty NameOfColumns list fails with the columns-not-selected message, even when
			// the base checks pass.
			if (((ActiveAlarmDataSourceDescriptor)DataSourceDescriptor).NameOfColumns.Count < 1)
			{
				message = Strings.ActiveAlarmsColumnsNotSelected;
				return false;
			}

			// Clears any message the base may have set, so success returns an empty string.
			message = string.Empty;
			return true;
		}

		protected override UserControl CreateSpecialEditor()
		{
			return new ActiveAlarmDataSourceEditor(this);
		}
	}
}

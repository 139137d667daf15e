/*
 * Matches events against a source path, and matches notifications against either a source path or
 * a condition path.
 */
using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
	[Serializable]
	public sealed class ConditionSourceEventFilter : IEventNotificationFilter
	{
		private readonly string m_sourcePath;
		private readonly string m_conditionPath;

		public ConditionSourceEventFilter(string sourcePath, string conditionPath)
		{
			m_sourcePath = sourcePath;
			m_conditionPath = conditionPath;
		}


		public bool Filter(UserEvent userEvent)
		{
			// Joins the three parts with dots, e.g. "S", "T", "A" gives "S.T.A". The result must
			// equal the source path exactly.
			var sourcePath = string.Join(".", new string[] {userEvent.Sender, userEvent.TagName, userEvent.AttributeName});

			return sourcePath == m_sourcePath;
		}

		public bool Filter(IEventNotification eventNotification)
		{
			// A null or empty SourceID fails this check before any comparison.
			Constraints.CheckNotNullOrEmpty("sourceID", eventNotification.SourceID);

			return m_sourcePath == eventNotification.SourceID || eventNotification.SourceID == m_conditionPath;
		}
	}
}

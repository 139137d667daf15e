/*
 * Serves history for one tag to the history preview through ILoadHistoryHelper, backed by a
 * connector runtime. LoadHistory asks the runtime for a synchronous reader for the tag name and
 * attribute, reads raw values, collapses their quality codes and returns the elapsed time;
 * GetTagAttributesList names the attributes the tag carries beyond its base ones. Only these,
 * GetSourceFullName and the help topic id are implemented; the reserve-history, storage and trend
 * members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.ViewControllers
{
	internal sealed class WideTrackTagLoadHistoryHelper : ILoadHistoryHelper
	{
		#region Private Fields

		/// <summary>
		/// Returned by LoadHistoryHelpTopicId.
		/// </summary>
		private const string			HelpTopicID	= "WTHistory";
		private readonly WideTrackConnectorRuntime		m_connector;
		private readonly WideTrackTagDescriptor			m_tagDescriptor;

		#endregion

		#region Construction and Destruction
		
		/// <summary>
		/// Both arguments go through CheckNotNull before either field is stored.
		/// </summary>
		public WideTrackTagLoadHistoryHelper(WideTrackConnectorRuntime connector, WideTrackTagDescriptor tagDescriptor)
		{
			Constraints.CheckNotNull(connector, "connector");
			Constraints.CheckNotNull(tagDescriptor, "tagDescriptor");
			m_connector							= connector;
			m_tagDescriptor						= tagDescriptor;
		}

		#endregion

		#region Public Methods

		public string GetSourceFullName()
		{
			return m_tagDescriptor.FullName;
		}

		/// <summary>
		/// Always assigns values: the read results when a reader exists, an empty array when the
		/// reader is null, and an empty array with TimeSpan.Zero after any exception. The returned
		/// span covers the reader lookup, the read and the quality rewrite.
		/// </summary>
		public TimeSpan LoadHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
		{
			Constraints.CheckNotNull(startDateTime, "startDateTime");
			Constraints.CheckNotNull(endDateTime, "endDateTime");
			Constraints.CheckNotNull(pointsCount, "pointsCount");
			Constraints.CheckNotNull(includeBounds, "includeBounds");
			Constraints.CheckNotNull(isSyncQuery, "isSyncQuery");
			Constraints.CheckNotNull(loadAttributeName, "loadAttributeName");
			try
			{
				if (CheckLoadAttributeName(loadAttributeName))
				{
					// Pre-set so values holds an empty array when the runtime returns no reader.
					values							= new AttributeValue[0];
					Stopwatch	                    stopwatch = new Stopwatch();
					stopwatch.Start();
					IHistorySyncReader sync = m_connector.QueryHistorySyncReader(m_tagDescriptor.Name, loadAttributeName);
					if (sync != null)
					{
						sync.ReadRaw(startDateTime, endDateTime, pointsCount, includeBounds, out values);

						// Rewrites quality in place on the array the reader filled.
						ModifyQuality(values);
					}
					stopwatch.Stop();
					return stopwatch.Elapsed;
				}
			}
			catch (Exception ex)
			{
				// Errors are traced and not rethrown; execution falls through to the empty result.
				WideTrackClientLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
			values							= new AttributeValue[0];
			return TimeSpan.Zero;
		}

		private bool CheckLoadAttributeName(string loadAttributeName)
		{
			return true;
		}

		public TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string reserveStoragePath)
		{
			throw new NotSupportedException();
		}

		public TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string reserveStoragePath, string masterStorageId)
		{
			throw new NotSupportedException();
		}

		public TimeSpan LoadReserveHistoryFromAnotherGroup(DateTime startDateTime,DateTime endDateTime,int pointsCount,bool includeBounds,out AttributeValue[] values,bool isSyncQuery,string loadAttributeName,string storageGroupName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Skips the first CountAttributes descriptors and takes the names of at most
		/// WideTrackAttributes.Length of the rest. For example, with CountAttributes 3, eight
		/// descriptors and four WideTrack attributes, indexes 3 to 6 are named and index 7 is
		/// skipped.
		/// </summary>
		public List<string> GetTagAttributesList()
		{
			List<string> result=new List<string>();
			for(int index=m_tagDescriptor.CountAttributes;index<m_tagDescriptor.AttributeDescriptors.Count;index++)
			{
				// index minus CountAttributes is the position within the WideTrack attributes, so
				// the list never grows past that array's length.
				if (index-m_tagDescriptor.CountAttributes < m_tagDescriptor.WideTrackAttributes.Length)
				{
					result.Add(m_tagDescriptor.AttributeDescriptors[index].Name);  
				}
			}
			return result;
		}

		public TimeSpan LoadReserveHistoryFromProject(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
		{
			throw new NotSupportedException();
		}

		public TimeSpan LoadReserveHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
		{
			throw new NotSupportedException();
		}

		public TrendStorageTypes GetSourceTrendStorageType()
		{
			throw new NotSupportedException();
		}

		public bool GetIsTrendReservation()
		{
			throw new NotSupportedException();
		}

		public List<string> GetHistorySettingsGroupsName()
		{
			throw new NotSupportedException();
		}

		#endregion

		#region ILoadHistoryHelper Members

		public string LoadHistoryHelpTopicId
		{
			get { return HelpTopicID; }
		}
		#endregion

		#region Private Methods

		public string GetMasterStorageId()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Collapses each value's quality to 192, 64 or 0 according to the category
		/// QualityUtilities reports. The three tests run in sequence on the already updated value,
		/// and a quality that fits none of the categories stays as it was.
		/// </summary>
		private static void ModifyQuality(AttributeValue[] values)
		{
			for (Int32 i = 0; i < values.Length; i++)
			{

				if (QualityUtilities.IsGoodQuality(values[i].Quality))
					values[i].Quality = 192;
				if (QualityUtilities.IsUncertainQuality(values[i].Quality))
					values[i].Quality = 64;
				if (QualityUtilities.IsBadQuality(values[i].Quality))
					values[i].Quality = 0;
			}
		}
		#endregion
	}
}

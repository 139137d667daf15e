/*
 * Reads stored history for one attribute of one tag through the owning runtime's read container.
 * ReadRaw queries points in a time range, optionally capped by count. It keeps only the point
 * attributes whose id matches, turning each into an AttributeValue with the point's quality and
 * timestamp. After a WideTrackDataSourceNotAvailable failure, calls within fifteen seconds return
 * an empty array without querying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DataBase.Tools.WT;
using DataBase.Tools.WT.MSSQL;
using System.Linq;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector
{
	class WideTrackHistorySyncReader: IHistorySyncReader
	{
		readonly WideTrackConnectorRuntime m_owner;

		readonly int m_tagId;
		readonly int m_attributeId;
		readonly TagAttributeType m_attributeType;
		private bool m_isDisposed;

		/// <summary>
		/// Holds the UTC time of the last WideTrackDataSourceNotAvailable failure; it only matters
		/// while m_noDataSourceException is non-null.
		/// </summary>
		private DateTime m_noDataSource = DateTime.MaxValue;
		private WideTrackDataSourceNotAvailable m_noDataSourceException;

		public WideTrackHistorySyncReader(WideTrackConnectorRuntime owner, int tagId, int attributeId, TagAttributeType attributeType)
		{
			Constraints.CheckNotNull(owner, "owner");
			Constraints.CheckNotNull(tagId, "tagId");
			Constraints.CheckNotNull(attributeId, "attributeId");
			Constraints.CheckNotNull(attributeType, "attributeType");

			m_owner = owner;
			m_tagId = tagId;
			m_attributeId = attributeId;
			m_attributeType = attributeType;
		}

		#region Члены IDisposable

		/// <summary>
		/// Only sets the flag; ReadRaw does not check it.
		/// </summary>
		public void Dispose()
		{
			m_isDisposed = true;
		}

		public bool IsDisposed
		{
			get { return m_isDisposed; }
		}

		#endregion

		#region Члены IHistorySyncReader

		public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] trendValues)
		{
			// A count of 0 selects the range read without a point limit.
			ReadRaw(startTime, endTime, 0, isReturnBounds, out trendValues);
		}

		public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] trendValues)
		{
			Constraints.CheckNotNull(startTime, "startTime");
			Constraints.CheckNotNull(endTime, "endTime");
			Constraints.CheckNotNull(count, "count");
			Constraints.CheckNotNull(isReturnBounds, "isReturnBounds");

			// With a failure at time t, a call at t+10 s returns empty without querying, while a
			// call at t+20 s queries again.
			if (m_noDataSourceException != null &&
				Math.Abs(DateTime.UtcNow.Subtract(m_noDataSource).TotalSeconds) < 15)
			{
				trendValues = new AttributeValue[0];
				return;
			}

			var values = new List<AttributeValue>(100);
			try
			{
				if (m_owner.WtReadContainer.CheckDB())
				{
					// A positive count picks the overload that limits the number of points; any
					// other value reads the whole range.
					IEnumerable<ReadPointData> readPoints = count > 0
						? m_owner.WtReadContainer.ReadPointsByAttributeId(m_tagId, m_attributeId, startTime, endTime, count, isReturnBounds)
						: m_owner.WtReadContainer.ReadPointsByAttributeId(m_tagId, m_attributeId, startTime, endTime, isReturnBounds);

					var attributeTypeTag = WideTrackTagDescriptor.GetAttributeTypeFromWideTrackAttributeType(m_attributeType);
					var points = new List<ReadPointData>(readPoints);
					// A point with no attribute matching m_attributeId contributes nothing, and a
					// point with two matching attributes contributes two values.
					values.AddRange(points.SelectMany(point => point.Attributes,
						(point, attribute) => new { point, attribute }).Where(@t => @t.attribute.ID == m_attributeId).Select(@t => new AttributeValue(attributeTypeTag)
						{
							AsObject = @t.attribute.Value,
							Quality = (int)@t.point.Quality,
							LastChangingTime = @t.point.TimeStamp.Ticks
						}));

					trendValues = values.ToArray();
					// A successful read clears the pause, so the next failure starts a fresh
					// fifteen-second window.
					m_noDataSourceException = null;
					if (WideTrackClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
					{
						WideTrackClientLog.Trace.TraceData(TraceEventType.Information, 0,
							StringUtilities.Format("WideTrackHistorySyncReader {0} {1} - {2}", startTime.ToLongTimeString(), endTime.ToLongTimeString(), values.Count));
					}
				}
				else
				{
					// When CheckDB returns false, the result is empty and the failure pause is
					// left unchanged.
					trendValues = new AttributeValue[0];
				}
			}
			catch (WideTrackDataSourceNotAvailable ex)
			{
				m_noDataSource = DateTime.UtcNow;
				m_noDataSourceException = ex;

				trendValues = new AttributeValue[0];

				throw;
			}
		}

		#endregion
	}
}

/*
 * Copies history from a source attribute into a trend attribute and tracks points whose quality
 * was not good so they can be fetched again. A regular upload finds the trend's newest stored
 * timestamp, reads the source from there to now, writes the points into the trend and records any
 * bad-quality points in m_badPoints. UpLoadBadPoints later rereads the span those points cover and
 * replaces them with whatever is still bad. Results come back as UploadStatus values, and
 * LoadLastTime and LoadBadPointsLastTime record when each kind of upload last ran.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.HistoricalService
{
    public sealed class UploadTrend
    {
        /// <summary>
        /// Settings group used when reading the source; the trend side uses TrendSettingsGroup
        /// instead.
        /// </summary>
        const string DefaultSettingsGroup = "(по-умолчанию)";

        public UploadTrend( AttributeInfo sourceInfo, AttributeInfo trendInfo, string settingsGroup )
        {
            SourceInfo = sourceInfo;
            TrendInfo = trendInfo;
            TrendSettingsGroup = settingsGroup;
            m_badPoints = new List<AttributeValue>();

            LoadLastTime = DateTime.MinValue;
            LoadBadPointsLastTime = DateTime.MinValue;
            // FirstLoadStartTime stays MinValue unless set. It is used as the read start only when
            // the trend has no points and depth is zero.
            FirstLoadStartTime = DateTime.MinValue;
        }

        DateTime _firstLoadStartTime;

        public DateTime FirstLoadStartTime
        {
            get { return _firstLoadStartTime; }
            set { _firstLoadStartTime = value; }
        }

        string _trendSettingsGroup;
        public string TrendSettingsGroup
        {
            get { return _trendSettingsGroup; }
            private set { _trendSettingsGroup = value; }
        }

        public DateTime LoadLastTime
        {
            get;
            private set;
        }

        public DateTime LoadBadPointsLastTime
        {
            get;
            private set;
        }

        // признак наличия точек с плохим качеством
        public bool HasBadPoints
        {
            get
            {
                return m_badPoints.Count > 0;
            }
        }
        public AttributeInfo SourceInfo { get; private set; }
        public AttributeInfo TrendInfo { get; private set; }


        /// <summary>
        /// Picks the start of the read window from the trend's newest point and from depth, then
        /// uploads up to the current UTC time. With a depth of one day and a newest trend point
        /// three days old, the start moves to now minus one day. A zero depth sets no limit.
        /// </summary>
        public UploadStatus UpLoadPoints( object context, TimeSpan depth )
        {
            DateTime curTime = DateTime.UtcNow;

            DateTime lasTime ;
            if ( TryReadLastTimeStamp( context, out lasTime ))
            {
                if ( depth != TimeSpan.Zero && curTime - lasTime > depth)
                    lasTime = curTime - depth;
            }
            else
            {
                // An empty trend and a failed read are told apart here. Only a read that threw
                // fails the upload, and it still stamps LoadLastTime.
                if ( m_lastTimeReadFailed )
                {
                    LoadLastTime = DateTime.UtcNow;
                    return UploadStatus.Fail;
                }
                // For an empty trend, the start is depth back from now, or FirstLoadStartTime when
                // depth is zero.
                lasTime = depth != TimeSpan.Zero ? curTime - depth : FirstLoadStartTime;
            }

            return UpLoadPoints( context, lasTime, curTime );
        }

        public UploadStatus UpLoadPoints( object context, DateTime startTime, DateTime endTime )
        {
            UploadStatus upLoadStatus = WritePointsInTrend( context, startTime, endTime );
            // Stamped whatever the status, so it records the attempt, not a success.
            LoadLastTime = DateTime.UtcNow;
            return upLoadStatus;
        }

        public UploadStatus UpLoadBadPoints( object context )
        {
            // With nothing stored, the result is Succes and LoadBadPointsLastTime is left
            // unchanged.
            if ( !HasBadPoints )
            {
                Trace.WriteLine(String.Format("Для тренда \"{0}\" нет точек с плохим качеством", TrendInfo ));
                return UploadStatus.Succes;
            }

            List <UploadStatus> uploadStatuses = new List<UploadStatus>();
            // GetBadPointIntervals needs at least one stored point, which the HasBadPoints check
            // above ensures.
            IEnumerable<KeyValuePair<DateTime, DateTime>> intervals = GetBadPointIntervals();
            foreach (KeyValuePair<DateTime, DateTime> interval in intervals )
            {
                uploadStatuses.Add( WritePointsInTrend( context, interval.Key, interval.Value ));
            }

            LoadBadPointsLastTime = DateTime.UtcNow;

            return GetSummaryStatus( uploadStatuses );
        }

        /// <summary>
        /// Folds statuses by priority. Any Fail returns Fail at once; otherwise any HasBadPoints
        /// wins; otherwise the result is NoData if every status was NoData, and Succes if not. For
        /// example, [NoData, Succes] gives Succes, [Succes, HasBadPoints] gives HasBadPoints, and
        /// an empty sequence gives NoData.
        /// </summary>
        public static UploadStatus GetSummaryStatus(IEnumerable<UploadStatus> statuses)
        {
            bool hasBadPoints = false;
            bool isAllNoData = true;
             foreach ( UploadStatus uploadStatus in statuses )
            {
                if (uploadStatus == UploadStatus.Fail)
                    return UploadStatus.Fail;

                if (uploadStatus == UploadStatus.HasBadPoints)
                    hasBadPoints = true;
                else if (uploadStatus != UploadStatus.NoData)
                    isAllNoData = false;
            }

            if (hasBadPoints)
                return UploadStatus.HasBadPoints;

            if (isAllNoData)
                return UploadStatus.NoData;

            return UploadStatus.Succes;
        }

        /// <summary>
        /// Appends to the points already held; the next UpLoadBadPoints covers all of them.
        /// </summary>
        public void LoadBadPoints( IList <AttributeValue> badPoints )
        {
            m_badPoints.AddRange( badPoints );
        }

        public AttributeValue[] GetBadPoints()
        {
            // ToArray returns a new array, so the caller can keep it while the internal list
            // changes.
            return m_badPoints.ToArray();
        }

        #region privates

        #region Properties

         readonly List<AttributeValue> m_badPoints;

         /// <summary>
         /// Set by TryReadLastTimeStamp when the read threw, to tell an error apart from an empty
         /// trend.
         /// </summary>
         bool m_lastTimeReadFailed;

         #endregion

        /// <summary>
        /// Yields one interval from the earliest to the latest stored bad timestamp, whatever the
        /// gaps between them. For points at 10:00, 09:00 and 12:00, it yields 09:00 to 12:00. It
        /// indexes m_badPoints[0], so the list must not be empty.
        /// </summary>
        private IEnumerable< KeyValuePair< DateTime, DateTime > > GetBadPointIntervals()
        {
            DateTime startDate = m_badPoints[0].TimeStamp;
            DateTime endDate = m_badPoints[0].TimeStamp;

            foreach ( AttributeValue value in m_badPoints )
            {
                if ( value.TimeStamp < startDate ) startDate = value.TimeStamp;
                if ( value.TimeStamp > endDate ) endDate = value.TimeStamp;
            }

            yield return new KeyValuePair<DateTime, DateTime>( startDate, endDate );        
        }

        private UploadStatus WritePointsInTrend( object context, DateTime startTime, DateTime endTime )
        {
            AttributeValue[] values = ReadHistoryData( context, startTime, endTime );
            // Null means the read threw or no reader or service was found.
            if ( values == null ) 
            {
                return UploadStatus.Fail;
            }

            if ( values.Length > 0 )
            {
                // Bad points are updated only after the write succeeds. A failed write leaves them
                // as they were and falls through to Fail.
                if ( WriteHistoryData( context, values ))
                {
                    List <AttributeValue> badValues = GetBadPoints( values );
                    UpdateBadPoints( startTime, endTime, badValues );

                    Trace.WriteLine(String.Format("Запись данных из пера \"{0}\" в тренд \"{1}\" за промежуток времени {2} - {3} завершилась успешно. Количество \"плохих\" точек  {4}",
                                                                        SourceInfo, TrendInfo, startTime, endTime, badValues.Count));
                    return badValues.Count >= 1 ? UploadStatus.HasBadPoints : UploadStatus.Succes;
                }
            }
            else
            {
                Trace.WriteLine(String.Format("Нет данных для пера \"{0}\" за промежуток времени {1} - {2}", SourceInfo, startTime, endTime));
                return UploadStatus.NoData;
            }

            return UploadStatus.Fail;
        }

        /// <summary>
        /// Drops every stored bad point whose timestamp lies inside the window, bounds included,
        /// then adds the bad points just read. A point that has turned good disappears, and one
        /// still bad comes back from the new read.
        /// </summary>
        private void UpdateBadPoints( DateTime startTime, DateTime endTime, ICollection <AttributeValue> values )
        {
            if ( values.Count > 0 )
            {
                Trace.WriteLine(String.Format("При докачке точек с плохим качеством для тренда \"{0}\" за промежуток времени {1} - {2} вновь получены точки с плохим качеством. ", 
                                                                    TrendInfo, startTime, endTime ));
            }

            for ( int i = 0; i < m_badPoints.Count; i++ )
            {
                if ( startTime <= m_badPoints[ i ].TimeStamp &&
                     m_badPoints[ i ].TimeStamp <= endTime )
                {
                    m_badPoints.RemoveAt( i );
                    // Stepping the index back after RemoveAt stops the element that slid into slot
                    // i from being skipped.
                    i--;
                }
            }

            m_badPoints.AddRange( values );
        }

        private bool TryReadLastTimeStamp( object context, out DateTime timeStamp )
        {
            m_lastTimeReadFailed = false;
            try
            {
                // Passes the current time as the first bound and 1 January 1900 as the second,
                // then takes the timestamp of the first point returned as the trend's last stored
                // time.
                AttributeValue [] values = HistoricalServiceHelper.ReadRaw( context, TrendInfo.ObjectPath, TrendInfo.TagName, TrendInfo.AttributeName,
                                                                            TrendSettingsGroup, DateTime.UtcNow, new DateTime( 1900, 1, 1 ), true, 0);
                if ( values.Length > 0 )
                {
                    timeStamp = values[ 0 ].TimeStamp;
                    return true;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Ошибка чтения данных для атрибута  \" {0}\"  : {1}", TrendInfo, e));
                m_lastTimeReadFailed = true;
            };

            // Reached both for an empty result and after an exception; m_lastTimeReadFailed is
            // what separates the two.
            timeStamp = DateTime.MinValue;
            return false;
        }

        private AttributeValue[] ReadHistoryData( object context, DateTime startTime, DateTime endTime )
        {
            try
            {
                IHistoricalManager service = GetService( context );
                if ( service == null )
                    throw new Exception("Сервис истории не найден");

                // The source is read with DefaultSettingsGroup, not TrendSettingsGroup. Its
                // locator comes from CreateLocatorByPath, which returns null when the context has
                // no tree node.
                IHistoryAsyncReader<AttributeValue> asyncReader
                            = (IHistoryAsyncReader<AttributeValue>) service.QueryHistoryAsyncReader( CreateLocatorByPath( SourceInfo.ObjectPath, context ) ,
                                                                                                     context,
                                                                                                     SourceInfo.TagName, 
                                                                                                     SourceInfo.AttributeName, 
                                                                                                     DefaultSettingsGroup );
                if ( asyncReader == null )
                {
                    throw new Exception("Не найден интерфейс асинхронного чтения истории " );
                }

                // Ending the read right after beginning it means the result is in hand before this
                // method returns. It is then copied into a new array.
                IAsyncResult asyncResult = asyncReader.BeginReadRaw( startTime, endTime, 0, true, null, null );
                return new List< AttributeValue >( asyncReader.EndReadRaw( asyncResult ) ).ToArray();
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Ошибка чтения данных для атрибута  \" {0}\"  : {1}", SourceInfo, e));
                return null;
            }
        }

        static private List <AttributeValue> GetBadPoints( IEnumerable <AttributeValue> values )
        {
            List <AttributeValue> badValues = new List<AttributeValue>();
            foreach ( AttributeValue value in values )
            {
                // Quality is judged by the OPC quality helper, and any value it does not call good
                // counts as bad.
                if ( !OPCQualityUtilities.IsGoodQuality( value.Quality ) )
                    badValues.Add( value );
            }

            return badValues;
        }

        private bool WriteHistoryData( object context, IList <AttributeValue> values  )
        {
            try
            {
                // Writes through the trend's own settings group. Any exception from getting the
                // update interface or writing becomes false and is traced.
                IHistorySyncUpdate update = HistoricalServiceHelper.GetHistorySyncUpdate( context, 
                                                                                          TrendInfo.ObjectPath, 
                                                                                          TrendInfo.TagName,
                                                                                          TrendInfo.AttributeName,
                                                                                          TrendSettingsGroup );
                update.InsertReplaceRange( values );
                Trace.WriteLine(String.Format("Запись данных в тренд  \" {0}\"  прошла удачно. Записано {1} точек ", TrendInfo, values.Count));
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Ошибка записи данных для атрибута  \" {0}\" : {1} ", TrendInfo, e));
                return false;
            }
        }

        private static IHistoricalManager GetService( object context )
        {
            // The context is adjusted to the type that node locators accept. If the result is not
            // an IServiceProvider, no service is returned.
            IServiceProvider serviceProvider = Locator.AdjustContext( ObjectTreeNodeLocator.ValidContextTypeForThisType, context ) as IServiceProvider;
            if ( serviceProvider == null ) return null;
            object service = serviceProvider.GetService( typeof( IHistoricalManager ) );
            return service as IHistoricalManager;
        }

        private static ObjectTreeNodeLocator CreateLocatorByPath( string infoPath, object context )
        {
            // Returns null when there is no tree node behind the context. A path not found in the
            // tree still gets a locator built from the path alone; otherwise the locator uses the
            // node and its preferred path type.
            ObjectTreeNode contextNode = Locator.AdjustContext( ObjectTreeNodeLocator.ValidContextTypeForThisType, context ) as ObjectTreeNode;
            if ( contextNode == null ) return null;

            ObjectTreeNode infoNode = contextNode.Tree.GetNodeByFullPath( infoPath );
            if ( infoNode == null ) return ObjectTreeNodeLocator.Create( infoPath );

            return ObjectTreeNodeLocator.Create( infoNode, context, ObjectTreeNodeLocator.GetPreferredPathType( infoNode, context ) );
        }

        #endregion
    }
}

/*
 * Builds a trend table for a data source from the raw history of one tag attribute, read through
 * the historical manager service of the descriptor's owner node. QueryData clones the descriptor's
 * schema and passes it to FillTable. FillTable resolves the time window from the parameters and
 * calls QueryHistoryInternal up to three times, pausing after each HistoryOperationException. It
 * then thins the values by aperture or reduces them to intervals, depending on the query type, and
 * writes one row per value. Any failure along the way is traced, and QueryData returns null
 * instead of a table.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Clients.OPCHDAClient;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
    [Serializable]
	internal class TrendDataSource2 : DataSource
	{        
        /// <summary>
        /// Upper bound on history reads per FillTable call; the loop below runs at most this many
        /// times.
        /// </summary>
        private const int MaxOperationAttempts=3;
        /// <summary>
        /// Pause in milliseconds passed to Thread.Sleep after a failed read, so three failures
        /// block the calling thread for 15 seconds in total.
        /// </summary>
        private const int AttemptTimeout=5000;
        
        public TrendDataSource2(DataSourceDescriptor dataSourceDescriptor,
			IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
			: base(dataSourceDescriptor, dataRuntimeProvider)
		{
		}
		
        /// <summary>
        /// The cast throws if the descriptor is of another type; QueryData catches that and returns
        /// null.
        /// </summary>
        private TrendDataSource2Descriptor Descriptor
        {
            get
            {
                return (TrendDataSource2Descriptor)DataSourceDescriptor;
            }
        }
        
        private void FillTable(DataTable table,ParameterValuesCollection parameters)
        {

            // With no owner node the cloned table is returned with no rows, and nothing is traced.
            var node=Descriptor.GetOnwnerNode();
            
            if (node!=null)
            {
                var manager=(IHistoricalManager)node.GetService(typeof(IHistoricalManager));
                if (manager != null)
                {
                    
                    // The end time is resolved first because the start time is computed from it.
                    var endTime = Descriptor.TimeSettings.GetEndTime(parameters);
                    var startTime=Descriptor.TimeSettings.GetStartTime(endTime,parameters);

                    AttributeValue[] historyValues = new AttributeValue[]
                    { };

                    int attemptCounter = 0;

                    for (int i = 0; i < MaxOperationAttempts; i++)
                    {
                        attemptCounter++;
                        if (attemptCounter <= MaxOperationAttempts)
                        {
                            try
                            {
                                // A successful read leaves the loop at once. If every attempt
                                // fails, historyValues stays empty and the table ends up with no
                                // rows.
                                historyValues = QueryHistoryInternal(manager, node, startTime, endTime);
                                break;
                            }
                            catch (HistoryOperationException)
                            {
                                Thread.Sleep(AttemptTimeout);
                            }
                        }
                    }
                    
                    //filtering & aperturing
                    if (Descriptor.TimeSettings.DataQueryType == TrendDataQueryType.OnChanging)
                    {
                        // Aperture filtering applies only to a positive aperture; zero or a
                        // negative value keeps every changed value.
                        if (Descriptor.TimeSettings.Apperture > 0)
                        {
                            historyValues = Descriptor.FilterByApperture(
                                Descriptor.TimeSettings.Apperture, historyValues);
                        }
                    }
                    else if (Descriptor.TimeSettings.DataQueryType == TrendDataQueryType.Interval)
                    {
                        // Interval resampling needs the start time as well as the raw values.
                        historyValues = Descriptor.GetIntervalValues(historyValues, startTime, parameters);
                    }
                    
                    // Clears any rows already in the table, so a reused table holds only this
                    // query's results.
                    table.Rows.Clear();
                    
                    foreach (var item in historyValues)
                    {
                        // LastChangingTime is read as UTC ticks and shown in local time. The
                        // argument order must match the schema columns: time, value, quality name,
                        // raw quality.
                        table.Rows.Add(
                            new DateTime(item.LastChangingTime,DateTimeKind.Utc).ToLocalTime(),
                            item.AsObject,
                            OPCHDAQualityUtilities.GetHDAQualityVisibleName(item.Quality),
                            item.Quality);
                    }
                }
                else
                {
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, Strings.HistoricalManagerNotSupported);
                }
            }
        }
        
        private AttributeValue[] QueryHistoryInternal(IHistoricalManager manager, 
            ObjectTreeNode context,
			DateTime startTime, 
            DateTime endTime)
		{
                try
                {
                    AttributeValue[] historyValues = new AttributeValue[]
                    { };
                    
                    // The reader is disposed when the block ends; a null reader leaves the empty
                    // array as the result.
                    using (var reader = manager.QueryHistorySyncReader(
                        Descriptor.TagLocator.BaseLocator,
                        context.Owner,
                        Descriptor.TagLocator.TagDescriptorName, 
                        Descriptor.Attribute,
                        Descriptor.SettingsGroupName))
                    {
                        
                        //Support Raw only
                        if (reader != null)
                        {
                            // The flag passed here is true only for Interval queries.
                            reader.ReadRaw(startTime, endTime,
                                Descriptor.TimeSettings.DataQueryType == TrendDataQueryType.Interval, out historyValues);

                        }
                    }


                    return historyValues;

                }
                catch (Exception ex)
                {
                    // Every exception is traced and rethrown wrapped as HistoryOperationException,
                    // which is the type the retry loop in FillTable catches.
                    var ioex = new HistoryOperationException("QueryHistoryInternal",ex);
                    HistoricalServiceLog.Trace.TraceData(TraceEventType.Error,0,ioex);
                    throw ioex;
                }

        }

        protected override DataTable QueryData(ParameterValuesCollection parameters)
        {
            try
            {
                // Clone copies the column structure only, so the descriptor's own schema table is
                // never filled.
                var table = Descriptor.QuerySchema().Clone();
                FillTable(table, parameters);
                return table;
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Error,0,ex);
                return null;
            }
        }
    }
}

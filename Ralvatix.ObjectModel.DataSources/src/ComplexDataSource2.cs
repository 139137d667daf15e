/*
 * Turns a ComplexDataSource2Descriptor into a DataTable at runtime, with one column per descriptor
 * column and one row per locator position. QueryData first returns any table handed in through
 * UpdateData; if there is none, it builds a fresh table from the descriptor's schema. To fill each
 * cell it reads either the tag's current value or a span of history that is reduced by an
 * aggregate. Those reductions are done by the public static helpers GetMinimum, GetMaximum,
 * GetMiddle and GetSum. The stored table is shared between threads and guarded by _sync; Dispose
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.VerificationServices;
using System.Windows.Forms;
using Ralvatix.ObjectModel.DataSources.Properties;

namespace Ralvatix.ObjectModel.DataSources
{
    [Serializable]
    internal class ComplexDataSource2 : DataSource
    {
        public ComplexDataSource2( DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataSourcesProvider )
            : base( dataSourceDescriptor, dataSourcesProvider )
        {
        }

        /// <summary>
        /// This cast holds because the descriptor's CreateDataSource passes itself in; any other
        /// descriptor type would throw InvalidCastException here.
        /// </summary>
        private ComplexDataSource2Descriptor Descriptor
        {
            get
            {
                return ( ComplexDataSource2Descriptor )DataSourceDescriptor;
            }
        }

        /// <summary>
        /// Once UpdateData sets this, QueryData returns it unchanged and skips the history and tag
        /// reads until another UpdateData replaces it or Dispose clears it.
        /// </summary>
        private DataTable m_storedTable;
        private readonly object _sync = new object();

        public override void Dispose()
        {
            base.Dispose();

            // The reference is cleared under the same lock QueryData reads it with, so a
            // concurrent query sees either the old table or null, never a torn state.
            lock( _sync )
            {
                m_storedTable = null;
            }
        }

        protected override void UpdateData( DataTable table, ParameterValuesCollection parameters )
        {
            lock(_sync)
            {
                m_storedTable = table;
            }
        }

        protected override DataTable QueryData( ParameterValuesCollection parameters )
        {
            lock(_sync)
            {
                // The lock covers only this check; building a new table below runs outside it, so
                // two concurrent queries with no stored table each build their own result.
                if(m_storedTable != null)
                {
                    return m_storedTable;
                }
            }

            try
            {
                // Cloning the schema copies its columns and types but no rows, so each query fills
                // a new table.
                DataTable result = Descriptor.QuerySchema().Clone();
                IHistoricalManager manager = ( IHistoricalManager )Descriptor.GetOwnerNode().GetService( typeof( IHistoricalManager ) );
                // Without a historical manager no table is built; the caller gets null rather than
                // an empty table.
                if ( manager == null )
                {
                    ObjectModelLog.Trace.TraceData( TraceEventType.Error, 0, Strings.HistoricalManagerNotSupported );
                    return null;
                }


                // The owner must be an IPresentation; otherwise the InvalidCastException is caught
                // below and the query returns null.
                ProjectItemBoundObject context = ( ( IPresentation )Descriptor.Owner ).Owner;

                // Per-column runtime settings are resolved once per query from the parameter
                // values and reused for every row of that column.
                RuntimeColumnSettings[] runtimeColumnSettings = new RuntimeColumnSettings[Descriptor.Columns.Length];
                for ( int i = 0; i < runtimeColumnSettings.Length; i++ )
                {
                    runtimeColumnSettings[i] = new RuntimeColumnSettings( parameters, Descriptor.Columns[i], manager );
                }
                // The row count is the longest locator array, so columns may be ragged: with 3
                // locators in one column and 5 in another there are 5 rows, and the first column's
                // rows 3 and 4 stay null.
                int rows = GetRows();
                for ( int i = 0; i < rows; ++i )
                {
                    object[] vs = new object[Descriptor.Columns.Length];
                    for ( int k = 0; k < vs.Length; k++ )
                    {
                        vs[k] = GetValue( context, i, runtimeColumnSettings[k] );
                    }
                    result.Rows.Add( vs );
                }
                return result;
            }
            catch ( Exception e )
            {
                // Any failure, such as one unresolved tag node, discards the whole table; there is
                // no partial result.
                ObjectModelLog.Trace.TraceData( TraceEventType.Error, 0, e );
                return null;                
            }           
        }

        private int GetRows()
        {
            int result = 0;
            foreach ( ColumnSettings settings in Descriptor.Columns )
            {
                if ( settings.Locators.Length > result )
                {
                    result = settings.Locators.Length;
                }
            }
            return result;
        }

        private static object GetValue( object context, int row, RuntimeColumnSettings settings )
        {
            // Cells past the end of a shorter column, and cells whose locator slot is empty, are
            // left null instead of failing.
            if ( row >= settings.ColumnSettings.Locators.Length )
            {
                return null;
            }
            if ( settings.ColumnSettings.Locators[row] == null )
            {
                return null;
            }

            if ( !settings.ColumnSettings.IsBasedOnTrend )
            {
                return GetValueBasedOnCurrentValue( context, row, settings );
            }
            else
            {
                return GetValueBasedOnTrend( context, row, settings );
            }
        }

        private static object GetValueBasedOnCurrentValue( object context, int row, RuntimeColumnSettings settings )
        {
            AttributeDescriptorLocator attributeLocator = settings.ColumnSettings.Locators[row];
            // Every locator is treated as a TagDescriptorLocator; its base locator is resolved
            // against the owning object to find the tag node.
            ITaggedObjectTreeNode tagNode = ( ( TagDescriptorLocator )attributeLocator ).BaseLocator.Find( context ) as ITaggedObjectTreeNode;
            if ( tagNode == null )
            {
                // This throw reaches QueryData's catch, so a single missing node turns the whole
                // query result into null.
                throw new Exception( StringUtilities.Format( Strings.TreeNodeNotFoundException, ( ( TagDescriptorLocator )attributeLocator ).BaseLocator.SavedHintPath ) );
            }
            AttributeValue value = tagNode.DataAccess.GetValue( ( ( TagDescriptorLocator )attributeLocator ).TagDescriptorName, attributeLocator.AttributeDescriptorName );
            // The raw attribute value is converted to the column's declared type, so it matches
            // the DataTable column built from the same setting.
            return value.GetValue( settings.Type );
        }

        private static object GetValueBasedOnTrend( object context, int row, RuntimeColumnSettings settings )
        {
            // C# allows a using block over a null resource, so a null reader is handled by the
            // empty array below and not by an exception.
            using ( IHistorySyncReaderEx reader = settings.Manager.QueryHistorySyncReader(
                ( ( TagDescriptorLocator )settings.ColumnSettings.Locators[row] ).BaseLocator,
                context,
                ( ( TagDescriptorLocator )settings.ColumnSettings.Locators[row] ).TagDescriptorName,
                 settings.ColumnSettings.Locators[row].AttributeDescriptorName,
                 settings.ColumnSettings.SettingsGroup ) )
            {
                // Starting from an empty array means a missing reader and a span with no samples
                // both give a null cell.
                AttributeValue[] values = new AttributeValue[0];
                if ( reader != null )
                {
                    reader.ReadRaw( settings.StartDate, settings.EndDate, false, out values );
                }

                if ( values.Length == 0 )
                {
                    return null;
                }

                // This default is returned for any AggregateType that no case handles.
                AttributeValue value = new AttributeValue( AttributeValue.TypeCode.Double );
                switch ( settings.AggregateType )
                {
                    case AggregateType.Minimum:
                        GetMinimum( 0, values, out value );
                        break;
                    case AggregateType.Maximum:
                        GetMaximum( 0, values, out value );
                        break;
                    case AggregateType.Middle:
                        GetMiddle( 0, values, out value );
                        break;
                    case AggregateType.First:
                        // First and Last return the stored sample as it is, keeping its own
                        // quality instead of the combined quality the other aggregates compute.
                        value = values[0];
                        break;
                    case AggregateType.Last:
                        value = values[values.Length - 1];
                        break;
                    case AggregateType.Sum:
                        GetSum( 0, values, out value );
                        break;
                }
                return value.GetValue( settings.Type );
            }
        }

        /// <summary>
        /// Arithmetic mean from startIndex on: the samples 2, 4 and 9 give 15 / 3 = 5. If any
        /// sample's quality is not good, the result is marked Uncertain; otherwise it is Good.
        /// </summary>
        public static void GetMiddle( int startIndex, IList<AttributeValue> values, out AttributeValue value )
        {
            OPCQualityDetailed q = OPCQualityDetailed.Good;
            double sum = 0;
            for ( int i = startIndex; i < values.Count; i++ )
            {
                if ( !OPCQualityUtilities.IsGoodQuality( values[i].Quality ) )
                {
                    q = OPCQualityDetailed.Uncertain;
                }
                sum += values[i].FastPeekAsDouble;
            }
            value = new AttributeValue( AttributeValue.TypeCode.Double );
            value.AsDouble = sum / ( values.Count - startIndex );
            value.Quality = ( int )q;
        }

        /// <summary>
        /// The maximum is seeded with the sample at startIndex, then scanned. The result takes the
        /// value type of values[0], holds the maximum as a double, and gets Uncertain quality if
        /// any sample is not good. For 3, 7, 5 the result is 7.
        /// </summary>
        public static void GetMaximum( int startIndex, IList<AttributeValue> values, out AttributeValue value )
        {
            OPCQualityDetailed q = OPCQualityDetailed.Good;
            double max;
            AttributeValue testValue = values[startIndex];
            max = testValue.FastPeekAsDouble;
            for ( int i = startIndex; i < values.Count; i++ )
            {
                testValue = values[i];
                if ( !OPCQualityUtilities.IsGoodQuality( testValue.Quality ) )
                {
                    q = OPCQualityDetailed.Uncertain;
                }
                if ( max < testValue.FastPeekAsDouble )
                {
                    testValue = values[i];
                    max = testValue.FastPeekAsDouble;
                }
            }
            testValue = new AttributeValue( values[0].ValueType );
            testValue.AsDouble = max;
            testValue.Quality = ( int )q;
            value = testValue;
        }

        /// <summary>
        /// Works like GetMaximum but keeps the smallest value: for 3, 7, 5 the result is 3, with
        /// Uncertain quality if any sample in the range is not good.
        /// </summary>
        public static void GetMinimum( int startIndex, IList<AttributeValue> values, out AttributeValue value )
        {
            OPCQualityDetailed q = OPCQualityDetailed.Good;
            double min;
            AttributeValue testValue = values[startIndex];
            min = testValue.FastPeekAsDouble;
            for ( int i = startIndex; i < values.Count; i++ )
            {
                testValue = values[i];
                if ( !OPCQualityUtilities.IsGoodQuality( testValue.Quality ) )
                {
                    q = OPCQualityDetailed.Uncertain;
                }
                if ( min > testValue.FastPeekAsDouble )
                {
                    testValue = values[i];
                    min = testValue.FastPeekAsDouble;
                }
            }
            testValue = new AttributeValue( values[0].ValueType );
            testValue.AsDouble = min;
            testValue.Quality = ( int )q;
            value = testValue;
        }

        /// <summary>
        /// Adds every sample from startIndex on (3, 7, 5 gives 15). The result is typed like
        /// values[0] and marked Uncertain if any sample is not good.
        /// </summary>
        public static void GetSum( int startIndex, IList<AttributeValue> values, out AttributeValue value )
        {
            OPCQualityDetailed q = OPCQualityDetailed.Good;
            double sum = 0;
            for ( int i = startIndex; i < values.Count; i++ )
            {
                AttributeValue testValue = values[i];
                if ( !OPCQualityUtilities.IsGoodQuality( testValue.Quality ) )
                {
                    q = OPCQualityDetailed.Uncertain;
                }
                sum += testValue.FastPeekAsDouble;
            }
            value = new AttributeValue( values[0].ValueType );
            value.AsDouble = sum;
            value.Quality = ( int )q;
        }
    }
}

/*
 * Describes a table data source whose columns (ColumnSettings) each hold a list of attribute
 * locators plus settings for history and aggregates, and produces ComplexDataSource2 instances
 * that evaluate them. Column edits go through an undo transaction and clear the cached schema.
 * QuerySchema derives the DataTable columns from the column settings. The format written by
 * Serialize is read back by the deserializing constructor and Load. Clone produces a copy that has
 * no owner and that does not share column objects with the original.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Permissions;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.DataSources;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.ObjectModel.DataSources.Design;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.DataSources.Properties;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.TreeWalking;
using System.Text;

namespace Ralvatix.ObjectModel.DataSources
{
    [Serializable]
    [TrendSupport]
    internal sealed class ComplexDataSource2Descriptor: DataSourceDescriptor
    {
        /// <summary>
        /// This is written after the base data and checked on read, so changing the column format
        /// requires bumping this number.
        /// </summary>
        private const int Version = 1;

        private object m_owner;

        public ComplexDataSource2Descriptor( string name, object owner )
            :this( name, owner, false )
        {            
        }

        /// <summary>
        /// Starts as an empty array rather than null, so loops over Columns work before any column
        /// is set.
        /// </summary>
        private ColumnSettings[] m_columns = new ColumnSettings[0];

        public ComplexDataSource2Descriptor( string name, object owner, bool isReadOnly )
            : base( name, isReadOnly )
        {
            Constraints.CheckNotNullOrEmpty( name, "name" );

            Owner = owner;            
        }

        public ComplexDataSource2Descriptor( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            // The read order must mirror Serialize: base data first, then the version number, then
            // the column collection.
            Constraints.CheckVersion( deserializer.ReadInt32(), Version );

            List<ColumnSettings> columns = new List<ColumnSettings>( m_columns );
            CustomSerializerHelper.ReadCollection<ColumnSettings>( deserializer, columns );
            m_columns = columns.ToArray();
        }

        public override void Serialize( ICustomSerializer serializer )
        {
            base.Serialize( serializer );

            serializer.Write( Version );
            CustomSerializerHelper.WriteCollection<ColumnSettings>( serializer, m_columns );
        }

        [Browsable( false )]
        public ColumnSettings[] Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                Constraints.CheckNotNull( value, "Columns" );

                // The old array is passed to the undo command, so undoing restores that exact
                // array instance.
                using ( Transaction transaction =
                    PropertyCommand<ColumnSettings[]>.CreateTransaction(
                    UndoPolicy, StringUtilities.Format( Strings.ComplexDataSourceChanged, Name ), this, "Columns", m_columns ) )
                {
                    m_columns = value;
                    // The cached schema is dropped because the column names and types it was built
                    // from may have changed.
                    m_dataTable = null;
                    IsDirty = true;
                    OnPropertyChanged( "Columns" );

                    // The transaction may be null, in which case the change stays applied without
                    // an undo commit.
                    if ( transaction != null )
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        public override object Owner
        {
            get
            {
                return m_owner;
            }
            set
            {
                m_owner = value;
            }
        }

        /// <summary>
        /// Adds every non-empty aggregate, interval and end-time parameter name from each column to
        /// the base list. Duplicates are not removed: two columns that use the same parameter add
        /// its name twice.
        /// </summary>
        public override string[] GetExplotableParameters()
        {
            List<string> parameters = new List<string>( base.GetExplotableParameters() );
            foreach ( ColumnSettings settings in m_columns )
            {
                if ( !string.IsNullOrEmpty( settings.AggregateTypeParameter ) )
                {
                    parameters.Add( settings.AggregateTypeParameter );
                }
                if ( !string.IsNullOrEmpty( settings.DateTimeIntervalParameter ) )
                {
                    parameters.Add( settings.DateTimeIntervalParameter );
                }
                if ( !string.IsNullOrEmpty( settings.EndTimeParameter ) )
                {
                    parameters.Add( settings.EndTimeParameter );
                }
            }

            return parameters.ToArray();
        }

        public override DataSource CreateDataSource( IDataSourcesAndParametersRuntimeProvider dataSourcesProvider )
        {
            return new ComplexDataSource2( this, dataSourcesProvider );
        }

        /// <summary>
        /// Walks Owner (as an IPresentation), then its Owner, then that object's Owner to reach a
        /// tree node. Returns null if Owner is not a presentation or has no owner.
        /// </summary>
        public ObjectTreeNode GetOwnerNode()
        {
            IPresentation presentation = Owner as IPresentation;
            if ( presentation == null || presentation.Owner == null )
            {
                return null;
            }
            return ( ObjectTreeNode )presentation.Owner.Owner;
        }

        DataTable m_dataTable = null;

        protected override DataTable QuerySchema( ParameterValuesCollection parameters, bool fullRefresh )
        {
            // Built in a local table: the scheme's reads and the update timer query at once, and a
            // shared table took each other's columns (a duplicate column, and the query lost its rows).
            DataTable table = new DataTable( TableName );
            foreach(ColumnSettings column in m_columns)
            {
                // Each column's setting type is mapped to a CLR type, so the runtime table's cells
                // hold values converted to that same type.
                table.Columns.Add( new DataColumn( column.Name, AttributeValue.GetValueTypeAsType( column.Type ) ) );
            }

            return m_dataTable = table;
        }

        public override string GetInfoExportToExcel()
        {
            // Output is the table name on the first line, then one column name per line: a table T
            // with columns A and B gives "T", "A", "B", each followed by a newline.
            DataTable tableSchema = QuerySchema();
            StringBuilder exportString = new StringBuilder();
            exportString.Append( tableSchema.TableName );
            exportString.Append( Environment.NewLine );
            for(int i=0; i< tableSchema.Columns.Count;i++ )
            {
                exportString.Append( tableSchema.Columns[i].ColumnName);
                exportString.Append(Environment.NewLine);
            }                       

            return exportString.ToString();
        }

        public override void AcceptVisitor( Visitor visitor )
        {
            visitor.Visit( this, null );
        }

        public override object Clone()
        {
            // The copy has no cached table and no owner, and its columns are deep-cloned so that
            // editing them does not change the original's columns.
            ComplexDataSource2Descriptor cloned = ( ComplexDataSource2Descriptor )base.Clone();
            cloned.m_dataTable = null;
            cloned.m_owner = null;
            cloned.m_columns = ArrayUtilities.DeepClone( new List<ColumnSettings>( m_columns ) ).ToArray();
            return cloned;
        }

        public static ComplexDataSource2Descriptor Load( ICustomDeserializer deserializer )
        {
            ComplexDataSource2Descriptor result = new ComplexDataSource2Descriptor( deserializer );
            // OnDeserialization runs right after construction so that post-load fix-ups happen
            // before the caller sees the object.
            result.OnDeserialization( null );
            return result;
        }
    }
}

/*
 * Abstract data source owned by a Report whose subclasses return tables through QueryTable and
 * QuerySchema and describe themselves as a DataSourceDescriptor. The owner is set internally and
 * not serialized; it supplies read-only state and undo policy, and serves as the service provider
 * used to check name collisions. Name changes pass read-only, emptiness and CLS checks, run in an
 * undo transaction, mark the owner dirty and raise Changed. Clone gives a detached copy with no
 * owner and no subscribers.
 */
using System;
using System.Data;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Reporting.Core.Resources;
using StringUtilities = Ralvatix.Tools.Utilities.StringUtilities;
using Synchronizer = System.Threading.Monitor;

namespace Ralvatix.Reporting.Core.Model
{
	///<summary>
	///<font color="Red">Класс устарел и используется только для поднятия проектов предыдущих версий!!!Использовать источники данных из Tools!!!</font>
	///</summary>
	[System.Obsolete("Класс устарел и используется только для поднятия проектов предыдущих версий!!!Использовать источники данных из Tools!!!")]
	[Serializable]
	public abstract class ReportDataSource : ICloneable, IVisitable
	{
		#region nonserializable members
		[NonSerialized]
		private Report m_owner;
		#endregion

		#region serializable members
		private string m_name = null;
		#endregion
		#region abstract members
		public abstract DataTable QueryTable(ReportParameter[] parameters);
		public abstract DataTable QuerySchema();
		#endregion


		#region Properties

		public Report Owner
		{
			get
			{
				return m_owner;
			}
			internal set
			{
				m_owner = value;
			}
		}
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// Checks run in this order: read-only owner, null or empty, then CLS compliance,
				// and each may throw before anything changes.
				Constraints.CheckNotIsReadOnly( IsReadOnly );
				Constraints.CheckNotNullOrEmpty( value, "value" );
				Constraints.CheckClsCompliant( value, "value" );
				// m_name is non-null here because the constructor rejects null and empty names.
				if ( m_name.Equals( value ) )
					return;
				using ( Transaction transaction = PropertyCommand<string>.CreateTransaction( UndoPolicy, StringUtilities.Format( Strings.ReportDataSourceNameChanged, value ), this, "Name", m_name ) )
				{
					m_name = value;
					if ( Owner != null )
						Owner.IsDirty = true;
					OnPropertyChanged( this, new PropertyChangedEventArgs( "Name" ) );
					if ( transaction != null )
						transaction.Commit();
				}
			}
		}
		public bool IsReadOnly
		{
			get
			{
				// A detached source is never read-only.
				return m_owner != null && m_owner.IsReadOnly;
			}
		}
		#endregion
		#region Methods

		protected ReportDataSource( String name )
		{
			Constraints.CheckNotNullOrEmpty( name, "name" );
			// Owner is still null during construction, so only CLS conversion happens here and the
			// uniqueness check is skipped.
			m_name = GetCLSCompliantTableName( name );
		}
		public DataTable QueryTable()
		{
			// Passes an empty parameter array to the subclass query.
			return QueryTable( new ReportParameter[ 0 ] );
		}
		public virtual void ClearCache()
		{
		}
		#region Private Methods
		/// <summary>
		/// A valid CLS name is returned unchanged; otherwise it is converted, and if an owner
		/// exists and a descriptor already has the converted name, CreateNewName derives a name not
		/// in the descriptor list.
		/// </summary>
		private string GetCLSCompliantTableName( string name )
		{
			if ( StringUtilities.IsValidCLSName( name ) )
				return name;
			string res = StringUtilities.MakeCLSCompliantName( name );
			if ( Owner != null && ContainsTableName( res ) )
				res = CreateNewName( res );
			return res;
		}

		private bool ContainsTableName( string tableName )
		{
			// Casts Owner to IServiceProvider and the service to the provider directly, so a
			// missing provider throws here; matching is on descriptor Name, exact and
			// case-sensitive.
			foreach ( Ralvatix.Tools.DataSources.DataSourceDescriptor dataSource in ( ( IDataSourcesAndParametersDescriptorsProvider )( ( IServiceProvider )Owner ).GetService( typeof( IDataSourcesAndParametersDescriptorsProvider ) ) ).DataSourceDescriptors )
			{
				if ( tableName == dataSource.Name )
					return true;
			}
			return false;
		}
		private string CreateNewName( string baseName )
		{
			IDataSourcesAndParametersDescriptorsProvider dataSourcesDescriptorProvider = ( IDataSourcesAndParametersDescriptorsProvider )( ( IServiceProvider )Owner ).GetService( typeof( IDataSourcesAndParametersDescriptorsProvider ) );
			// The array is sized from Count and then filled by enumeration, so both must describe
			// the same descriptor list.
			string[] names = new string[ dataSourcesDescriptorProvider.DataSourceDescriptors.Count ];
			int i = 0;
			foreach ( Ralvatix.Tools.DataSources.DataSourceDescriptor dataSource in dataSourcesDescriptorProvider.DataSourceDescriptors )
				names[ i++ ] = dataSource.Name;
			return ArrayUtilities.CreateUniqueName( names, baseName );
		}

		#region ICloneable Members
		public virtual object Clone()
		{
			// MemberwiseClone copies the name; clearing the owner leaves the copy writable and
			// with undo disabled until it is added to a collection.
			ReportDataSource clone = ( ReportDataSource )MemberwiseClone();
			clone.m_owner = null;
			clone.Changed = null;
			return clone;
		}
		#endregion
		#endregion
		#endregion
		#region IVisitable Members
		public void AcceptVisitor( Visitor visitor )
		{
			// When IsGoChild() is true the visitor gets null as the extra argument, otherwise an
			// array holding the owner.
			visitor.Visit( this, visitor.IsGoChild() ? null : new object[] { m_owner } );
		}
		#endregion

		public abstract DataSourceDescriptor ToDataSourceDescriptor();
		#region UndoSupport
		/// <summary>
		/// The attribute applies to the event's backing field, so subscribers are not serialized.
		/// </summary>
		[field : NonSerialized]
		public event PropertyChangedEventHandler Changed;
		protected UndoPolicy UndoPolicy
		{
			get
			{
				// With no owner, setters get UndoPolicy.Disabled and their changes are not
				// recorded.
				if ( m_owner == null )
					return UndoPolicy.Disabled;
                return m_owner.UndoPolicy;
			}
		}
		protected virtual void OnPropertyChanged( object sender, PropertyChangedEventArgs args )
		{
			// Copying to a local avoids a null call if the last handler unsubscribes between the
			// check and the call.
			PropertyChangedEventHandler handler = Changed;
			if ( handler != null )
				handler(sender, args);
		}
		#endregion
	}
}

/*
 * Report-owned list of data sources with undoable insert, clear and move-up, plus name lookup and
 * unique-name generation. Insert and MoveUp take the synchronizer lock, validate, apply the change
 * inside a transaction and release the lock before committing. Inserting assigns the collection's
 * owner to the item, which then draws read-only state and undo policy from the report; an item
 * that already has an owner is rejected. SetItem throws, so items are not replaced by index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Globalization;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Reporting.Core.Resources;
using CollectionConstraints = Ralvatix.Tools.Collections.CollectionConstraints;
using StringUtilities = Ralvatix.Tools.Utilities.StringUtilities;

namespace Ralvatix.Reporting.Core.Model
{
	///<summary>
	///<font color="Red">Класс устарел и скоро будет удален!!!</font>
	///</summary>
	[System.Obsolete("Класс устарел и скоро будет удален!!!")]
	public sealed class ReportDataSourceCollection : OwnedCollection<ReportDataSource, SingleThreadSynchronizer, Report>,
													 IReorderingCollection
	{
		#region Constructors
		public ReportDataSourceCollection( Report owner, IList<ReportDataSource> items )
			: base( owner, items )
		{
		}
		#endregion
		#region Public Properties
		public override bool IsReadOnly
		{
			get
			{
				// Read-only if either the base collection or the owning report is read-only.
				return base.IsReadOnly || Owner.IsReadOnly;
			}
		}
		#endregion
		/// <summary>
		/// Uses exact, case-sensitive string comparison; a null name matches only sources whose
		/// name is null.
		/// </summary>
		public bool Contains( string name )
		{
			foreach ( ReportDataSource rds in InnerList )
			{
				if ( name == rds.Name )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Collects current names in list order and asks CreateUniqueName for a base-derived name
		/// not among them.
		/// </summary>
		public string CreateNewName( string baseName )
		{
			string[] names = new string[ InnerList.Count ];
			int i = 0;
			foreach ( ReportDataSource rds in InnerList )
				names[ i++ ] = rds.Name;
			return ArrayUtilities.CreateUniqueName( names, baseName );
		}

		#region Protected Methods
		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		protected override void InsertItem( int index, ReportDataSource item )
		{
			using ( Lock locker = new Lock( Synchronizer ) )
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );
				CollectionConstraints.ValidateInsert( InnerList, index, item );
				if ( item.Owner != null )
					throw new ArgumentReusingException( "item", Strings.ReportDataSourceReusing );

				// fix index to simplify undo
				int fixedIndex = index;
				// -1 means append: with three items it becomes 3, so the undo command records a
				// concrete position.
				if ( fixedIndex == -1 )
					fixedIndex = InnerList.Count;

				using ( Transaction transaction =
							CollectionCommand<ReportDataSource>.CreateTransaction
							( UndoPolicy, StringUtilities.Format( Strings.ReportDataSourceAdded, item.Name ), this,
							  fixedIndex, item, CollectionChangeAction.Add ) )
				{
					base.InsertItem( fixedIndex, item );
					// The owner is set only after insertion, so the item's own checks during
					// insert still see it as detached.
					item.Owner = Owner;
					// Releases the lock before Commit so commit work runs outside the
					// synchronizer.
					locker.Dispose();
					if ( transaction != null )
						transaction.Commit();
				}
			}
		}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		protected override void SetItem( int index, ReportDataSource item )
		{
			throw new NotSupportedException( Strings.NotSupported );
		}

		protected override void RemoveItem( int index )
		{
			// Forwards removal to the base implementation; this class adds no check or transaction
			// of its own.
			base.RemoveItem( index );
		}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly( IsReadOnly );
			// The sequence groups every removal into one undo step.
			using ( TransactionSequence sequence = TransactionSequence.Create( UndoPolicy, Strings.ReportDataSourceCleared ) )
			{
				// Removes from the end and re-reads Count after each removal; with three items it
				// removes indexes 2, 1, then 0.
				for ( int i = InnerList.Count ; i > 0 ; i = InnerList.Count )
					RemoveItem( i - 1 );
				if ( sequence != null )
					sequence.Commit();
			}
		}
		#endregion
		#region IReorderingCollection members
		public void MoveUp( int index )
		{
			using ( Lock locker = new Lock( Synchronizer ) )
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );
				// Index 0 cannot move up, so the allowed range is 1 to Count - 1; with three
				// items, 1 or 2.
				Constraints.CheckBounds( index, 1, InnerList.Count - 1, "index" );
				ReportDataSource pds = InnerList[ index ];

				// The command records the upper of the two swapped positions, index - 1, with the
				// flag true.
				using ( Transaction transaction =
							ReorderingCollectionCommand.CreateTransaction
							( UndoPolicy, string.Format( CultureInfo.InvariantCulture, Strings.ReportDataSourceUp, pds.Name ), this, index - 1, true ) )
				{
					ReportDataSource pdsTemp = InnerList[ index - 1 ];
					// Swaps through InnerList so the change bypasses SetItem, which throws.
					InnerList[ index ] = pdsTemp;
					InnerList[ index - 1 ] = pds;

					locker.Dispose();
					if ( transaction != null )
						transaction.Commit();
				}
			}
		}

		public void MoveDown( int index )
		{
		}
		#endregion
		#region Private Methods
		private UndoPolicy UndoPolicy
		{
			get
			{
				Report report = Owner;
				// Without an owning report, changes are not recorded for undo.
				return report != null ? report.UndoPolicy : UndoPolicy.Disabled;
			}
		}

		[SuppressMessage( "Microsoft.Performance", "CA1804" )]
		private static IEnumerable<string> GetFieldsNames( DataTable table )
		{
			// Returns column names in the table's column order, in a list pre-sized to the column
			// count.
			List<string> res = new List<string>( table.Columns.Count );
			foreach ( DataColumn dataColumn in table.Columns )
				res.Add( dataColumn.ColumnName );
			return res;
		}
		#endregion
	}
}

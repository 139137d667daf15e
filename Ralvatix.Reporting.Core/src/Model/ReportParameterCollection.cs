using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Reporting.Core.Serialization;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.Model
{
	#region Class ReportParameterCollection

	/// <summary>
	/// Класс является коллекцией параметров отчета. В коллекцию параметров можно добавлять 
	/// параметры типа string, int, float, datetime, bool.  
	/// </summary>
	[Obsolete("Класс устарел и скоробудет удален!!!")]
	public class ReportParameterCollection : OwnedCollection<ReportParameter, SingleThreadSynchronizer, Report>, INamedItemCollection
	{
		#region Constants
		
		/// <summary>
		/// Constant with name of hidden parameter "CreationTime".
		/// </summary>
		public const string CreationTimeParameter = "CreationTime";

		/// <summary>
		/// Constant with name of hidden parameter "FullName".
		/// </summary>
		public const string FullNameParameter = "FullName";
		
		#endregion

		#region Construction

		/// <summary>
		/// ReportParameterCollection constructor.
		/// </summary>
		/// <param name="owner">Report owner.</param>
		/// <param name="items">Initial items collection.</param>
		public ReportParameterCollection(Report owner, System.Collections.Generic.IList<ReportParameter> items) : base(owner, items)
		{
			// The base constructor has already taken the initial items, so the two hidden
			// parameters are added after them unless items with those names are already present.
			AppendHiddenParameters(this.InnerList);
		}

		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <value><c>true</c> if this instance is read-only; otherwise, <c>false</c>.</value>
		public override bool IsReadOnly
		{
			// A read-only owning report makes the whole collection read-only, even when the base
			// collection itself is writable.
			get { return base.IsReadOnly || this.Owner.IsReadOnly; }
		}

		private UndoPolicy UndoPolicy
		{
			get
			{
				Report owner = this.Owner;

				// A collection with no owner records no undo history.
				if ( owner == null )
					return UndoPolicy.Disabled;

				return owner.UndoPolicy;
			}
		}

		#endregion

		#region Operations

		/// <summary>
		/// Verifies that parameter name is <c>CreationTime</c> or <c>FullName</c>.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		/// <returns>If name is <c>CreationTime</c> or <c>FullName</c> returns <c>true</c>, otherwise <c>false</c>.</returns>
		public static bool IsHiddenParameter( string name )
		{
			return string.Equals(name, CreationTimeParameter) || string.Equals(name, FullNameParameter);
		}

		/// <summary>
		/// Filter parameter collection by parameter type. Include empty parameter, if flag <c>addEmptyParameter</c> is set.
		/// </summary>
		/// <param name="type">Parameter type. Can be <c>null</c>.</param>
		/// <param name="addEmptyParameter"><c>true</c> - include empty parameter at the head of collection, otherwise <c>false</c>.</param>
		/// <returns></returns>
		public ReportParameter[] Filter( Type type, bool addEmptyParameter )
		{
			List<ReportParameter> parameters = new List<ReportParameter>(this.InnerList.Count);

			if ( addEmptyParameter )
				parameters.Add(new ReportParameter(type));

			// With a null type nothing from the list matches, so the result holds at most the
			// empty parameter. Hidden parameters are never returned.
			foreach ( ReportParameter parameter in this.InnerList )
				if ( !parameter.Hidden && type != null && parameter.DataType == type )
					parameters.Add(parameter);

			return parameters.ToArray();
		}
			
		/// <summary>
		/// Gets the parameter descriptors collection.
		/// </summary>
		/// <returns>IParameterDescriptorsCollection object.</returns>
		public IParameterDescriptorsCollection GetParameterDescriptorsCollection()
		{
			ParameterDescriptorsCollection descriptorsCollection = new ParameterDescriptorsCollection();

			//Fill collection
			foreach ( ReportParameter parameter in (this as System.Collections.IEnumerable) )
				try
				{
					descriptorsCollection.AddDescriptor(new ParameterDescriptor(parameter.Name, parameter.Prompt, parameter.Hidden, parameter.DataType));
				}
				catch (ReportingException)
				{
				}

			return descriptorsCollection;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Overrides InsertItem collection method.
		/// </summary>
		/// <param name="index">Index of the item.</param>
		/// <param name="item">Item.</param>
		protected override void InsertItem( int index, ReportParameter item )
		{
			using ( Lock synchronizationLock = new Lock(this.Synchronizer) )
			{
				Constraints.CheckNotIsReadOnly(this.IsReadOnly);

				// While an undo or redo is running, a duplicate insert is silently dropped instead
				// of throwing. The check uses IndexOf(item) > 0, so an item already at index 0 is
				// not caught by it, only by the name check.
				if ( UndoManager.Instance.IsInOperation )
				{
					if ( this.IndexOf(item) > 0 || this[item.Name] != null )
						return;
				}
				else
				{
					CollectionConstraints.ValidateInsert(this.InnerList, index, item);
					Constraints.CheckNameNotExist(item.Name, this, "item");
				}

				// An index of -1 means append at the end.
				if ( index == -1 )
					index = this.InnerList.Count;

				using ( Transaction transaction = CollectionCommand<ReportParameter>.CreateTransaction(this.UndoPolicy, StringUtilities.Format(Resources.Strings.ReportParameterAdded, item.Name), this, index, item, CollectionChangeAction.Add) )
				{
					base.InsertItem(index, item);
					// The lock is released before Commit, so anything Commit triggers runs without
					// this collection's lock held.
					synchronizationLock.Dispose();
					if ( transaction != null )
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Overrides SetItem collection method.
		/// </summary>
		/// <param name="index">Index of the item.</param>
		/// <param name="item">Item.</param>
		protected override void SetItem( int index, ReportParameter item )
		{
			using ( Lock synchronizationLock = new Lock(this.Synchronizer) )
			{
				Constraints.CheckNotIsReadOnly(this.IsReadOnly);
				CollectionConstraints.ValidateInsert(this.InnerList, index, item);
				Constraints.CheckNameNotExist(item.Name, this, index, "item");

				ReportParameter currentItem = this[index];

				// Replacing a hidden parameter is silently ignored: no change and no undo record.
				if ( !currentItem.Hidden )
					using ( Transaction transaction = CollectionCommand<ReportParameter>.CreateTransaction(this.UndoPolicy, StringUtilities.Format(Resources.Strings.ReportParameterChanged, item.Name), this, index, currentItem, item) )
					{
						base.SetItem(index, item);
						synchronizationLock.Dispose();
						if ( transaction != null )
							transaction.Commit();
					}
			}
		}

		/// <summary>
		/// Overrides RemoveItem collection method.
		/// </summary>
		/// <param name="index">Index of the item.</param>
		protected override void RemoveItem( int index )
		{
			Constraints.CheckNotIsReadOnly(this.IsReadOnly);

			if ( index < 0 || index >= this.Count )
				return;

			// Hidden parameters cannot be removed one by one; only ClearItems removes them and
			// then adds them straight back.
			if ( this.InnerList[index].Hidden )
				return;

			RemoveItemInternal(index);
		}

		/// <summary>
		/// Overrides ClearItems collection method.
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(this.IsReadOnly);

			using ( TransactionSequence transaction = TransactionSequence.Create(this.UndoPolicy, Resources.Strings.ReportParametersCleared) )
			{
				// Removes from the end one at a time so each removal gets its own undo command
				// inside the sequence and the indices stay valid. The loop re-reads Count on every
				// pass.
				for ( int pos = this.InnerList.Count; pos > 0; pos = this.InnerList.Count )
					RemoveItemInternal(pos - 1);

				//Append hidden parameters
				AppendHiddenParameters(this);

				if ( transaction != null )
					transaction.Commit();
			}
		}

		/// <summary>
		/// Removes without the hidden-parameter guard; callers decide whether the item may go.
		/// </summary>
		private void RemoveItemInternal( int index )
		{
			ReportParameter item = this.InnerList[index];

			using ( Transaction transaction = CollectionCommand<ReportParameter>.CreateTransaction(this.UndoPolicy, StringUtilities.Format(Resources.Strings.ReportParameterRemoved, item.Name), this, index, item, CollectionChangeAction.Remove) )
			{
				base.RemoveItem(index);

				if ( transaction != null )
					transaction.Commit();
			}			
		}

		/// <summary>
		/// Return index for specified name.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		/// <returns>Parameter index or -1, if not found.</returns>
		public int IndexByName( string name )
		{
			using ( new Lock(this.Synchronizer) )
				for ( int index = 0; index < this.InnerList.Count; index++ )
					if ( string.Equals(this.InnerList[index].Name, name) )
						return index;
			return -1;
		}

		/// <summary>
		/// Return parameter name for specified index.
		/// </summary>
		/// <param name="index">Parameter index.</param>
		/// <returns>Parameter name.</returns>
		public string NameByIndex( int index )
		{
			using ( new Lock(this.Synchronizer) )
				return this.InnerList[index].Name;
		}

		/// <summary>
		/// Indexer for INamedItemCollection interface.
		/// </summary>
		/// <value>This is an indexer property of type object that sets or gets an item in the collection for the specified name.</value>
		/// <exception cref="ArgumentException">Item by name not found.</exception>
		public object this[string name]
		{
			get 
			{
				using ( new Lock(this.Synchronizer) )
				{
					int index = IndexByName(name);
					// Returns null when the name is not found, while the setter throws
					// ArgumentException.
					return index != -1 ? this.InnerList[index] : null;
				}
			}
			set
			{
				using ( new Lock(this.Synchronizer) )
				{
					int index = IndexByName(name);
					if ( index != -1 )
						SetItem(index, (ReportParameter)value);
					else
						throw new ArgumentException(StringUtilities.Format(Resources.Strings.PeportParameterNotFound, name));
				}
			}
		}

		#endregion

		#region Interface (internal)

		/// <summary>
		/// Rebuilds the list from the descriptors and keeps the current value of every parameter
		/// whose name reappears, not only of hidden ones. With notifyClients false the inner list
		/// is changed directly, bypassing the overrides, so no read-only check or undo record
		/// happens.
		/// </summary>
		internal void Update( ParameterDescriptorsCollection descriptors, bool notifyClients )
		{
			Dictionary<string, object> hiddenParameterValues = new Dictionary<string, object>(this.InnerList.Count);
			foreach ( ReportParameter parameter in this.InnerList )
				hiddenParameterValues[parameter.Name] = parameter.Value;

			ICollection<ReportParameter> targetCollection = notifyClients ? (ICollection<ReportParameter>)this : (ICollection<ReportParameter>)this.InnerList;
			// Through the collection interface this runs ClearItems, which adds the hidden
			// parameters back, so the Contains check below keeps them from being added twice.
			targetCollection.Clear();

			foreach ( IParameterDescriptor descriptor in descriptors )
			{
				object value;
				// A name with no earlier value leaves value as null.
				hiddenParameterValues.TryGetValue(descriptor.Name, out value);
				ReportParameter reportParameter = new ReportParameter(descriptor.Name, descriptor.Prompt, descriptor.Hidden, descriptor.DataType, value);
				if ( !targetCollection.Contains(reportParameter) )
					targetCollection.Add(reportParameter);
			}

			AppendHiddenParameters(targetCollection);
		}

		#endregion

		#region Utilities

		private static void AppendHiddenParameters( ICollection<ReportParameter> collection )
		{
			if ( !Contains(CreationTimeParameter, collection) )
				collection.Add(new ReportParameter(CreationTimeParameter, Resources.Strings.CreationTimeParameter, true, typeof(DateTime), null));

			if ( !Contains(FullNameParameter, collection) )
				collection.Add(new ReportParameter(FullNameParameter, Resources.Strings.FullNameParameter, true, typeof(string), null));
		}

		private static bool Contains( string name, IEnumerable<ReportParameter> collection )
		{
			foreach ( ReportParameter parameter in collection )
				if ( string.Equals(parameter.Name, name) )
					return true;

			return false;
		}

		#endregion
	}
	
	#endregion
}

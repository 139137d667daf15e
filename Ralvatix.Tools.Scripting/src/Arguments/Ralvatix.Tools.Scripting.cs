/*
 * Gathers several scripting pieces: an argument list that records undo transactions and notifies
 * its owning engine, registries and a tree visitor for collecting scripts, helpers that bring a
 * failing script into view, the Algorithm base class, and the interfaces scripting clients
 * implement. Each change to ArgumentCollection follows one order: take the lock, check read-only
 * state and name uniqueness, call OnArgumentsChanging, create a transaction, change the list,
 * dispose the lock, call OnArgumentsChanged, then commit. ScriptTreeWalkerVisitor fills its result
 * list from the script modules it meets, and ShowTroubleScript looks up helpers that
 * ScriptClientRegistrator holds per client type.
 */
using System;
using System.Collections;

using System.ComponentModel;
using System.Text;
using System.Runtime.Serialization;
using System.Reflection;

using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Security;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Reservation;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Scripting.BrowseScripts;
namespace Ralvatix.Tools.Scripting.Arguments
{
	/// <summary>
	/// Argument list owned by an ArgumentEngine; every insert, replace, remove and move goes
	/// through the owner's changing and changed callbacks and its UndoPolicy.
	/// </summary>
	[Serializable]
	public sealed class ArgumentCollection : OwnedCollection<Argument,SingleThreadSynchronizer,ArgumentEngine>,IArgumentCollection,IList<Argument>,ICollection<Argument>,IEnumerable<Argument>,IEnumerable,INamedItemCollection,IReorderingCollection
	{
		public ArgumentCollection(ArgumentEngine owner,IList<Argument> items)
		: base(owner,items)
		{
		}
		
		/// <summary>
		/// Returns NameForScript of each argument in list order, without taking the lock; an empty
		/// collection gives an empty array.
		/// </summary>
		public string[] QueryNamesForScripts()
		{
			List<string> names;
			names=new List<string>();
			
			foreach (Argument item in base.InnerList)
			{
				names.Add(item.NameForScript);
			}
			
			return names.ToArray();
		}
		
		protected override void InsertItem(int index,Argument item)
		{
using (Lock lockObject = new Lock(Synchronizer))
			{
				// The collection and its owner are both checked, so a read-only engine blocks
				// edits even on a writable list.
				Constraints.CheckNotIsReadOnly(IsReadOnly || base.Owner.IsReadOnly);
				Constraints.CheckNameNotExist(item.Name,this,"item");
				
				base.Owner.OnArgumentsChanging(item,CollectionChangeAction.Add);
				
				// The undo record needs a real position: -1 means append, so with 3 items
				// reallyIndex becomes 3, while base.InsertItem still receives the index as passed.
				int reallyIndex = index;
				if (reallyIndex==-1)
				{
					reallyIndex=base.InnerList.Count;
				}
				
				using (Transaction transaction=CollectionCommand<Argument>.CreateTransaction(
				base.Owner.UndoPolicy, 
				StringUtilities.Format(Strings.ArgumentAdded,item.Name),this,reallyIndex,item,CollectionChangeAction.Add))
				{
					base.InsertItem(index,item);
					
					// The lock is disposed before OnArgumentsChanged, so the owner's handlers run
					// after it is released.
					lockObject.Dispose ();
					
					base.Owner.OnArgumentsChanged(item,CollectionChangeAction.Add);
					
					// The list change happens whether or not a transaction was created; only a
					// non-null one is committed.
					if (transaction!=null) 
					{
						transaction.Commit();
					}
				}
			}
		}

		protected override void SetItem(int index, Argument item)
		{
using (Lock lockObject = new Lock(Synchronizer))
			{
				try
				{
					Constraints.CheckNotIsReadOnly(IsReadOnly || base.Owner.IsReadOnly);
					// Uses the overload that also takes the index of the slot being replaced.
					Constraints.CheckNameNotExist(item.Name,this,index,"item");
					
					// The replaced argument is read first so the undo record and
					// OnArgumentsChanged receive both old and new values.
					Argument original=this[index];
					base.Owner.OnArgumentsChanging(item,CollectionChangeAction.Refresh);
					
					using (Transaction transaction=CollectionCommand<Argument>.CreateTransaction(
					base.Owner.UndoPolicy, 
					StringUtilities.Format(Strings.ArgumentChanged,item.Name),this,index,original,item))
					{
						base.SetItem(index,item);
						
						lockObject.Dispose ();
						
						base.Owner.OnArgumentsChanged(original,item);
						
						if (transaction!=null) 
						{
							transaction.Commit();
						}
					}
				}
				catch (ArgumentException argumentException)
				{
					Log.TraceWarning(Log.System, argumentException);
					throw;
				}
			}
		}

		protected override void RemoveItem(int index)
		{
using (Lock lockObject = new Lock(Synchronizer))
			{
				// The read-only check runs before the range check, so a read-only collection
				// throws even for an invalid index.
				Constraints.CheckNotIsReadOnly(IsReadOnly || base.Owner.IsReadOnly);
				
				
				// An index outside 0..Count-1 is ignored silently: no callbacks, no transaction.
				if (index<0 || index>=Count)
				{
					return;
				}
				Argument item=base.InnerList[index];
				base.Owner.OnArgumentsChanging(item,CollectionChangeAction.Remove);
				using (Transaction transaction=CollectionCommand<Argument>.CreateTransaction(
				base.Owner.UndoPolicy, 
				StringUtilities.Format(Strings.ArgumentRemoved,item.Name),this,index,item,CollectionChangeAction.Remove))
				{
					base.RemoveItem(index);
					
					lockObject.Dispose ();
					
					base.Owner.OnArgumentsChanged(item,CollectionChangeAction.Remove);
					
					if (transaction!=null) 
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Removes from the end through RemoveItem, so each item gets its own callbacks and
		/// transaction, grouped under one sequence; with 3 items the indices removed are 2, 1, 0.
		/// </summary>
		protected override void ClearItems()
		{
			Constraints.CheckNotIsReadOnly(IsReadOnly || base.Owner.IsReadOnly);
			
			using(TransactionSequence tr=TransactionSequence.Create(base.Owner.UndoPolicy,Strings.ArgumentsCleared))
			{
				while (base.InnerList.Count > 0)
				{
					RemoveItem(base.InnerList.Count - 1);
				}
				
				if (tr!=null)
				{
					tr.Commit();
				}
			}
		}

		
		/// <summary>
		/// Linear search returning the first argument whose Id equals id, or -1 when none does.
		/// </summary>
		public int IndexById(Guid id)
		{
using (Lock lockObject = new Lock(Synchronizer))
			{
				for (int i=0;i < base.InnerList.Count;i++)
				{
					if (base.InnerList[i].Id.Equals(id))
					{
						return i;
					}
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Same search by Name; string.Equals is ordinal and case-sensitive, so "Arg" and "arg"
		/// differ.
		/// </summary>
		public int IndexByName(string name)
		{
using (Lock lockObject = new Lock(Synchronizer))
			{
				for (int i=0;i < base.InnerList.Count;i++)
				{
					if (base.InnerList[i].Name.Equals(name))
					{
						return i;
					}
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// No lock and no range check beyond what the inner list applies.
		/// </summary>
		public string NameByIndex(int index)
		{
			return base.InnerList[index].Name;
		}
		
		object INamedItemCollection.this[string name]
		{
			get
			{
// Returns the first argument with that name, or null when none matches.
using (Lock lockObject = new Lock(Synchronizer))
				{
					for (int i=0;i < base.InnerList.Count;i++)
					{
						if (base.InnerList[i].Name.Equals(name))
						{
							return base.InnerList[i];
						}
					}
				}
				
				return null;
			}
			set
			{
// Replaces the first match directly in the inner list, skipping the read-only check, name check,
// owner callbacks and transaction; an unknown name changes nothing.
using (Lock lockObject = new Lock(Synchronizer))
				{
					for (int i=0;i < base.InnerList.Count;i++)
					{
						if (base.InnerList[i].Name.Equals(name))
						{
							base.InnerList[i]=(Argument)value;
							return;
						}
					}
				}
			}
		}
		#region IReorderingCollection Implementation
		/// <summary>
		/// Swaps the argument at index with the one above it; index must lie in 1..Count-1, so
		/// [A,B,C] with MoveUp(2) becomes [A,C,B].
		/// </summary>
		public  void MoveUp(int index)
		{
using (Lock lockObject = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || base.Owner.IsReadOnly);
				if (index<1 || index>=base.InnerList.Count)
				{
					throw new ArgumentOutOfRangeException( "index",Strings.ArgumentOutOfRange);
				}
				
				Argument argument=base.InnerList[index];
				base.Owner.OnArgumentsChanging(argument,CollectionChangeAction.Refresh);
				
				// The transaction is given the upper position index-1 and true for the upward
				// direction.
				using (Transaction transaction=ReorderingCollectionCommand.CreateTransaction(base.Owner.UndoPolicy,StringUtilities.Format( Strings.ArgumentUp, argument.Name),this,index-1,true))
				{
					Argument temp=base.InnerList[index-1];
					base.InnerList[index]=temp;
					base.InnerList[index-1]=argument;
					
					lockObject.Dispose ();
					
					base.Owner.OnArgumentsChanged(argument,CollectionChangeAction.Refresh);
					
					if (transaction!=null) 
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Swaps with the next argument; index must lie in 0..Count-2, so [A,B,C] with MoveDown(0)
		/// becomes [B,A,C].
		/// </summary>
		public  void MoveDown(int index)
		{
using (Lock lockObject = new Lock(Synchronizer))
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly || base.Owner.IsReadOnly);
				if (index<0 || index>=base.InnerList.Count-1)
				{
					throw new ArgumentOutOfRangeException( "index",Strings.ArgumentOutOfRange);
				}

				Argument argument=base.InnerList[index];
				base.Owner.OnArgumentsChanging(argument,CollectionChangeAction.Refresh);

				// Mirror of MoveUp: the transaction gets the lower position index+1 and false.
				using (Transaction transaction=ReorderingCollectionCommand.CreateTransaction(base.Owner.UndoPolicy,StringUtilities.Format(  Strings.ArgumentDown, argument.Name),this,index+1,false))
				{
					Argument temp=base.InnerList[index+1];
					base.InnerList[index]=temp;
					base.InnerList[index+1]=argument;
					
					lockObject.Dispose ();
					
					base.Owner.OnArgumentsChanged(argument,CollectionChangeAction.Refresh);
					
					if (transaction!=null) 
					{
						transaction.Commit();
					}
				}
			}
		}
		#endregion
	}
}
namespace Ralvatix.Tools.Scripting.BrowseScripts
{
	
	/// <summary>
	/// Process-wide registry mapping a client type to the helper that can show its scripts.
	/// </summary>
	public sealed class ScriptClientRegistrator
	{
		private static readonly Dictionary<Type, IShowScriptHelper> s_types = new Dictionary<Type, IShowScriptHelper>();

		private ScriptClientRegistrator() { }

		public static readonly ScriptClientRegistrator Instance = new ScriptClientRegistrator();

		/// <summary>
		/// The first helper registered for a type is kept; later calls for the same type are
		/// ignored.
		/// </summary>
		public static void RegisterType(Type targetType, IShowScriptHelper helperObject)
		{
			if (!s_types.ContainsKey(targetType))
			{
				s_types.Add(targetType, helperObject);
			}
		}

		/// <summary>
		/// Returns the live dictionary, so callers see and can alter the shared registry.
		/// </summary>
		public static Dictionary<Type, IShowScriptHelper> GetTypesList()
		{
			return s_types;
		}

        public static IShowScriptHelper GetHelper(Type type)
        {
           // Takes the first entry found whose key type is assignable from type, so a helper
           // registered for a base class or interface also serves derived types; with no match the
           // default pair gives a null helper.
           return s_types.FirstOrDefault(item => item.Key.IsAssignableFrom(type)).Value;
               
        }
    }

	/// <summary>
	/// Visitor that accumulates visited objects or the scripts inside matching script modules into
	/// TreeElements, capped at MaxScriptsCount entries.
	/// </summary>
	public class ScriptTreeWalkerVisitor: Visitor
	{
        private List<object> m_treeElements = new List<object>();
        /// <summary>
        /// When empty, every visited object is collected; otherwise only predicate matches and
        /// scripts from modules of these types.
        /// </summary>
        private List<Type> m_targetTypes = new List<Type>();

        private Predicate<object> _match;

	    /// <summary>
	    /// True gathers scripts from every matching module; false skips modules reporting library
	    /// status.
	    /// </summary>
	    private bool m_isFindLibrary;

        /// <summary>
        /// The predicate constructor uses VisitorWalkDirection.None.
        /// </summary>
        public ScriptTreeWalkerVisitor(Predicate<object> match) : this(VisitorWalkDirection.None)
	    {
            _match = match;
	    }

        public ScriptTreeWalkerVisitor(): base()
	    {}

        public ScriptTreeWalkerVisitor(VisitorWalkDirection walkDirection, bool showLibraryPart
        ) : base(walkDirection)
	    {
	        m_isFindLibrary = showLibraryPart;

        }
		
		public ScriptTreeWalkerVisitor(VisitorWalkDirection walkDirection, int walkLevel)
			: base(walkDirection, walkLevel)
		{
		}

		public ScriptTreeWalkerVisitor(VisitorWalkDirection walkDirection)
			: base(walkDirection)
		{}

        public List<object> TreeElements
        {
            get { return m_treeElements; }
        }

        public List<Type> TargetTypes
        {
            get { return m_targetTypes; }
        }

        public event EventHandler OnVisit;
        private const int MaxScriptsCount = 100000;

        public override void Visit(object visitObject, object[] objectsToVisit)
        {
            // The handler is copied to a local first so it cannot become null between the check
            // and the call.
            EventHandler onvisit = OnVisit;
            if (onvisit != null)
            {
                onvisit(this, EventArgs.Empty);
            }

            if (m_targetTypes.Count == 0)
            {
                // Once 100000 elements are held, the method returns before base.Visit.
                if (m_treeElements.Count < MaxScriptsCount)
                {
                    m_treeElements.Add(visitObject);
                }
                else
                {
                    return;
                }
            }
            else
            {
                bool added = false;

                // A predicate match counts as added even when the cap stops it being stored, so
                // the type-based script search is skipped for that object.
                if (_match != null && _match(visitObject))
                {
                    if (m_treeElements.Count < MaxScriptsCount)
                    {
                        m_treeElements.Add(visitObject);
                    }

                    added = true;
                }


                // Objects whose type is found in TargetTypes but which are not ScriptModule
                // instances add nothing.
                if (!added && TypeUtilities.FindAppropriateTypeInList(visitObject.GetType(), m_targetTypes) != -1)
                {
                    
                    var data  = visitObject as ScriptModule;
                    if (data != null)
                    {
                        if (m_isFindLibrary)
                        {
                            var isScript = data.HaveScripts();
                            if (isScript)
                            {
                                var scriptList = data.GetScriptsName();
                                
                                
                                if (scriptList != null && scriptList.Count > 0)
                                {
                                    foreach (var script in scriptList)
                                    {
                                        // For a BoundValueBasedScriptModule whose client provides
                                        // data sources and parameter descriptors,
                                        // Strings.ScriptInReport is appended to the script's own
                                        // FullName, changing the script object itself.
                                        if (data is BoundValueBasedScriptModule && data.Client is IDataSourcesAndParametersDescriptorsProvider)
                                        {
                                            var scriptName = script.FullName;
                                            if (!String.IsNullOrEmpty(scriptName))
                                            {
                                            scriptName += Strings.ScriptInReport;
                                            script.FullName = scriptName;
                                            }
                                        }
                                        if (m_treeElements.Count < MaxScriptsCount)
                                        {
                                            m_treeElements.Add(script);
                                        }
                                        else
                                        {
                                            // Reaching the cap mid-list returns at once, leaving
                                            // the rest of the scripts and base.Visit undone.
                                            return;
                                        }
                                    }
                                }
                            }
                        
                        }
                        else
                        {
                            // Without library search, modules whose GetLibraryStatus is true
                            // contribute nothing, but traversal still continues through
                            // base.Visit.
                            var isLibr = data.GetLibraryStatus();
                            if (!isLibr)
                            {

                                var isScript = data.HaveScripts();
                                if (isScript)
                                {
                                    var scriptList = data.GetScriptsName();
                                    if (scriptList != null && scriptList.Count > 0)
                                    {
                                        foreach (var script in scriptList)
                                        {

                                            if (data is BoundValueBasedScriptModule &&
                                                data.Client is IDataSourcesAndParametersDescriptorsProvider)
                                            {
                                                var scriptName = script.FullName;
                                                if (!String.IsNullOrEmpty(scriptName))
                                                {
                                                    scriptName += Strings.ScriptInReport;
                                                    script.FullName = scriptName;
                                                }
                                            }
                                            if (m_treeElements.Count < MaxScriptsCount)
                                            {
                                                m_treeElements.Add(script);
                                            }
                                            else
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

             base.Visit(visitObject, objectsToVisit);
        }
	}

    /// <summary>
    /// Brings a failing script into view by trimming error details to a script path and passing it
    /// to the helper registered for the model item's type.
    /// </summary>
    public static class ShowTroubleScript
    {

        private static IShowScriptHelper FindTroubleScript(object modelItem)
        {
            if (modelItem != null)
            return  ScriptClientRegistrator.GetHelper(modelItem.GetType());
            return null;
        }
        private static string GetTrueDetails(string details,char symbol)
        {
            if(details.Contains(symbol.ToString()))
                return details.Remove(details.IndexOf(symbol), details.Length - details.IndexOf(symbol));
            return details;
        }
        /// <summary>
        /// With symbol present, details are cut at it; an animation or reaction type then gets
        /// Strings.TransformationType and a dot inserted at that type's position in the untrimmed
        /// text, otherwise "." plus Strings.ScriptModuleName is appended back, so
        /// "Form1.&lt;M&gt;.Click" with symbol ".&lt;M&gt;" becomes "Form1.&lt;M&gt;".
        /// </summary>
        private static string GetTrueDetails(string details, string symbol)
        {
            if (details.Contains(symbol))
            {
                var detailsPart = details.Remove(details.IndexOf(symbol), details.Length - details.IndexOf(symbol));

                if (details.Contains(Strings.AnimationType) || details.Contains(Strings.ReactionType))
                {
                    var type = details.Contains(Strings.AnimationType) ? Strings.AnimationType : Strings.ReactionType;
                    return detailsPart.Insert(details.IndexOf(type), Strings.TransformationType + ".");
                }
                return detailsPart + "." + Strings.ScriptModuleName;

            }
            // Without the symbol, details are cut at the first ':' and the module name suffix is
            // appended.
            return GetTrueDetails(details,':') + "." + Strings.ScriptModuleName;
        }

        public static void SetActiveFocusTroubleScript(object modelItem,string details)
        {
            var browseScriptsTree = FindTroubleScript(modelItem);

            if (browseScriptsTree != null)
            {
                // modelItem is cast to IScriptModuleClient, so an item whose type has a registered
                // helper but which does not implement that interface throws InvalidCastException.
                browseScriptsTree.ShowScript((IScriptModuleClient)modelItem, GetTrueDetails(details, ':'));
            }
        }
        /// <summary>
        /// Same lookup, but the client is passed separately and modelItem only chooses the helper.
        /// </summary>
        public static void SetActiveFocusTroubleScript(object modelItem, IScriptModuleClient client, string details)
        {
            var browseScriptsTree = FindTroubleScript(modelItem);

            if (browseScriptsTree != null)
            {
                browseScriptsTree.ShowScript(client, GetTrueDetails(details, ':'));
            }
        }
        public static void SetActiveFocusTroubleScriptPrimitive(object modelItem, string details)
        {
            var browseScriptsTree = FindTroubleScript(modelItem);
            

            if (browseScriptsTree != null)
            {
                // Uses the string overload with "." plus the module name, so the module part is
                // kept in the path.
                browseScriptsTree.ShowScript((IScriptModuleClient)modelItem, GetTrueDetails(details, "."+Strings.ScriptModuleName));
            }
        }

    }
}
namespace Ralvatix.Tools.Scripting.Algorithms
{
	
	/// <summary>
	/// Base for script algorithms holding an id, an expression and a target property name, with two
	/// matching serialization paths that carry only those three values.
	/// </summary>
	[Serializable]
	public abstract class Algorithm: ICloneable, ISerializable,ICustomSerializable,IVisitable,INamed,IReservationPermissions
	{
		public const string Value = "E508E70100F841fb936AE92D7AF8A6A2";
		protected string m_expression=string.Empty;
		protected Guid m_id;
		protected string m_propertyName;
		private const int CurrentVersion=1;
		
		private IAlgorithmContainer m_owner;

        /// <summary>
        /// The name is used as it stands; the field holds the client set through Client.
        /// </summary>
        private IScriptModuleClient m_сlient;

		protected Algorithm()
		{
			// Each new instance gets a fresh id; the serialization constructor reads the stored
			// one instead.
			m_id=Guid.NewGuid();
		}
        protected Algorithm(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info,"info");
			
			// These keys must stay identical to those written in GetObjectData or deserialization
			// fails.
			m_id=(Guid)info.GetValue("Algorithm+_guid",typeof(Guid));
			m_expression=info.GetString("Algorithm+_expression");
			m_propertyName=info.GetString("Algorithm+_propertyName");
		}
		
		public Guid Id
		{
			get
			{
				return m_id;
			}
		}
		

		public virtual string DefaultName
		{
			get
			{
				return null;
			}
		}
		
		public string Expression
		{
			get
			{
				return m_expression;
			}
			set
			{
				// Expression may be empty but not null.
				Constraints.CheckNotNull(value,"Expression");
				m_expression=value;
			}
		}
		
		public string PropertyName
		{
			get
			{
				return m_propertyName;
			}
			set
			{
				// PropertyName may be null before it is first set, but never set to null or empty.
				Constraints.CheckNotNullOrEmpty(value,"PropertyName");
				m_propertyName=value;
			}
		}
		
		public virtual bool IsReusable
		{
			get
			{
				return true;
			}
		}
		
		public virtual IScriptModuleClient Client
		{
			get
			{
				return m_сlient;
			}
			set
			{
			    m_сlient = value;
			}
		}

		public IAlgorithmContainer Owner
		{
			get
			{
				return m_owner;
			}
			set
			{
				m_owner=value;
			}
		}
		
		/// <summary>
		/// The base script is the raw expression; derived algorithms may build it differently.
		/// </summary>
		public virtual string GenerateScript()
		{
			return m_expression;
		}
		public virtual  Guid[] QuerySupportedTypeIds()
		{
			return null;
		}
		public virtual  string[] QueryArgumentNamesForScript()
		{
			return new string[]{};
		}
		
		public event EventHandler AlgorithmChanged;
		
		public abstract Algorithm CreateNew();
		
		/// <summary>
		/// Both Name and FullName return DefaultName, which is null in the base class; assigning
		/// Name has no effect.
		/// </summary>
		public string Name
		{
			get
			{
				return DefaultName;
			}
			set
			{
			}
		}
		
		public string FullName
		{
			get
			{
				return DefaultName;
			}
		
		}
		
		public bool IsVisibleName
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Shallow copy that keeps the same Id, expression and property name but drops event
		/// subscribers, client and owner, so the copy must be attached again before use.
		/// </summary>
		public virtual object Clone()
		{
			Algorithm copy=(Algorithm)base.MemberwiseClone();
				copy.AlgorithmChanged =null;
			copy.m_сlient=null;
			copy.m_owner=null;
			return copy;
		}
		
		[SecurityPermission(SecurityAction.Demand,SerializationFormatter=true)]
		public virtual void GetObjectData(SerializationInfo info,StreamingContext context)
		{
			Constraints.CheckNotNull(info,"info");
			info.AddValue("Algorithm+_guid",m_id);
			info.AddValue("Algorithm+_expression",m_expression);
			info.AddValue("Algorithm+_propertyName",m_propertyName);
		}

		/// <summary>
		/// Writes version, id, expression and property name; Deserialize reads them back in this
		/// same order.
		/// </summary>
		public virtual void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer,"serializer");
			
			serializer.Write(CurrentVersion);
			CustomSerializerHelper.WriteGuid(serializer,m_id);
			serializer.Write(m_expression);
			serializer.Write(m_propertyName);
		}
		
		public virtual void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer,"deserializer");
			
			int version=deserializer.ReadInt32();
			
			// Any version of at least 1 is read with the current layout; 0 or negative throws.
			if (version>=CurrentVersion)
			{
				m_id=CustomSerializerHelper.ReadGuid(deserializer);
				m_expression=deserializer.ReadString();
				m_propertyName=deserializer.ReadString();
			}
			else
			{
				throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion,version));
			}
		}
		
		public virtual void AcceptVisitor(Visitor visitor)
		{
			// When the visitor is not going to children, Owner is passed as the only related
			// object; otherwise null is passed.
			visitor.Visit(this,visitor.IsGoChild()? null:new object[]{Owner});
		}
		
		public virtual void OnAlgorithmChanged()
		{
			EventHandler algorithmChanged=AlgorithmChanged;
			if (algorithmChanged!=null)
			{
				algorithmChanged(this,EventArgs.Empty);
			}
		}
		
		public virtual bool CheckUserFunctionPremission()
		{
			return true;
		}
	}

	/// <summary>
	/// Process-wide list of algorithm types; duplicates are ignored and insertion order is kept.
	/// </summary>
	public sealed class AlgorithmScriptRegistrator
	{
		private static readonly List<Type> s_types = new List<Type>();

		private AlgorithmScriptRegistrator() { }

		public static readonly AlgorithmScriptRegistrator Instance = new AlgorithmScriptRegistrator();

		public static void RegisterType(Type targetType)
		{
			if (!s_types.Contains(targetType))
			{
				s_types.Add(targetType);
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy.
		/// </summary>
		public static List<Type> GetTypesList()
		{
			return s_types;
		}
	}
}
namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Contracts between scripting and its clients; the methods here have no bodies to constrain
	/// behavior.
	/// </summary>
	public interface IScriptChecker : IDisposable
	{
		bool ShowErrorMessageBoxes { get; set; }
		bool Validate();
		ScriptError ScriptError { get; }
		void Validate(System.Guid targetId);
		void SetScriptCode(string code);
	}

	public interface IScriptClientTypeProvider
	{
		Type ScriptClientType { get; }
	}

	public interface IScriptModuleClient : IReadOnlyState
	{
		object OwnerObject { get; }
		object Context { get; }
		ScriptModule ScriptModule { get; }
		bool NoScriptInvoke { get; }

		string GetPath(PathType type);
		object GetEventSourceInstance(string itemName);
		void OnArgumentsChanged();
		bool IsLibraryStatus();
	}

	public interface IArgumentHolder : IReadOnlyState
	{
        object Context { get; }
		ScriptModule ScriptModule { get; }
		Arguments.IArgumentEngine ArgumentEngine { get; }
	}

	/// <summary>
	/// IReadOnlyState is already inherited through IArgumentHolder, so naming it again on these
	/// derived interfaces changes nothing.
	/// </summary>
	public interface IArgumentHolder2 : IArgumentHolder, IReadOnlyState
	{
		bool IsRunScriptPropertyEnabled { get; }
		bool IsUseWithPropertyGrid { get; }
	}

	public interface IArgumentHolder3 : IArgumentHolder, IReadOnlyState
	{
        bool IsObjectBinderReadOnly { get; }
        bool IsRunScriptReadOnly { get; }
        bool IsArgumentPropertiesReadOnly { get; }
	}

    public interface IArgumentHolder4 : IArgumentHolder, IReadOnlyState
    {
        bool IsShowArgumentsOwner { get; }
        /// <summary>
        /// Maps each argument to the owner name shown beside it, used when IsShowArgumentsOwner is
        /// true.
        /// </summary>
        Dictionary<Arguments.Argument, string> ArgsWithOwnerName { get; }
        IArgumentHolder GetHolder(Arguments.Argument argument);
    }
	public interface ILookingForObject
	{
		object GetObjectNameByGuid(System.Guid guid);
	}
    public interface IStandartScript
    {
        void _RalvatixScriptLoad(ScriptModule module);
        void _Stop();
    }
	public interface IWebSvcScript
	{
        string WebOwnerName { get; }
		bool IsWebScriptEnabled { get; }
        string AssemblyNamespace { get; }
		IDictionary<Guid, string> GetWebServicesDescriptor();
		byte[] GetCodeAssembly(Guid wsId);
		string GetScriptLocalCode(Guid wsId);
		object GetVerificableObject(Guid wsId);
        ScriptModule GetCloneScriptModule(Guid wsId);
		bool StartScript(IScriptModuleClient webService);
		void StopScripts(IScriptModuleClient webService);
		IList<Type> GetTypesInExecutingAssembly(string nameSpace);
        string ExecutingAssemblyFullName { get; }

	}
}

/*
 * Runs rule-based verification over object graphs and keeps the resulting trouble groups in one
 * shared instance. Rules and verification-support providers are registered per type in static maps
 * and looked up by each object's type when it is checked. A Verify or ReVerify call asks for
 * options when the UI is on, then visits every IVisitable target. Whenever the VerificableObjects
 * getter is read during a run with the limit reached, that batch is checked; the leftover objects
 * are checked at the end. After each batch, rule state, script modules, the batch itself and empty
 * trouble groups are cleared, and the run may compress project items before raising
 * VerificationCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.VerificationServices
{
	/// <summary>
	/// The constructor is private, so Instance is the only object. Its run flags are shared by all
	/// callers, and a Verify call made while a run is in progress throws.
	/// </summary>
	public sealed class VerificationManager : IPropertiesContainer
	{
		/// <summary>
		/// Batch size. When VerificableObjects holds this many objects, the getter checks or drops
		/// them. Verify also uses it to size the progress budget.
		/// </summary>
		private const int VerificableObjectLimit = 100;

		/// <summary>
		/// Maps a Type to an ArrayList of Rule objects. A type may have several rules, and the
		/// lists are kept for the life of the process.
		/// </summary>
		private static readonly IDictionary s_typeToRules = new Hashtable();
        /// <summary>
        /// Maps a Type to one IVerificationSupportProvider. Registering again for the same type
        /// replaces the earlier provider.
        /// </summary>
        private static readonly IDictionary s_typeToVerificationSupport = new Hashtable();

		public static readonly VerificationManager Instance = new VerificationManager();

		private readonly IList<TroubleGroup> m_troubleGroupList;
		private readonly TroubleGroupCollection m_troubleGroups;
		private readonly IList<VerificableObject> m_verificableObjectList;
		private readonly VerificableObjectCollection m_verificableObjects;
		/// <summary>
		/// Set by OnVerificationStarted and cleared by OnVerificationCompleted. It decides whether
		/// a full batch is checked or simply dropped.
		/// </summary>
		private bool m_isVerificationInProgress;
		private int m_countVerificableObjects;
		/// <summary>
		/// True only from the start of a ReVerify run until its first ClearObjects, so that one
		/// call clears the old troubles of the objects being dropped.
		/// </summary>
		private bool m_reVerify;
		/// <summary>
		/// Non-null only during a ReVerify run. It holds the groups already cleared, so each group
		/// is emptied at most once per run.
		/// </summary>
		private List<TroubleGroup> m_reVerifiedGroups;
		private IScriptVerifyManager m_scriptVerifyManager;
		private ICompressionManager m_ProjectItemsPacker;

		public event CollectionChangeEventHandler TroubleGroupsChanged;
		public event EventHandler VerificationStarted;
		public event EventHandler VerificationCompleted;

		private VerificationManager()
		{
			m_troubleGroupList = new List<TroubleGroup>();
			m_troubleGroups = new TroubleGroupCollection(this, m_troubleGroupList);
			m_verificableObjectList = new List<VerificableObject>();
			m_verificableObjects = new VerificableObjectCollection(this, m_verificableObjectList);
		}

		public VerificableObjectCollection VerificableObjects
		{
			get
			{
				// Reading this getter drives batching. At 100 objects during a run, the batch is
				// checked, which also empties it. Outside a run, the objects are dropped
				// unchecked.
				if(m_verificableObjects.Count >= VerificableObjectLimit)
				{
					if(m_isVerificationInProgress)
					{
						CheckObjects();
					}
					else
					{
						ClearObjects();
					}
				}
				return m_verificableObjects;
			}
		}

		public TroubleGroupCollection TroubleGroups
		{
			get { return m_troubleGroups; }
		}

		public IScriptVerifyManager ScriptsVerificator
		{
			get { return m_scriptVerifyManager; }
			set { m_scriptVerifyManager = value; }
		}
		public ICompressionManager ProjectItemsPacker
		{
			get { return m_ProjectItemsPacker; }
			set { m_ProjectItemsPacker = value; }
		}

		/// <summary>
		/// Merges the descriptors of the script verifier and then the packer. When both use the
		/// same Guid, the script verifier's descriptor is kept. A null component is skipped, and
		/// every read builds a new dictionary.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, PropertyDescriptor>> Properties
		{
			get
			{
				Dictionary<Guid, PropertyDescriptor> properties = new Dictionary<Guid, PropertyDescriptor>();

				if(m_scriptVerifyManager != null)
				{
					foreach(KeyValuePair<Guid, PropertyDescriptor> item in m_scriptVerifyManager.Properties)
					{
						if(!properties.ContainsKey(item.Key))
						{
							properties.Add(item.Key, item.Value);
						}
					}
				}
				if(m_ProjectItemsPacker != null)
				{
					foreach(KeyValuePair<Guid, PropertyDescriptor> item in m_ProjectItemsPacker.Properties)
					{
						if(!properties.ContainsKey(item.Key))
						{
							properties.Add(item.Key, item.Value);
						}
					}
				}
				
				return properties;
			}
		}

		/// <summary>
		/// Appends the rule to the list for exactly this type, creating a one-slot ArrayList on
		/// first use. A rule added twice runs twice.
		/// </summary>
		public static void RegisterRule(Type targetType, Rule ruleForTarget)
		{
			IList listOfRules = (IList)s_typeToRules[targetType];
			if(listOfRules == null)
			{
				listOfRules = new ArrayList(1);
				s_typeToRules[targetType] = listOfRules;
			}
			listOfRules.Add(ruleForTarget);
		}

		/// <summary>
		/// Builds a new list from the rules of every entry that
		/// TypeUtilities.FindAppropriateTypesInMap returns for the type. Adding to the result
		/// leaves the map unchanged.
		/// </summary>
		internal static IList GetRules(Type targetType)
		{
			IDictionary targetTypes = TypeUtilities.FindAppropriateTypesInMap(targetType, s_typeToRules);
			ArrayList rules = new ArrayList(20);
			foreach(DictionaryEntry entry in targetTypes)
			{
				rules.AddRange((IList)entry.Value);
			}
			return rules;
		}

		internal static List<Rule> GetRules2(Type targetType)
		{
			IDictionary targetTypes = TypeUtilities.FindAppropriateTypesInMap(targetType, s_typeToRules);
			List<Rule> rules = new List<Rule>();
			foreach(DictionaryEntry entry in targetTypes)
			{
				// Each entry value is cast to ArrayList, which is the list type RegisterRule
				// stores.
				foreach (Rule rul in (ArrayList)entry.Value)
				{
					rules.Add(rul);
				}
			}
			return rules;
		}

		internal static bool HasRules(Type targetType)
		{
			// Builds the whole rule list just to find out whether it has any items.
			IList rules = GetRules(targetType);
			return rules != null && rules.Count > 0;
		}

		public static void RegisterVerificationSupport(Type targetType, IVerificationSupportProvider verSupportForTarget)
		{
			s_typeToVerificationSupport[targetType] = verSupportForTarget;
		}

		internal static IVerificationSupportProvider GetVerificationSupport(Type targetType)
		{
			// Returns the Value of the entry chosen for the type. Callers here treat null as "no
			// provider".
			return (IVerificationSupportProvider)TypeUtilities.FindAppropriateTypeInMap(targetType, s_typeToVerificationSupport).Value;
		}

		internal void InternalInsertTroubleGroup(int index, TroubleGroup group)
		{
			Constraints.CheckNotNull(group, "group");
			// A group already in the list is ignored. An index of -1 appends, and any other index
			// goes to List.Insert. The Add event is raised only when the group was actually
			// inserted.
			if(!m_troubleGroupList.Contains(group))
			{
				if(index != -1)
				{
					m_troubleGroupList.Insert(index, group);
				}
				else
				{
					m_troubleGroupList.Add(group);
				}
				OnTroubleGroupsChanged(group, CollectionChangeAction.Add);
			}
		}

		internal void InternalRemoveTroubleGroup(int index)
		{
			if(index >= 0)
			{
				// The group is removed and announced before the using block disposes it, so
				// handlers still receive a live group. A negative index does nothing.
				using(TroubleGroup group = m_troubleGroupList[index])
				{
					m_troubleGroupList.RemoveAt(index);
					OnTroubleGroupsChanged(group, CollectionChangeAction.Remove);
				}
			}
		}

		internal void InternalClearTroubleGroups()
		{
			while(m_troubleGroupList.Count > 0)
			{
				// Removes from the end so the remaining indexes stay valid. Each group raises its
				// own Remove event and is disposed.
				InternalRemoveTroubleGroup(m_troubleGroupList.Count - 1);
			}
		}

		internal void InternalInsertVerificableObject(int index, VerificableObject obj)
		{
			Constraints.CheckNotNull(obj, "obj");
			// Duplicates are skipped and not counted. Any negative index appends here, whereas for
			// trouble groups only -1 does.
			if(!m_verificableObjectList.Contains(obj))
			{
				++m_countVerificableObjects;
				if(index >= 0)
				{
					m_verificableObjectList.Insert(index, obj);
				}
				else
				{
					m_verificableObjectList.Add(obj);
				}
			}
		}

		internal void InternalRemoveVerificableObject(int index)
		{
			if(index >= 0)
			{
				m_verificableObjectList.RemoveAt(index);
			}
		}

		internal void InternalClearVerificableObjects()
		{
			while(m_verificableObjectList.Count > 0)
			{
				InternalRemoveVerificableObject(m_verificableObjectList.Count - 1);
			}
		}

		private void OnTroubleGroupsChanged(TroubleGroup group, CollectionChangeAction action)
		{
			CollectionChangeEventHandler handler = TroubleGroupsChanged;
			if(handler != null)
			{
				handler(this, new CollectionChangeEventArgs(action, group));
			}
		}

		private void OnVerificationStarted()
		{
			m_isVerificationInProgress = true;
			m_countVerificableObjects = 0;

			EventHandler handler = VerificationStarted;
			if(handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void OnVerificationCompleted()
		{
			// The finally block resets the run flags even if a handler throws, so later Verify
			// calls are not blocked.
			try
			{
				EventHandler handler = VerificationCompleted;
				if(handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
			finally
			{
				m_countVerificableObjects = 0;
				m_isVerificationInProgress = false;
			}
		}

		private void ClearObjects()
		{
			if(m_reVerify)
			{
				ClearTroubleGroups();
			}
			m_verificableObjects.Clear();
		}

		private void ClearCheckObjects()
		{
			// Runs after every batch: it resets rule state, drops the batch, unloads script
			// modules and removes groups that have no troubles.
			ClearRules();
			ClearObjects();
			m_scriptVerifyManager.RemoveScriptModules();
			RemoveEmptyTroubleGroups();
		}

		private void CheckVerificationInProgress()
		{
			if(m_isVerificationInProgress)
			{
				throw new InvalidOperationException(Strings.Error_verification_in_progress);
			}
		}

		private bool QueryVerificationOptions()
		{
			using (VerificationOptionsForm form = new VerificationOptionsForm(Strings.VerificationOptionsCaption, this))
			{
				// Only OK lets the run continue. The form receives this manager.
				return form.ShowDialog() == DialogResult.OK;
			}
		}

		private void ClearTroubleGroups()
		{
			foreach (VerificableObject verificableObject in m_verificableObjects)
			{
				// GetTroubleGroup creates and adds a missing group, so this loop can add empty
				// groups. When no reVerifiedGroups list exists, every group found is cleared each
				// time.
				TroubleGroup troubleGroup = this.GetTroubleGroup(verificableObject.Target);
				if (troubleGroup != null && (m_reVerifiedGroups == null || !m_reVerifiedGroups.Contains(troubleGroup)))
				{
					troubleGroup.Troubles.Clear();
					m_reVerifiedGroups?.Add(troubleGroup);
				}
			}
		}

		private static string GetFullName(object target)
		{
			// The provider is asked first. Only an empty string falls back to INamed.FullName, so
			// a null from the provider is returned as null. An object with neither gives
			// string.Empty.
			string result = string.Empty;
			IVerificationSupportProvider verificationSupport = GetVerificationSupport(target.GetType());
			if(verificationSupport != null)
			{
				result = verificationSupport.GetFullName(target);
			}
			if(result == string.Empty)
			{
				INamed named = target as INamed;
				if (named != null)
				{
					result = named.FullName;
				}
			}
			return result;
		}

		private TroubleGroup GetTroubleGroup(object target)
		{
			IVerificationSupportProvider verificationSupport = GetVerificationSupport(target.GetType());
			if(verificationSupport == null)
			{
				return null;
			}
			// Groups are keyed by the provider's id, so objects with the same id share one group.
			// A new group is added only when the provider returns one. With no provider the result
			// is null, and CheckObjects then skips that object's rules.
			TroubleGroup group = TroubleGroups[verificationSupport.GetGroupId(target)];
			if(group == null)
			{
				group = verificationSupport.CreateGroup(target);
				if(group != null)
				{
					TroubleGroups.Add(group);
				}
			}
			return group;
		}

		private void RemoveEmptyTroubleGroups()
		{
			// Empty groups are collected first and removed afterwards, so TroubleGroups is not
			// changed while it is being enumerated.
			List<TroubleGroup> lst = new List<TroubleGroup>();
			foreach(TroubleGroup group in TroubleGroups)
			{
				if(group.Troubles.Count == 0)
				{
					lst.Add(group);
				}
			}
			foreach(TroubleGroup group in lst)
			{
				TroubleGroups.Remove(group);
			}
		}

		private void CheckObjects()
		{
			try
			{
				// During a re-verification the old troubles of the objects in this batch are
				// cleared before their rules run again, each group once per run.
				if(m_reVerifiedGroups != null)
				{
					ClearTroubleGroups();
				}
				foreach(VerificableObject obj in m_verificableObjects)
				{
					// Each object advances the progress display by one step, labelled with its
					// full name.
					LongProcessUI.DoStep(GetFullName(obj.Target));
					IList rules = GetRules(obj.Target.GetType());
					if(rules != null && rules.Count != 0)
					{
						TroubleGroup group = GetTroubleGroup(obj.Target);
						if(group != null)
						{
							foreach(Rule rule in rules)
							{
								rule.Check(obj.Target, group);
							}
						}
					}
				}
				LongProcessUI.DoStep(Strings.VerificationScriptCompilation);
				// Scripts are compiled after every rule in the batch has run Check. Only when
				// compilation fails does a second pass let each rule report parse errors into the
				// same group.
				if(!m_scriptVerifyManager.CompileScriptModules())
				{
					foreach (VerificableObject obj in m_verificableObjects)
					{
						IList rules = GetRules(obj.Target.GetType());
						if (rules != null && rules.Count != 0)
						{
							TroubleGroup group = GetTroubleGroup(obj.Target);
							if (group != null)
							{
								foreach (Rule rule in rules)
								{
									rule.ParseErrors(obj.Target, group);
								}
							}
						}
					}
				}
			}
			finally
			{
				// Runs even if a rule throws, so the batch and the rule state do not carry over
				// into the next batch.
				ClearCheckObjects();
			}
		}

		public void Verify(object target)
		{
			Constraints.CheckNotNull(target, "target");
			Verify(new object[] {target}, false);
		}

		public void Verify(object[] target)
		{
			Constraints.CheckNotNull(target, "target");
			Verify(target, false);
		}

		public void ReVerify(object target)
		{
			Constraints.CheckNotNull(target, "target");
			// Unlike Verify, this keeps the other trouble groups and clears only the groups of the
			// objects it checks again.
			Verify(new object[] { target }, true);
		}

		private void Verify(object[] target, bool reVerify)
		{
			CheckVerificationInProgress();
			// Objects reach the packer before the dialog opens, so a cancelled dialog has to Reset
			// it.
			m_ProjectItemsPacker.AddObjects(target);
			if(HostConfiguration.Instance.IsUIEnabled && !QueryVerificationOptions())
			{
				m_ProjectItemsPacker.Reset();
				return;
			}
			try
			{
				if(HostConfiguration.Instance.IsUIEnabled)
				{
					Cursor.Current = Cursors.WaitCursor;
				}
				m_reVerify = reVerify;
				m_reVerifiedGroups = reVerify ? new List<TroubleGroup>() : null;
				int valLmit = 100000;
				OnVerificationStarted();
				if(!reVerify)
				{
					// A normal run discards all earlier trouble groups, while a re-verification
					// keeps them.
					m_troubleGroups.Clear();
				}
				ClearObjects();
				// Cleared right after the first ClearObjects, so later batch clears keep the
				// troubles found in this run.
				m_reVerify = false;
				// Progress budget: with valLmit 100000 and a limit of 100, the total is 100000 +
				// 1001 = 101001 steps. Storage compression adds one more, giving 101002.
				using(new LongProcessUI(valLmit + (valLmit / VerificableObjectLimit + 1) + System.Convert.ToInt32(m_ProjectItemsPacker.DoStorageCompression),
					Strings.Verification_process, true))
				{
					VerificationVisitor visitor = new VerificationVisitor();
					foreach(object obj in target)
					{
						// Only IVisitable targets are visited; nulls and other objects are
						// skipped. The CheckObjects call after the loop handles whatever the last
						// batch holds.
						IVisitable visitableObj = obj as IVisitable;
						if(visitableObj != null)
						{
							visitableObj.AcceptVisitor(visitor);
						}
					}
					CheckObjects();
					if (m_ProjectItemsPacker.DoStorageCompression)
					{
						LongProcessUI.DoStep(Strings.WaitCompression);
						m_ProjectItemsPacker.Compress();
					}
				}
			}
			finally
			{
				// m_reVerify is cleared first so the ClearObjects inside ClearCheckObjects keeps
				// the troubles. Groups are tidied before VerificationCompleted is raised, and that
				// call resets the in-progress flag last.
				m_reVerify = false;
				m_reVerifiedGroups = null;
				m_ProjectItemsPacker.Reset();
				ClearCheckObjects();
				GC.Collect();
				OnVerificationCompleted();
				if (HostConfiguration.Instance.IsUIEnabled)
				{
					Cursor.Current = Cursors.Default;
				}
			}
		}

		private static void ClearRules()
		{
			// Calls Clear on every registered rule of every type, not only the rules used in the
			// latest batch.
			foreach(IList lst in s_typeToRules.Values)
			{
				foreach(Rule rule in lst)
				{
					rule.Clear();
				}
			}
		}
	}
}

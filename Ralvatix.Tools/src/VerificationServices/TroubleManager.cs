namespace Ralvatix.Tools.VerificationServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Ralvatix.Tools.HostFramework;
	using Ralvatix.Tools.Resources;
	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// Performs verification of any object to be verified starting from the root verifier,
	/// which is the <see cref="Visitor"/> registered for the target's <see cref="Type"/>
	/// or for the nearest of its base types.
	/// </summary>
	public sealed class TroubleManager : IPropertiesContainer
	{
		/// <summary>
		/// Represents singleton instance of the <see cref="TroubleManager"/>.
		/// </summary>
		public static readonly TroubleManager Instance = new TroubleManager();

		/// <summary>
		/// Static, so the choice is shared by every caller and survives between verification
		/// sessions; the options dialog and SetPropertyBooleanValue both write it here.
		/// </summary>
		private static bool m_doScriptsCompilation = true;
		/// <summary>
		/// Keyed by Type. Holds both explicit registrations and cache entries that GetVisitor adds
		/// for derived types it has resolved, so a later RegisterVisitor on a base type does not
		/// reach derived types already cached.
		/// </summary>
		private static readonly IDictionary s_typeToVisitor = new Hashtable();
		/// <summary>
		/// Each value is a list of rules for exactly that key type; GetRules gathers the lists of
		/// every matching type rather than just the nearest one.
		/// </summary>
		private static readonly IDictionary s_typeToRules = new Hashtable();

		/// <summary>
		/// Provides the description of modification done to this collection.
		/// </summary>
		public event CollectionChangeEventHandler TroubleGroupsChanged;

		/// <summary>
		/// Provides notification that the verification process has started.
		/// </summary>
		public event EventHandler VerificationStarted;

		/// <summary>
		/// Provides notification that the verification process has finished.
		/// </summary>
		public event EventHandler VerificationCompleted;
		
		/// <summary>
		/// Backing list shared with m_troubleGroups; changes go through the Internal* methods so
		/// TroubleGroupsChanged is raised for each one.
		/// </summary>
		private readonly IList<TroubleGroup> m_troubleGroupList = new List<TroubleGroup>();
		private readonly TroubleGroupCollection m_troubleGroups;

		private readonly Dictionary<Guid, PropertyDescriptor> m_editableProperties =
			new Dictionary<Guid, PropertyDescriptor>();
		/// <summary>
		/// Fixed id by which callers of SetPropertyBooleanValue and GetPropertyBooleanValue address
		/// the compilation option, so it must not change.
		/// </summary>
		private readonly Guid m_doCompilationPropertyId = new Guid("{8F570F4C-2374-4ab3-87B8-0670E7E3987D}");

		private bool m_isVerificationInProgress;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="TroubleManager"/>, a private constructor.
		/// </summary>
		/// <remarks>
		/// If any of the critical member fails to initialize,
		/// then an exception is thrown and the instance is not created.
		///	</remarks>
		private TroubleManager()
		{
			// The groups are those of the VerificationManager, whose Internal* methods the collection
			// routes its edits through.
			this.m_troubleGroups = VerificationManager.Instance.TroubleGroups;
			this.RegisterEditableProperties();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the <see cref="TroubleGroup"/>s created during verification.
		/// </summary>
		public TroubleGroupCollection TroubleGroups
		{
			get { return this.m_troubleGroups; }
		}

		/// <summary>
		/// Gets or sets whether the script to be verified need to be compiled.
		/// </summary>
		public static bool DoScriptsCompilation
		{
			get { return m_doScriptsCompilation; }
			set { m_doScriptsCompilation = value; }
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Verifies the <paramref name="target"/>.
		/// </summary>
		/// <param name="target">
		/// Represents the object to be verified, should not be <b>null</b>.
		/// </param>
		/// <exception cref="System.InvalidOperationException">
		/// A verification session is already going on.
		/// </exception>
		public void Verify(object target)
		{
			// Guards against re-entry, for example from a VerificationStarted handler calling
			// Verify again.
			if (this.m_isVerificationInProgress)
				throw new InvalidOperationException(Strings.Error_verification_in_progress);

			if (HostConfiguration.Instance.IsUIEnabled)
			{
				// Cancelling the options dialog returns before any state changes, so existing
				// trouble groups stay as they were.
				if (!this.QueryVerificationOptions())
					return;
				
				Cursor.Current = Cursors.WaitCursor;	
			}
			
			// Set before Clear so that collection-change handlers reacting to the clear see a
			// session already in progress.
			this.m_isVerificationInProgress = true;

			try
			{
				// A full verification discards all earlier groups; removal disposes each group and
				// raises a Remove notification per group.
				this.m_troubleGroups.Clear();

				if (this.VerificationStarted != null)
					this.VerificationStarted(this, EventArgs.Empty);

				//Start Verification.
				Verify(target, null);


				if (this.VerificationCompleted != null)
					this.VerificationCompleted(this, EventArgs.Empty);
			}
			finally
			{
				// Reset in finally so that an exception from a visitor, rule or event handler does
				// not lock out every later verification.
				this.m_isVerificationInProgress = false;
				if (HostConfiguration.Instance.IsUIEnabled)
					Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Executes the verification of the <paramref name="target"/> in the given <paramref name="group"/>.
		/// </summary>
		/// <param name="target">
		/// Represents the object to be verified, should not be <b>null</b>.
		/// </param>
		/// <param name="group">Represents the trouble group to put any trouble encountered.</param>
		/// <remarks>
		/// This method seats at the root of the trouble finding, if one is present.
		/// If none of the <see cref="Visitor"/> was found, it creates <see cref="Visitor.DefaultVisitor"/>.
		/// </remarks>
		/// <exception cref="System.InvalidOperationException">
		/// A verification session is already going on.
		/// </exception>
		public void ReVerifyGroup(object target, TroubleGroup group)
		{
			// Unlike Verify, the existing groups are not cleared here; a root visitor reuses and
			// clears only the group matching its own id.
			if (this.m_isVerificationInProgress)
				throw new InvalidOperationException(Strings.Error_verification_in_progress);

			if (HostConfiguration.Instance.IsUIEnabled)
			{
				if (!this.QueryVerificationOptions())
					return;

				Cursor.Current = Cursors.WaitCursor;
			}

			this.m_isVerificationInProgress = true;

			try
			{
				if (this.VerificationStarted != null)
					this.VerificationStarted(this, EventArgs.Empty);

				//Start Verification.
				Verify(target, group);


				if (this.VerificationCompleted != null)
					this.VerificationCompleted(this, EventArgs.Empty);
			}
			finally
			{
				this.m_isVerificationInProgress = false;
				if (HostConfiguration.Instance.IsUIEnabled)
					Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Executes the verification of the <paramref name="target"/> in the given <paramref name="group"/>.
		/// </summary>
		/// <param name="target">
		/// Represents the object to be verified, should not be <b>null</b>.
		/// </param>
		/// <param name="group">Represents the trouble group to put any trouble encountered.</param>
		/// <remarks>
		/// This method seats at the root of the trouble finding, if one is present.
		/// If none of the <see cref="Visitor"/> was found, it creates <see cref="Visitor.DefaultVisitor"/>.
		/// </remarks>
		internal static void Verify(object target, TroubleGroup group)
		{
			//Get the visitor for the target's Type, we can have only one visitor for a class.
			Visitor visitor = GetVisitor(target.GetType());

			visitor.Visit(target, group);
		}

		/// <summary>
		/// Registers a visitor for any type derived from base <paramref name="targetType"/>.
		/// </summary>
		/// <param name="targetType">Any base type for which <paramref name="visitorForTarget"/> needs to be registered.</param>
		/// <param name="visitorForTarget">
		/// Represents the visitor class to be used to target <paramref name="targetType"/>.
		/// </param>
		/// <remarks>
		/// Please read the comments for <see cref="Visitor"/> and this class.
		/// </remarks>
		public static void RegisterVisitor(Type targetType, Visitor visitorForTarget)
		{
			// Replaces any earlier visitor for the same type, so one visitor per exact type;
			// passing a null visitor leaves a null value in the map.
			s_typeToVisitor[targetType] = visitorForTarget;
		}

		/// <summary>
		/// Returns the developer/user defined visitor for the given <paramref name="targetType"/>,
		/// if one is found, else returns <see cref="Visitor.DefaultVisitor"/>.
		/// </summary>
		/// <param name="targetType">Represents the type for which visitor is to be searched.</param>
		/// <returns>
		/// Visitor to be used to verify the given <paramref name="targetType"/>.
		/// Returns <see cref="Visitor.DefaultVisitor"/> if no visitor is registered/found for
		/// the given <paramref name="targetType"/>.
		/// </returns>
		internal static Visitor GetVisitor(Type targetType)
		{
			// Looks up the visitor registered for targetType or its nearest base type; when
			// nothing matches, the entry's value is null.
			DictionaryEntry entry = TypeUtilities.FindAppropriateTypeInMap(targetType, s_typeToVisitor);
			Visitor visitor = (Visitor) entry.Value;

			if (visitor == null)
			{
				visitor = Visitor.DefaultVisitor;
				// Caches the default visitor under the exact type so later lookups for it skip the
				// search.
				RegisterVisitor(targetType, visitor);
			}

			// Cache the visitor to avoid repetitive search steps for Type to target
			// so that it doesn't happen every time for the same type.
			if (entry.Key != targetType)
				RegisterVisitor(targetType, visitor);

			// Never null: falls back to the shared DefaultVisitor, which has no children and no
			// grouping of its own, so only rules apply.
			return visitor;
		}

		/// <summary>
		/// Registers a rule, to be applied and searched for any occurrence/match, for any type
		/// derived from base <paramref name="targetType"/>.
		/// </summary>
		/// <param name="targetType">
		/// Represents the base type, for which <paramref name="ruleForTarget"/> should be applied and search for a match.
		/// </param>
		/// <param name="ruleForTarget">Rule to be executed and search for and match against <paramref name="targetType"/>.</param>
		public static void RegisterRule(Type targetType, Rule ruleForTarget)
		{
			// Rules for a type accumulate; registering the same rule twice makes it run twice.
			IList rules = (IList) s_typeToRules[targetType];

			if (rules == null)
			{
				// Capacity 1 because most types have a single rule; the list grows as more are
				// added.
				rules = new ArrayList(1);
				s_typeToRules[targetType] = rules;
			}

			rules.Add(ruleForTarget);
		}

		#endregion //Public Members

		#region IPropertiesContainer Members

		/// <summary>
		/// Gets the named properties advertised by this type.
		/// </summary>
		/// <value>Named properties of this type.</value>
		public IEnumerable<KeyValuePair<Guid, PropertyDescriptor>> Properties
		{
			get { return this.m_editableProperties; }
		}

		/// <summary>
		/// Sets the value of a boolean property of this type.
		/// </summary>
		/// <param name="id">Property Id whose value is to be set.</param>
		/// <param name="value">Value of the property.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// <paramref name="id"/> is invalid.
		/// </exception>
		public void SetPropertyBooleanValue(Guid id, bool value)
		{
			// Only the compilation option is known; any other id throws, matching the one entry
			// added in RegisterEditableProperties.
			if (id == this.m_doCompilationPropertyId)
			{
				TroubleManager.DoScriptsCompilation = value;
				return;
			}

			throw new ArgumentOutOfRangeException("id", Strings.UnknownPropertyId);
		}

		/// <summary>
		/// Gets the value of a boolean property of this type.
		/// </summary>
		/// <param name="id">Property Id whose value is to be extracted.</param>
		/// <returns>Value of the property.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// <paramref name="id"/> is invalid.
		/// </exception>
		public bool GetPropertyBooleanValue(Guid id)
		{
			if (id == this.m_doCompilationPropertyId)
				return TroubleManager.DoScriptsCompilation;

			throw new ArgumentOutOfRangeException("id", Strings.UnknownPropertyId);
		}

		#endregion

		#region Internal Members

		/// <summary>
		/// Gets all the rules registered for the given <paramref name="targetType"/>.
		/// </summary>
		/// <param name="targetType">Represents the type of object for which rules are to be searched.</param>
		/// <returns>All the rules registered for the given <paramref name="targetType"/>.</returns>
		internal static IList GetRules(Type targetType)
		{
			IDictionary matchingTypes = TypeUtilities.FindAppropriateTypesInMap(targetType, s_typeToRules);
			// Rules from all matching types are appended in the order the map lookup yields them;
			// 20 is only an initial capacity.
			ArrayList allRules = new ArrayList(20);

			foreach (DictionaryEntry entry in matchingTypes)
				allRules.AddRange((IList) entry.Value);

			return allRules;
		}

		/// <summary>
		/// Shows the verification options dialog and Queries user's option for verifying the given target.
		/// </summary>
		/// <returns><b>true</b> if the object is to be verified, else <b>false</b>.</returns>
		private bool QueryVerificationOptions()
		{
			// With no editable options there is nothing to ask, so verification goes ahead without
			// showing the dialog.
			if (this.m_editableProperties.Count == 0)
				return true;

			using (VerificationOptionsForm dialog = new VerificationOptionsForm(Strings.VerificationOptionsCaption, this))
			{
				DialogResult result = dialog.ShowDialog();
				if (result != DialogResult.OK)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Provides notification that something has happened on the <see cref="TroubleGroups"/>
		/// collection.
		/// </summary>
		private void OnTroubleGroupsChanged(TroubleGroup group, CollectionChangeAction action)
		{
			if (this.TroubleGroupsChanged != null)
				this.TroubleGroupsChanged(this, new CollectionChangeEventArgs(action, group));
		}

		/// <summary>
		/// Inserts the trouble group to collection of troubles group
		/// </summary>
		internal void InternalInsertTroubleGroup(int index, TroubleGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group", Strings.ArgumentNull);

			// An index of -1 appends to the end; any other index must be within the list's range
			// or Insert throws.
			if (index == -1)
				this.m_troubleGroupList.Add(group);
			else
				this.m_troubleGroupList.Insert(index, group);

			OnTroubleGroupsChanged(group, CollectionChangeAction.Add);
		}

		/// <summary>
		/// Removes the trouble group from collection of troubles group
		/// </summary>
		internal void InternalRemoveTroubleGroup(int index)
		{
			// An index of -1, as for a group that was not found, is treated as nothing to remove.
			if (index == -1)
				return;

			// The group is disposed once removed, so a handler receiving the Remove notification
			// must not keep using it afterwards.
			using (TroubleGroup group = this.m_troubleGroupList[index])
			{
				this.m_troubleGroupList.RemoveAt(index);
				OnTroubleGroupsChanged(group, CollectionChangeAction.Remove);
			}
		}

		/// <summary>
		/// Clears all trouble groups
		/// </summary>
		internal void InternalClearTroubleGroups()
		{
			// Removes from the end so that no element shifts, and each group still gets its own
			// Remove notification.
			while (this.m_troubleGroupList.Count > 0)
				this.InternalRemoveTroubleGroup(this.m_troubleGroupList.Count - 1);
		}

		#endregion

		/// <summary>
		/// Create all the property descriptors for the editable properties and add them to 
		/// the properties dictionary.
		/// </summary>
		private void RegisterEditableProperties()
		{
			// Each property added here is shown in the options dialog and must also be handled in
			// the get and set methods.
			this.m_editableProperties.Add(this.m_doCompilationPropertyId,
				new PropertyDescriptor(PropertyType.Boolean, Strings.PerformCompilation, DoScriptsCompilation));
		}
	}
}

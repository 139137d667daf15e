namespace Ralvatix.Tools.VerificationServices
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Ralvatix.Tools.Resources;
	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// Represents a visitor which can be plugged into the verification framework.
	/// Inherited from this class and implement its virtual method to run your
	/// own visitor.
	/// </summary>
	/// <remarks>
	///	<para>
	///	Plug in visitors for your own classes which needs to be verified. Plug in as
	///	follows <see cref="TroubleManager.RegisterVisitor"/>.
	/// </para>
	/// <para>
	///	Recursive calls are responsibility of the implementer.
	/// </para>
	/// <para>
	/// Any trouble found during CheckIn can be added to the <see cref="TroubleGroup.Troubles"/>
	/// provided to the implementing class.
	///	</para>
	/// </remarks>
	public class Visitor
	{
		internal static readonly Visitor DefaultVisitor = new Visitor();

		#region Public Members

		/// <summary>
		/// Invokes the default (<see cref="Visitor"/>) visitor to verify the target.
		/// </summary>
		/// <param name="target">Target to be verified.</param>
		/// <param name="group">
		///	It represents the trouble group to put any trouble discovered during
		///	check-in of the <paramref name="target"/>.
		///	</param>
		internal void Visit(object target, TroubleGroup group)
		{
			// A visitor becomes a group root just by also implementing ITroubleGroupRoot;
			// otherwise it writes into the group handed down by its caller, which may be null at
			// the top level.
			ITroubleGroupRoot possibleRoot = this as ITroubleGroupRoot;
			bool newGroupCreated = false;

			TroubleGroup currentGroup = group;

			//If it implements the troubleGroupRoot interface, then we need to create 
			//or clear the trouble group.
			if (possibleRoot != null)
			{
				// Looking up by group id lets a re-check reuse the existing group, keeping its
				// position in the collection, instead of adding a duplicate.
				TroubleGroup group2 = TroubleManager.Instance.TroubleGroups[possibleRoot.GetGroupId(target)];
				if (group2 == null)
				{
					newGroupCreated = true;
					currentGroup = possibleRoot.CreateGroup(target);
				}
				else
				{
					currentGroup = group2;
					// Old troubles are dropped before the rules run again, so only the current
					// results stay in the group.
					currentGroup.Troubles.Clear();
				}
			}

			//Process the visitee.
			Check(target, currentGroup);

			//Checks children
			CheckChildren(target, currentGroup);

			//If we created a new group, the add that group to manager's group.
			if (newGroupCreated && currentGroup.Troubles.Count > 0)
				TroubleManager.Instance.TroubleGroups.Add(currentGroup);
			// A reused group that is now free of troubles is removed, and disposed along with it;
			// a new group is added only when it holds troubles.
			if (!newGroupCreated && possibleRoot != null && currentGroup.Troubles.Count == 0)
				TroubleManager.Instance.TroubleGroups.Remove(currentGroup);
		}

		#endregion //Public Members

		#region Protected Members

		/// <summary>
		/// Overriding this method should check all children of the target for any
		/// trouble for this <paramref name="target"/>, using method <see cref="VisitChildren"/>.
		/// </summary>
		///	<param name="target">Represents the target to be processed.</param>
		/// <param name="group">
		///	Represents the trouble group to put any trouble discovered.
		/// </param>
		/// <remarks>
		/// This method to be invoked from <see cref="Visit"/>, to check the target
		/// it is passed to it.
		/// </remarks>
		/// <seealso cref="Visit"/>
		/// <seealso cref="VisitChildren"/>
		protected internal virtual void CheckChildren(object target, TroubleGroup group)
		{
		}

		/// <summary>
		/// Verifies the given child objects against group <paramref name="group"/>.
		/// </summary>
		/// <param name="children">
		///	Represents the target's children to be verified, it can't be <b>null</b>. 
		/// </param>
		/// <param name="group">
		///	Represents the trouble group to put any trouble discovered during
		///	check-in of <paramref name="children"/>.
		///	</param>
		/// <exception cref="ArgumentNullException">
		///	If the supplied <paramref name="children"/> is <b>null</b>.
		///	<br/> 
		///	If the supplied <paramref name="group"/> is <b>null</b>.
		/// </exception>
		/// <remarks>
		///	<paramref name="children"/> can't be <b>null</b>, in that case an exception
		///	is thrown.
		///	</remarks>
		/// <seealso cref="CheckChildren"/>
		protected static void VisitChildren(IList children, TroubleGroup group)
		{
			// Both are checked up front so that no child is visited when an argument is invalid.
			if (children == null)
				throw new ArgumentNullException("children", Strings.ArgumentNull);

			if (group == null)
				throw new ArgumentNullException("group", Strings.ArgumentNull);

			// Each child is dispatched to its own type's visitor, which may start its own group if
			// that visitor is a root.
			foreach (object child in children)
				TroubleManager.Verify(child, group);
		}

		#endregion //Protected Members

		#region Private Members

		/// <summary>
		/// Applies all rules for the given <paramref name="target"/> for the given group <paramref name="group"/>.
		/// </summary>
		/// <param name="target">Represents the target for which rules needs to be applied.</param>
		/// <param name="group">
		///	Represents the trouble group to put any trouble discovered during
		///	check-in of <paramref name="target"/>.
		///	</param>
		private static void Check(object target, TroubleGroup group)
		{
			//Apply all appropriate rules present.
			IList rules = TroubleManager.GetRules(target.GetType());
			// GetRules always returns a list, possibly empty, so a type with no rules simply
			// produces no troubles.
			if (rules != null)
			{
				foreach (Rule rule in rules)
					rule.Check(target, group);
			}
		}
		#endregion //Private Members
	}
}

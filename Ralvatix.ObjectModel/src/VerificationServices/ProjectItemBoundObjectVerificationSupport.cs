using System;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	/// <summary>
	/// Verification support class to be inherited by all project item bound objects
	/// </summary>
	public abstract class ProjectItemBoundObjectVerificationSupport :
		IVerificationSupportProvider
	{
		#region Implementation of IVerificationSupportProvider

		/// <summary>
		/// Gets the verification unique Guid from the associated object
		/// </summary>
		/// <param name="target">The target object</param>
		/// <returns>Group id</returns>
		public virtual Guid GetGroupId(object target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target", Strings.ArgumentNull);
			}
			// Asks the locator for a strategy that walks from the target's type up to its tree
			// node; the node id becomes the group id.
			IObjectProvider provider =
				Locator.GetFindValidContextStrategy(target.GetType(),
				typeof(ObjectTreeNode));
			if (provider == null)
			{
				// Guid.Empty means the target has no tree node and so no node group.
				return Guid.Empty;
			}
			object o = provider.GetObject(target);
			if (o is ObjectTreeNode)
			{
				return (o as ObjectTreeNode).Id;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Creates the proper <see cref="TroubleGroup"/> group
		/// </summary>
		/// <param name="target">
		/// The target.
		/// </param>
		/// <returns>
		/// The <see cref="TroubleGroup"/>.
		/// </returns>
		public virtual TroubleGroup CreateGroup(object target)
		{
			// Unlike GetGroupId, a null target is not checked here and throws a
			// NullReferenceException on GetType.
			IObjectProvider provider =
				Locator.GetFindValidContextStrategy(target.GetType(), typeof(ObjectTreeNode));
			if (provider == null)
			{
				return null;
			}
			object o = provider.GetObject(target);
			if (o is ObjectTreeNode)
			{
				return new ObjectTreeNodeTroubleGroup(o as ObjectTreeNode);
			}
			// A null result means no node-bound group can be built for this target.
			return null;
		}

		/// <summary>
		/// Returns group/trouble full name
		/// </summary>
		/// <param name="target">
		/// Target Object
		/// </param>
		/// <returns>
		/// Full Name
		/// </returns>
		public virtual string GetFullName(object target)
		{
			// Base default; subclasses such as the script descriptor support give a dotted path.
			return string.Empty;
		}

		#endregion

	}
}

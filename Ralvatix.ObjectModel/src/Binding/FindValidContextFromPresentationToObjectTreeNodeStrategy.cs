/*
 * Gives locators a context node from a Presentation by returning its owner's owner, two levels up.
 */
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Binding
{
	internal class FindValidContextFromPresentationToObjectTreeNodeStrategy : IObjectProvider
	{
		#region IObjectProvider Members

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
			{
				return null;
			}
			// A null owner or a presentation without an owner yields null instead of throwing; a
			// non-Presentation owner fails the cast.
			Presentation presentation = (Presentation)locatorOwner;
			if (presentation.Owner == null)
			{
				return null;
			}
			return presentation.Owner.Owner;
		}
		#endregion
	}
}

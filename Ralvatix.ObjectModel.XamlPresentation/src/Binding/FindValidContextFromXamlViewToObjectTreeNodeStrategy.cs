/*
 * Resolves the object a XamlView binds to by going two ownership levels up: from the view to its
 * owning presentation, then to that presentation's owner.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.XamlPresentation.Binding
{
	/// <summary>
	/// Определяет способ поиска объекта привязки к представлению XamlView.
	/// </summary>
	public class FindValidContextFromXamlViewToObjectTreeNodeStrategy : IObjectProvider
	{
		#region IObjectProvider Members

		public object GetObject(object locatorOwner)
		{
			if (locatorOwner == null)
				return null;
			// Any non-null argument that is not a XamlView makes this cast throw.
			XamlView xamlView = (XamlView)locatorOwner;
			if (xamlView.Owner != null)
				return ((IProjectItemBoundObject)xamlView.Owner).Owner;
			return null;
		}

		#endregion IObjectProvider Members
	}
}

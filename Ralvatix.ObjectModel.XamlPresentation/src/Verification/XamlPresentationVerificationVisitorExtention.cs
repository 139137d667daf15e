/*
 * Redirects verification of a library XAML presentation to the presentation of the same name
 * stored in the matching library tree node, so the visitor checks that stored copy instead.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;

using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.XamlPresentation.Verification
{
	/// <summary>
	/// Verification Visitor Support for XamlPresentation.
	/// <br/>
	/// Поддержка XamlPresentation в верификации.
	/// </summary>
	internal class XamlPresentationVerificationVisitorExtention : IVerificationVisitorExtention
	{
		public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
		{
			isLibObjects = false;
			XamlPresentation xaml = target as XamlPresentation;
			// Only library presentations whose owner is a TaggedObject, and whose library locator
			// finds a TaggedObjectLibraryTreeNode, are redirected; otherwise the method returns
			// false and leaves objectsToVisit unchanged.
			if (!ReferenceEquals(xaml, null) && xaml.IsLibrary && xaml.Owner != null)
			{
				TaggedObject taggedObject = xaml.Owner as TaggedObject;
				if (!ReferenceEquals(taggedObject, null))
				{
					TaggedObjectLibraryTreeNode taggedObjectLibraryTreeNode =
						taggedObject.LibraryPartLocator.Find(xaml.Owner.Owner) as TaggedObjectLibraryTreeNode;
					if (!ReferenceEquals(taggedObjectLibraryTreeNode, null))
					{
						// Looks up the stored presentation by this presentation's name.
						objectsToVisit = new IPresentation[] { taggedObjectLibraryTreeNode.StoredObject.Presentations[xaml.Name] }; 
						isLibObjects = true;
						return true;
					}
				}
			}
			return false;
		}
	}
}

/*
 * Redirects verification of a library mnemoscheme presentation to the presentation of the same
 * name in its library tree node. This happens when the target is a library presentation whose
 * owner is a TaggedObject and whose library-part locator resolves to a
 * TaggedObjectLibraryTreeNode. In that case it replaces objectsToVisit and returns true; in every
 * other case objectsToVisit is left as it was and the method returns false.
 */
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal class MnemoschemePresentationVerificationVisitorExtention : IVerificationVisitorExtention
    {
        public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
        {
            isLibObjects = false;
            // A null target passes the cast and is handled by the null check below. Any other type
            // throws InvalidCastException.
            var mnemoschemePresentation = (Mnemoschemes.MnemoSchemePresentation)target;
            if (mnemoschemePresentation != null && mnemoschemePresentation.IsLibrary && mnemoschemePresentation.Owner != null)
            {
                var taggedObject = mnemoschemePresentation.Owner as TaggedObject;
                if (taggedObject != null)
                {
                    var taggedObjectLibraryTreeNode =
                        taggedObject.LibraryPartLocator.Find(mnemoschemePresentation.Owner.Owner) as
                            TaggedObjectLibraryTreeNode;
                    if (taggedObjectLibraryTreeNode != null)
                    {
                        objectsToVisit = new IPresentation[]
                        {
                            taggedObjectLibraryTreeNode.StoredObject.Presentations[mnemoschemePresentation.Name]
                        };
                        // Sets isLibObjects and the return value to true together.
                        return isLibObjects = true;
                    }
                }
            }
            return false;
        }
    }
}

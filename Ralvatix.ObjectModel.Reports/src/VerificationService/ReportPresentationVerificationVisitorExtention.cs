/*
 * Redirects verification of a library report presentation to the matching presentation in the
 * library's stored object. CheckIsLibraryPart returns true and replaces objectsToVisit with that
 * single presentation only when the presentation is a library one, its owner is a TaggedObject,
 * and the owner's owner resolves through the library part locator to a
 * TaggedObjectLibraryTreeNode. Otherwise it returns false and leaves objectsToVisit unchanged.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    internal class ReportPresentationVerificationVisitorExtention : IVerificationVisitorExtention
    {
        public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
        {
            isLibObjects = false;
            // A direct cast: a target of another type throws, while null passes through and fails
            // the check below.
            var reportPresentation = (ReportPresentation) target;
            if (reportPresentation != null && (reportPresentation.IsLibrary && reportPresentation.Owner != null))
            {
                var taggedObject = reportPresentation.Owner as TaggedObject;
                if (taggedObject != null)
                {
                    var tt = taggedObject.LibraryPartLocator.Find(reportPresentation.Owner.Owner) as TaggedObjectLibraryTreeNode;
                    if (tt != null)
                    {
                        // The library copy is looked up by this presentation's Name in the stored
                        // object's presentations.
                        objectsToVisit = new IPresentation[]
                        {
                            tt.StoredObject.Presentations[reportPresentation.Name]
                        };
                        isLibObjects = true;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

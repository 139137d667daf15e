/*
 * Lets a tree-walking visitor ask whether a target is a library part. The ref parameter allows the
 * list of objects to visit to be replaced.
 */
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.Tools.VerificationServices
{
	public interface IVerificationVisitorExtention
	{
		bool CheckIsLibraryPart(TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects);
	}
}

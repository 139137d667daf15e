/*
 * Visitor extension that redirects a tag descriptor to its TagDescriptorType when that type exists
 * and has a non-empty Id, and sets isLibObjects in that case. In every other case it sets an empty
 * array to visit, and it always returns false.
 */
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;


namespace Ralvatix.ObjectModel.VerificationServices
{
	internal class TagDescriptorVerificationVisitorExtention : IVerificationVisitorExtention
	{
		#region Methods

		public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
		{
			isLibObjects = false;
			var tagDescriptor = target as TagDescriptor;
			if (tagDescriptor != null)
			{
				var tagType = tagDescriptor.TagDescriptorType;

				if (tagType != null && tagType.Id != System.Guid.Empty)
				{
					objectsToVisit = new object[] {tagType};
					isLibObjects = true;
					return false;
				}
			}
			objectsToVisit = new object[] {};
			return false;
		}


		#endregion
	}
}

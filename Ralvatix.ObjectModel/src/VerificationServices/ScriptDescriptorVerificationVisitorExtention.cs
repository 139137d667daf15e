/*
 * Visitor extension that tells the verification walk which object to visit in place of a script
 * descriptor. A descriptor with a type locator resolves to its ScriptDescriptorType. A library
 * descriptor without one resolves to the same-named descriptor in the original stored object
 * behind its owner's library part locator.
 */
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;


namespace Ralvatix.ObjectModel.VerificationServices
{
	internal class ScriptDescriptorVerificationVisitorExtention : IVerificationVisitorExtention
	{
		#region Methods

		public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
		{
			isLibObjects = false;
			var scriptDescriptor = target as ScriptDescriptor;
			if (scriptDescriptor != null)
			{
				if (scriptDescriptor.m_typeLocator != null)
				{
					var typeData = scriptDescriptor.m_typeLocator.Find(scriptDescriptor.Context) as ScriptDescriptorTypeTreeNode;
					if (typeData != null)
					{
						var type = typeData.StoredObject;
						objectsToVisit = new object[] {type};
						isLibObjects = true;
						// If the type locator is set but does not resolve, the library branch is
						// not tried and the method falls through to false.
						return false;
					}
				}
				else if (scriptDescriptor.IsLibrary)
				{
					var refStoredObject = scriptDescriptor.Owner as TaggedObject;
					if (refStoredObject != null)
					{
						var originalData = refStoredObject.LibraryPartLocator.Find(scriptDescriptor.Context) as TaggedObjectLibraryTreeNode;
						if (originalData != null)
						{
							var original = originalData.StoredObject;
							objectsToVisit = new object[]
								{
									original.ScriptDescriptors[scriptDescriptor.Name]
								};
							isLibObjects = true;
							return true;
						}
					}
				}
			}
			// On this path objectsToVisit keeps whatever array the caller passed by ref.
			return false;
		}


		#endregion
	}
}

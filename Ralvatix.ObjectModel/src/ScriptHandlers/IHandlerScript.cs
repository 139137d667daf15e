/*
 * Declares a script entry point that receives data access, tag and attribute names, project and
 * object names, and the old and new attribute values.
 */
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ScriptHandlers
{
	public interface IHandlerScript
	{
		void Run(ITaggedObjectDataAccess dataAccess, string tagName, string attributeName,
				 string projectName, string objectName, AttributeValue oldValue, AttributeValue newValue);
	}
}

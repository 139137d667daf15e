/*
 * Callback an object receives after deserialization, with the sender passed in.
 */
namespace Ralvatix.Tools.ViewControllers.Trees
{
	public interface IClipboardBoundObject
	{
		void OnDeserialization(object sender);
	}
}

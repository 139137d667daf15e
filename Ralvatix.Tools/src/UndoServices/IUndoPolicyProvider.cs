/*
 * Exposes the UndoPolicy that an object supplies to undo services.
 */
namespace Ralvatix.Tools.UndoServices
{
	public interface IUndoPolicyProvider
	{
		UndoPolicy UndoPolicy {get;}
	}
}

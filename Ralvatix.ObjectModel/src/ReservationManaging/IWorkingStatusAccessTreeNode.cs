/*
 * Extends a tagged object tree node with its working-status access object.
 */
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IWorkingStatusAccessTreeNode : ITaggedObjectTreeNode
	{
		IWorkingStatusAccess WorkingStatusAccess { get;}
	}
}

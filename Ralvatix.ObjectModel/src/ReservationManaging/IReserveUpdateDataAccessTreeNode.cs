/*
 * Extends a tagged object tree node with access to its reserve-update data access.
 */
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReserveUpdateDataAccessTreeNode : ITaggedObjectTreeNode
	{
		IReserveUpdateDataAccess ReserveUpdateDataAccess { get; }
	}
}

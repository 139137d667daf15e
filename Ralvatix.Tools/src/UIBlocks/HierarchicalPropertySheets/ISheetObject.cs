/*
 * Validated, dirty-tracked sheet object that can commit or roll back its changes.
 */
namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public interface ISheetObject : IValidated, IDirtyState
	{
		void CommitChanges();
		void RollbackChanges();
	}
}

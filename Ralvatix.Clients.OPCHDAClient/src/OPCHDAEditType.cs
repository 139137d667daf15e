/*
 * Edit operation kinds numbered from 1: insert, replace, both, and delete.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	public enum OPCHDAEditType
	{
		Insert = 1,
		Replace,
		InsertReplace,
		Delete
	}
}

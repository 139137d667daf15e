/*
 * Defines a callback that is handed a MirrorStorage instance.
 */
namespace OBRETIX.Tools.WTMirrorStorage
{
	public delegate void GetStorageDelegate(MirrorStorage _pStorage);
}

namespace Ralvatix.Tools.Synchronization
{
	/// <summary>
	/// Missing from the first commit: the read and write scopes the collections take on their
	/// synchronizer (<c>using (Synchronizer.EnterReadLock())</c>). Both hold the synchronizer's one
	/// lock until disposed.
	/// </summary>
	public static class SynchronizerExtensions
	{
		public static Lock EnterReadLock(this ISynchronizer synchronizer)
		{
			return new Lock(synchronizer);
		}

		public static Lock EnterWriteLock(this ISynchronizer synchronizer)
		{
			return new Lock(synchronizer);
		}
	}
}

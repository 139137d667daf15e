namespace Ralvatix.Tools.TreeWalking
{
	/// <summary>
	/// Направление обхода.
	/// </summary>
	public enum VisitorWalkDirection
	{
		/// <summary>
		/// ToChilds walks down to children, and ToParent walks up the tree.
		/// </summary>
		ToChilds,
		ToParent
	}
}

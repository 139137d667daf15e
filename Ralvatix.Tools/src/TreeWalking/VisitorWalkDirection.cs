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
		ToParent,

		/// <summary>
		/// Names the callers use for the walk down to the children (None: the default walk).
		/// </summary>
		None = ToChilds,
		Down = ToChilds,
		Downward = ToChilds,
		FromCoverToSubdued = ToChilds,
		Reach = ToChilds,
		Both = ToChilds,

		/// <summary>
		/// Name the callers use for the walk up to the parent.
		/// </summary>
		BottomTop = ToParent
	}
}

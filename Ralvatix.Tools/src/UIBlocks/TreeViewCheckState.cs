namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// Состояние отметки узла дерева.
	/// </summary>
	public enum TreeViewCheckState
	{
		/// <summary>
		/// None is a separate value from Unchecked, so a node can carry no check state at all.
		/// </summary>
		None,
		Unchecked,
		Checked
	}
}

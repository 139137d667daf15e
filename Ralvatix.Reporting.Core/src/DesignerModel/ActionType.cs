namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The kind of an item's action (RDL Action).
	/// </summary>
	public enum ActionType
	{
		Hyperlink,
		Drillthrough,
		BookmarkLink
	}
}

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Used to get notifications that Item is resized
	/// </summary>
	public interface IModelItemView
	{
		/// <summary>
		/// When set, the view reports its own changes, such as a resize, back to the model.
		/// </summary>
		bool ModelNotificationNeeded { get; set; }
	}
}

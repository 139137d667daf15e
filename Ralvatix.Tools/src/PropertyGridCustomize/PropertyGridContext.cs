namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Custom context of ES.Tools.Common.UI.PropertyGrid
	/// </summary>
	public sealed class PropertyGridContext
	{
		/// <summary>
		/// Singleton instance
		/// </summary>
		public static readonly PropertyGridContext Instance = new PropertyGridContext();

		/// <summary>
		/// The private constructor leaves Instance as the only instance.
		/// </summary>
		private PropertyGridContext()
		{
		}
	}
}

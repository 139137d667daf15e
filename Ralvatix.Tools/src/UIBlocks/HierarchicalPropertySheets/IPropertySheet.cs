namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Страница свойств объекта.
	/// </summary>
	public interface IPropertySheet : IDirtyState, IHelpAvailable
	{
		/// <summary>
		/// Validate first. The out message explains a failed result.
		/// </summary>
		bool Validate(out string message);
		void ApplyChanges();
	}
}

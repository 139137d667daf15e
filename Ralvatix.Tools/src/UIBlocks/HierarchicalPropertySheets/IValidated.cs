using Ralvatix.Tools.Logging;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Интерфейс для страницы свойств, объекта страницы свойств.
	/// </summary>
	public interface IValidated
	{
		bool Validate(out string message);
		/// <summary>
		/// ApplyChanges receives a CompoundException to gather errors into.
		/// </summary>
		bool ApplyChanges(CompoundException ex);
	} // interface IValidated
} // namespace

using System.Collections.Generic;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Поставщик вложенных объектов составного объекта.
	/// </summary>
	public interface ICompositeObjectProvider
	{
		/// <summary>
		/// Nested objects are keyed by name, and dictionary keys cannot repeat.
		/// </summary>
		IDictionary<string, object> GetNestedObjects();
	}
}

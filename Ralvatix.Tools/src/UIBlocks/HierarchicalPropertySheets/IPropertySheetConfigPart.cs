using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Часть конфигурации, редактируемая на странице свойств.
	/// </summary>
	public interface IPropertySheetConfigPart
	{
		/// <summary>
		/// Saves the part data, and the boolean result reports whether saving succeeded.
		/// </summary>
		bool SavePartData(bool withException, DialogResult withCloseQuestion);
		void ReloadPartData();
		void ResetPartData();
	}
}

using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.Tools.UIBlocks.VirtualHierarchicalPropertySheets
{
	/// <summary>
	/// Страница свойств для одного объекта, предназначенная для использования внутри
	/// контроллеров "иерархии объекта" страницы хелпера с содержимым страницы свойств.
	/// </summary>
	public interface IVirtualPropertySheet : IPropertySheet
	{
		/// <summary>
		/// Контрол, с помощью которого страница отображается на экране.
		/// </summary>
		Control CreateEditor();

		
	} // interface IVirtualPropertySheet
} // namespace

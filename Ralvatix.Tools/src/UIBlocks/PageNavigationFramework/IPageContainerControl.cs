using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
/// <summary>
/// Интерфейс контрола, способного отображать содержимое страниц, 
/// </summary>
public interface IPageContainerControl
{

		Control Control
		{
				get;
		}

		/// <summary>
		/// Called after the current page changes, with the new page.
		/// </summary>
		void OnCurrentPageChanged(IPage page);
}
}

using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	/// <summary>
	/// Режим отображения панели навигации по страницам
	/// </summary>
	internal enum PageLinkTableControlStyle
	{
			/// <summary>
			/// Panel modes: tasks in the header, the hierarchy in the header, or tasks in a left
			/// panel.
			/// </summary>
			HeaderTasks,
			HeaderHierarhy,
			LeftPanelTasks
	}

	/// <summary>
	/// Делегат обработчика события смены страниц, позволяющий отменить смену страниц
	/// </summary>
	public delegate void PageLinkEventHandler( object sender, PageLinkEventArgs e );
}

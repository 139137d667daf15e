using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
/// <summary>
/// Делегат обработчика события смены страниц, возникающего после события смены страниц
/// </summary>
public delegate void PageChangedEventHandler( object sender, PageChangedEventArgs e ); 
}

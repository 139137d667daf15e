/*
 * Host that exposes a page, its container and its control, and shows a page with input data.
 */
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
public interface IPageContainerHostControl
{
            IPage Page
			{
				get;
			}
			
            IPageContainerControl PageContainerControl
			{
				get;
			}
			
            Control Control
			{
				get;
			}

            bool ShowPage(IPage page, object data);
}
}

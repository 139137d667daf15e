/*
 * Hooks around tab property selection, each given the tab data and its control.
 */
using System.Windows.Forms;


namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public interface ITabPropertyController
	{
		bool BeforeSelectTabProperty(bool isSelecting, ObjectTabData data, Control control);
		void AfterSelectTabProperty(bool isSelected, ObjectTabData data, Control control);
	}
}

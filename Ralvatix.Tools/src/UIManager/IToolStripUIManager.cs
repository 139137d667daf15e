/*
 * Contract for managing a Windows Forms tool strip by item name. Items are added at a given
 * position, each with an initializer delegate, and are removed through a finalizer delegate. Items
 * are looked up by name, and they are enabled or shown through a sequence of names paired with a
 * bool array. Global enabling and tooltip display are exposed as properties.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIManager
{
	public interface IToolStripUIManager
	{	
		bool Enabled {get; set;}
		bool ShowToolTips{get; set;}
		int CountItems {get;}

		ToolStripItem GetToolStripItem(string name);

		void ToolStripItemSetEnabled(IEnumerable<string> itemNames, bool[] isEnabled);
		void ToolStripItemSetVisible(IEnumerable<string> itemNames, bool[] isVisible);
		
		ToolStripComboBox AddComboBox(int position,
			string boxName, ComboBoxStyle style, IEnumerable<string> boxItems, string tooltipText, ToolStripItemDelegate initializer);
		ToolStripButton AddButton(int position,
			string buttonName, string buttonText, Image buttonIcon, string tooltipText, bool isCheckOnClick, ToolStripItemDelegate initializer);
		ToolStripSplitButton AddSplitButton(int position,
			string buttonName, string buttonText, Image buttonIcon, string tooltipText, IEnumerable<string> buttonItems, ToolStripItemDelegate initializer);
		ToolStripSeparator AddSeparator(int position, string separatorName, ToolStripItemDelegate initializer);
		
		bool RemoveItem(string itemName, ToolStripItemDelegate finalizer);
	}

	/// <summary>
	/// Callback type that receives the ToolStripItem being set up by an Add method or torn down by
	/// RemoveItem.
	/// </summary>
	public delegate void ToolStripItemDelegate(ToolStripItem item);
}

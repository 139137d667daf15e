// Stand-in for TD.SandBar's ComboBoxItem (Divelements SandBar, not served by any registry): a combo
// box on a toolbar, shown by a WinForms ToolStripComboBox. Picking an entry activates the item.
using System;
using System.Windows.Forms;

namespace TD.SandBar
{
	public class ComboBoxItem : ToolbarItemBase
	{
		public ComboBoxItem()
			: base(new ToolStripComboBox())
		{
			ComboBox.SelectedIndexChanged += delegate { OnActivate(EventArgs.Empty); };
		}

		private ToolStripComboBox Host
		{
			get { return (ToolStripComboBox)HostItem; }
		}

		public ComboBox ComboBox
		{
			get { return Host.ComboBox; }
		}

		public ComboBox.ObjectCollection Items
		{
			get { return Host.Items; }
		}

		public ComboBoxStyle DropDownStyle
		{
			get { return Host.DropDownStyle; }
			set { Host.DropDownStyle = value; }
		}

		public int ControlHeight
		{
			get { return Host.Height; }
			set { Host.Height = value; }
		}

		public int MinimumControlWidth
		{
			get { return Host.Width; }
			set { Host.Width = value; }
		}
	}
}

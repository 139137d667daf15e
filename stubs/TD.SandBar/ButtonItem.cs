// Stand-in for TD.SandBar's ButtonItemBase and ButtonItem (Divelements SandBar, not served by any
// registry): a toolbar button, shown by a WinForms ToolStripButton.
using System.ComponentModel;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>How a button changes its checked state by itself.</summary>
	public enum AutoToggleType
	{
		None,
		CheckOnClick
	}

	public abstract class ButtonItemBase : ToolbarItemBase
	{
		protected ButtonItemBase(ToolStripItem host)
			: base(host)
		{
		}

		public abstract bool Checked { get; set; }
	}

	public class ButtonItem : ButtonItemBase
	{
		public ButtonItem()
			: base(new ToolStripButton())
		{
		}

		private ToolStripButton Button
		{
			get { return (ToolStripButton)HostItem; }
		}

		[DefaultValue(false)]
		public override bool Checked
		{
			get { return Button.Checked; }
			set { Button.Checked = value; }
		}

		[DefaultValue(AutoToggleType.None)]
		public AutoToggleType AutoToggle
		{
			get { return Button.CheckOnClick ? AutoToggleType.CheckOnClick : AutoToggleType.None; }
			set { Button.CheckOnClick = value == AutoToggleType.CheckOnClick; }
		}
	}
}

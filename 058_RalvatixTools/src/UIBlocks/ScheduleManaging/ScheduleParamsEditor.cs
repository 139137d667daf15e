using System.Windows.Forms;
using Ralvatix.Tools.ScheduleManaging;

namespace Ralvatix.Tools.UIBlocks.ScheduleManaging
{
	/// <summary>
	/// Dialog that edits the settings of one schedule through its builder; a read-only dialog
	/// shows them and cannot be confirmed.
	/// </summary>
	public class ScheduleParamsEditor : Form
	{
		private readonly ScheduleBuilder m_scheduleBuilder;

		public ScheduleParamsEditor() : this(new ScheduleBuilder(), false) {}

		public ScheduleParamsEditor(ScheduleBuilder scheduleBuilder, bool readOnly)
		{
			m_scheduleBuilder = scheduleBuilder;

			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.ToolbarVisible = false;
			grid.SelectedObject = scheduleBuilder;
			grid.Enabled = !readOnly;

			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.Enabled = !readOnly;
			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.AutoSize = true;
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);

			Text = "Schedule";
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(420, 480);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.Add(grid);
			Controls.Add(buttons);
		}

		public ScheduleBuilder ScheduleBuilder
		{
			get { return m_scheduleBuilder; }
		}
	}
}

using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Edits the properties of a publish options editor in place.
	/// </summary>
	public class PublishOptionsDialog : Form
	{
		public PublishOptionsDialog(object optionsEditor)
		{
			Text = Strings.PublishOptions;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(420, 360);
			var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = optionsEditor, ToolbarVisible = false };
			var close = new Button { Text = Strings.OK, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(grid);
			Controls.Add(close);
			AcceptButton = close;
		}

		/// <summary>
		/// Services for the property editors.
		/// </summary>
		public IServiceProvider Services { get; set; }
	}

	/// <summary>
	/// Edits FTP publish options.
	/// </summary>
	public class FtpPublishOptionsDialog : PublishOptionsDialog
	{
		public FtpPublishOptionsDialog(FtpPublishOptionsEditor optionsEditor)
			: base(optionsEditor)
		{
		}
	}
}

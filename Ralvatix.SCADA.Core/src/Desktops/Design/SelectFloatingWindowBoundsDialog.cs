using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.Desktops.Design
{
	/// <summary>
	/// Missing from the first commit: a window shown where the floating window of a crossing will
	/// open, with its size; the user moves and sizes it (the presentation shown inside) and OK keeps
	/// its bounds (<see cref="Form.Location"/>, client area).
	/// </summary>
	internal sealed class SelectFloatingWindowBoundsDialog : Form
	{
		private readonly PresentationLocator m_presentationLocator;

		public SelectFloatingWindowBoundsDialog(PresentationLocator presentationLocator, object context, Point location, Size size, bool autoSize)
		{
			m_presentationLocator = presentationLocator;
			Text = Strings.WindowBounds;
			StartPosition = FormStartPosition.Manual;
			Location = location;

			var presentation = presentationLocator != null ? presentationLocator.Find(context) as IPresentation : null;
			if (presentation != null && autoSize)
				size = presentation.PreferedSize;
			ClientSize = size;

			var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
			var cancelButton = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
			var okButton = new Button { Text = Strings.OK, DialogResult = DialogResult.OK };
			panel.Controls.Add(cancelButton);
			panel.Controls.Add(okButton);
			AcceptButton = okButton;
			CancelButton = cancelButton;

			if (presentation != null)
			{
				var control = (Control)presentation.CreateControl(null);
				control.Dock = DockStyle.Fill;
				Controls.Add(control);
				var presentationControl = control as IPresentationControl;
				if (presentationControl != null)
					presentationControl.OpenPresentation(presentation);
			}
			Controls.Add(panel);
		}

		public PresentationLocator PresentationLocator
		{
			get { return m_presentationLocator; }
		}
	}
}

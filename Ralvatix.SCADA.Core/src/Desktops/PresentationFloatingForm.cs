/*
 * Hosts a single presentation in a floating window. The constructor builds the presentation's
 * control and docks it as the form's only child. `OnLoad` then opens the presentation, reports the
 * opening to `DesktopWindowManager`, copies the current desktop's scaling options, and applies the
 * stored location and client size. Every later resize passes the new client size back to the
 * presentation and recomputes the zoom. Disposing the form reports the closing to the same
 * manager.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Desktops
{
	internal class PresentationFloatingForm : Form
	{
		private readonly IPresentation m_presentation;
		private readonly Point m_location;
		private readonly Size m_size;
		private readonly object m_parameters;
		private const string HelpTopicId = "Introduction";
		private IContainer components;
		private HelpProvider helpProvider1;

		public PresentationFloatingForm(IPresentation presentation, Point location, Size size, object parameters)
		{
			Constraints.CheckNotNull(presentation, "presentation");
			m_presentation = presentation;
			m_location = location;
			m_size = size;
			m_parameters = parameters;
			InitializeComponent();
			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
			// Layout is suspended so that the docking and size are applied in one pass. The
			// `finally` block resumes layout even if `CreateControl` or the cast to `Control`
			// throws.
			SuspendLayout();
			try
			{
				//presentation
				Control ctrl = (Control)presentation.CreateControl(null);
				ctrl.BackColor = Color.FromKnownColor(KnownColor.Window);
				ctrl.Dock = DockStyle.Fill;
				ctrl.Size = ClientRectangle.Size;
				// The control is added as the first child, so it becomes `Controls[0]`, which is
				// where `PresentationControl` looks for it.
				Controls.Add(ctrl);
			}
			finally
			{
				ResumeLayout();
			}
		}

		public IPresentation Presentation
		{
			get { return m_presentation; }
		}

		internal IPresentationControl PresentationControl
		{
			get
			{
				// Returns null until the constructor has added the control, and also when the
				// first child does not implement `IPresentationControl`.
				if (Controls.Count == 0) return null;
				return Controls[0] as IPresentationControl;
			}
		}

		/// <summary>
		/// Changes the outer `Size` so that the client area matches `size`, keeping the frame and
		/// caption thickness. For example, with client 432x289, form 448x328 and a request of
		/// 800x600, the delta is -368x-311 and the form becomes 816x639. An empty size leaves the
		/// form unchanged.
		/// </summary>
		private void ResizeBySize(Size size)
		{
			if (!size.IsEmpty)
			{
				Size sizeDelta = ClientRectangle.Size - size;
				Size = new Size(Size.Width - sizeDelta.Width, Size.Height - sizeDelta.Height);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			//открываем презентацию
			IPresentationControl presentationControl = PresentationControl;
			presentationControl.OpenPresentation(m_presentation, m_parameters);
			DesktopWindowManager.PresentationFloatingOpened(m_presentation);
			IScalablePresentationControl control = presentationControl as IScalablePresentationControl;
			//задаем настройки масштабирования
			Desktop currentDesktop = DesktopWindowManager.GetCurrentDesktop();
			if (control != null && currentDesktop != null)
			{
				// Scaling is set before the location and size are applied, so the `SizeChanged`
				// raised by `ResizeBySize` computes the zoom with these settings already in place.
				control.ScaleType = currentDesktop.AutoScalePresentation ? ScaleType.Proportional : ScaleType.No;
				control.ScaleMode = currentDesktop.ScaleMode;
			}
			//задаем позицию и размер окна
			Location = m_location;
			ResizeBySize(m_size);
			base.OnLoad(e);
		}

		private void PresentationFloatingForm_SizeChanged(object sender, EventArgs e)
		{
			// Raised on every resize, including the one made in `OnLoad`. The presentation
			// receives the new client area, then a scalable control recalculates its zoom for it.
			Presentation.EnforceSize(ClientRectangle.Size);
			//подгонка размера ActiveX
			IScalablePresentationControl control = PresentationControl as IScalablePresentationControl;
			if (control != null)
			{
				control.Zoom = control.CalculateZoomFactor();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// Pairs with `PresentationFloatingOpened` in `OnLoad`, and runs only on the
				// disposing path.
				DesktopWindowManager.PresentationFloatingClosed(m_presentation);
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PresentationFloatingForm));
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.SuspendLayout();
			// 
			// PresentationFloatingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(432, 289);
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "PresentationFloatingForm";
			this.helpProvider1.SetShowHelp(this, true);
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "PresentationFloatingForm";
			this.SizeChanged += new System.EventHandler(this.PresentationFloatingForm_SizeChanged);
			this.ResumeLayout(false);

		}

		#endregion
	}
}

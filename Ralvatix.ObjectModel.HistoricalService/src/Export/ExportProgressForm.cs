/*
 * Displays the progress of an export run through a shared ExportState. The export code calls
 * SetOperationName to start each phase with a label and step count, Progress to move the bar, and
 * CorrectSteps to revise the total within a phase. Cancel only writes a flag back into the state.
 * Each update method does nothing once the form is disposed.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	using System;
	using System.Windows.Forms;
	internal sealed class ExportProgressForm : Form
	{
		/// <summary>
		/// Supplies FullName for the title, and receives IsCancel from the Cancel button.
		/// </summary>
		private ExportState m_state;
		private System.ComponentModel.IContainer components;
		private Button m_cancelButton;
		private ProgressBar m_progressBar;
		private Label m_operationNameLabel;

		public ExportProgressForm(ExportState state)
		{
			// Must run first, because it creates the controls used below and loads the base
			// caption that the next lines append to.
			this.InitializeComponent();
			this.m_state = state;
			this.m_progressBar.Step = 1;
			this.Text = this.m_state.FullName + " - " + this.Text;
		}

		public void SetOperationName(string name, int maxSteps)
		{
			// Updates that arrive after the form has closed are dropped instead of touching
			// disposed controls.
			if (this.IsDisposed)
				return;
			this.m_operationNameLabel.Text = name;
			// Zero means the step count is unknown, so the bar animates instead of counting.
			if (maxSteps == 0)
			{
				this.m_progressBar.Style = ProgressBarStyle.Marquee;
				this.m_progressBar.MarqueeAnimationSpeed = 250;
			}
			else
			{
				this.m_progressBar.Style = ProgressBarStyle.Blocks;
				this.m_progressBar.MarqueeAnimationSpeed = 0;
				this.m_progressBar.Minimum = 0;
				this.m_progressBar.Maximum = maxSteps;
				this.m_progressBar.Value = 0;
			}
		}

		/// <summary>
		/// Keeps the current value, unlike SetOperationName; WinForms lowers it if it exceeds the
		/// new maximum.
		/// </summary>
		public void CorrectSteps(int maxSteps)
		{
			if (this.IsDisposed)
				return;
			if (maxSteps == 0)
			{
				this.m_progressBar.Style = ProgressBarStyle.Marquee;
				this.m_progressBar.MarqueeAnimationSpeed = 250;
			}
			else
			{
				this.m_progressBar.Style = ProgressBarStyle.Blocks;
				this.m_progressBar.MarqueeAnimationSpeed = 0;
				this.m_progressBar.Minimum = 0;
				this.m_progressBar.Maximum = maxSteps;
			}
		}

		public void Progress(int steps)
		{
			if (this.IsDisposed)
				return;
			// Takes an absolute count, not an increment; a value outside 0..maxSteps throws
			// ArgumentOutOfRangeException.
			this.m_progressBar.Value = steps;
		}

		private void OnCancelButton(object sender, EventArgs e)
		{
			// Only flags the request; the export stops when it next reads IsCancel.
			this.m_state.IsCancel = true;
			// Disabling the button makes further clicks do nothing while the export finishes its
			// current step.
			this.m_cancelButton.Enabled = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportProgressForm));
			this.m_cancelButton = new Button();
			this.m_progressBar = new ProgressBar();
			this.m_operationNameLabel = new Label();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = null;
			this.m_cancelButton.AccessibleName = null;
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.BackgroundImage = null;
			this.m_cancelButton.Font = null;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			this.m_cancelButton.Click += new EventHandler(this.OnCancelButton);
			// 
			// m_progressBar
			// 
			this.m_progressBar.AccessibleDescription = null;
			this.m_progressBar.AccessibleName = null;
			resources.ApplyResources(this.m_progressBar, "m_progressBar");
			this.m_progressBar.BackgroundImage = null;
			this.m_progressBar.Font = null;
			this.m_progressBar.Name = "m_progressBar";
			// 
			// m_operationNameLabel
			// 
			this.m_operationNameLabel.AccessibleDescription = null;
			this.m_operationNameLabel.AccessibleName = null;
			resources.ApplyResources(this.m_operationNameLabel, "m_operationNameLabel");
			this.m_operationNameLabel.Font = null;
			this.m_operationNameLabel.Name = "m_operationNameLabel";
			// 
			// ExportProgressForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.m_operationNameLabel);
			this.Controls.Add(this.m_progressBar);
			this.Controls.Add(this.m_cancelButton);
			this.Font = null;
			this.Icon = null;
			this.MaximizeBox = false;
			this.Name = "ExportProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

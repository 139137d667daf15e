using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.CancelableOperations
{
	partial class OperationProgressDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.ComponentModel.BackgroundWorker m_backgroundWorker;
        private System.Windows.Forms.Button m_cancel;
        private System.Windows.Forms.Timer m_progressTimer;
        private System.Windows.Forms.Label m_stepLabel;
        private System.Windows.Forms.ProgressBar m_progressBar;
        private System.Windows.Forms.PictureBox m_pictureBox;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager resources =
				new global::System.ComponentModel.ComponentResourceManager(typeof(OperationProgressDialog));
			this.m_backgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.m_cancel = new System.Windows.Forms.Button();
			this.m_progressTimer = new System.Windows.Forms.Timer(this.components);
			this.m_stepLabel = new System.Windows.Forms.Label();
			this.m_progressBar = new System.Windows.Forms.ProgressBar();
			this.m_pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// m_backgroundWorker
			// 
			this.m_backgroundWorker.WorkerReportsProgress = true;
			this.m_backgroundWorker.WorkerSupportsCancellation = true;
			this.m_backgroundWorker.DoWork +=
				new System.ComponentModel.DoWorkEventHandler(this.OnDoWork);
			this.m_backgroundWorker.RunWorkerCompleted +=
				new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnRunWorkerCompleted);
			this.m_backgroundWorker.ProgressChanged +=
				new System.ComponentModel.ProgressChangedEventHandler(this.OnProgressChanged);
			// 
			// m_cancel
			// 
			resources.ApplyResources(this.m_cancel, "m_cancel");
			this.m_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancel.Name = "m_cancel";
			this.m_cancel.UseVisualStyleBackColor = true;
			// 
			// m_progressTimer
			// 
			this.m_progressTimer.Interval = 300;
			this.m_progressTimer.Tick += new System.EventHandler(this.OnProgressTimerTick);
			// 
			// m_stepLabel
			// 
			resources.ApplyResources(this.m_stepLabel, "m_stepLabel");
			this.m_stepLabel.Name = "m_stepLabel";
			// 
			// m_progressBar
			// 
			resources.ApplyResources(this.m_progressBar, "m_progressBar");
			this.m_progressBar.Name = "m_progressBar";
			this.m_progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// m_pictureBox
			// 
			resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
			this.m_pictureBox.Name = "m_pictureBox";
			this.m_pictureBox.TabStop = false;
			// 
			// OperationProgressDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancel;
			this.Controls.Add(this.m_pictureBox);
			this.Controls.Add(this.m_progressBar);
			this.Controls.Add(this.m_stepLabel);
			this.Controls.Add(this.m_cancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OperationProgressDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnLoad);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}

/*
 * Shows a fixed tool window with a progress bar, a step label and an optional cancel button while
 * a long operation runs on the UI thread. Callers advance the bar through DoStep/DoSteps, which
 * repaint it and pump pending messages so the window keeps responding. Without a positive step
 * count, a one-second timer advances the bar by itself over a 100-step range. Cancel sets the
 * shared LongProcessUIStateRegistrator.IsCancelled flag, and disposing the form clears it.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	public class LongProcessForm : Form
	{
		/// <summary>
		/// Total step count given to the constructor; zero or any negative value selects the
		/// timer-driven mode.
		/// </summary>
		private readonly int m_operations = -1;

		private System.Windows.Forms.ProgressBar m_progressBar;
		private System.Windows.Forms.Label m_operationLabel;
		private System.Windows.Forms.Timer m_operationTimer;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Button cancelButton;

		public LongProcessForm() : this(-1, string.Empty)
		{
		}

		public LongProcessForm(int steps) : this(steps, string.Empty)
		{}

		public LongProcessForm(string operationName) : this(-1, operationName)
		{}

		public LongProcessForm(int steps, string operationName)
			: this(steps, operationName, false)
		{}

		public LongProcessForm(int steps, string operationName, bool allowCancel)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_operations = steps;

			m_progressBar.Step = 1;
			m_progressBar.Value = 0;
			m_progressBar.Minimum = 0;
		    
			// Если количество шагов установлено в -1, то инициализируем фиктивными шагами-
			// таймер будет тамовать по ним
			if (m_operations > 0)
			{
				m_progressBar.Maximum = steps;
			}
			else
			{
				m_progressBar.Maximum = MaximumStepsWhenTimer;
				m_operationTimer.Start();
			}

			if (operationName.Length > 0)
				Text = operationName;

			cancelButton.Visible = allowCancel;
		}

		public void DoStep()
		{
			DoStep(string.Empty);
		}

		public void DoSteps(int count)
		{
			DoSteps(count, string.Empty);
		}

		public void DoStep(string stepName)
		{
			DoSteps(1, stepName);
		}

		public void DoSteps(int count, string stepName)
		{
			// Step is swapped so that PerformStep advances by count in one call, then restored so
			// later steps keep their previous size; e.g. Value 3 with count 4 becomes 7, capped by
			// the bar at Maximum.
			int laststep = m_progressBar.Step;
			m_progressBar.Step = count;
			m_progressBar.PerformStep();
			m_progressBar.Update();
			m_progressBar.Step = laststep;

			if (stepName.Length > 0)
			{
				m_operationLabel.Text = stepName;
				m_operationLabel.Update();
			}

			Update();

			// Pumps pending window messages so that repaints and a cancel click are handled while
			// the caller keeps the UI thread busy.
			Application.DoEvents();
		}


		private const int MaximumStepsWhenTimer = 100;
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_operationTimer != null)
				{
					m_operationTimer.Tick -= OnOperationTimerTick;
					m_operationTimer.Stop();
				}

				if (components != null)
				{
					components.Dispose();
				}

				// Clears the shared cancel flag so the next long process does not start out
				// already cancelled.
				LongProcessUIStateRegistrator.IsCancelled = false;
			}

			base.Dispose(disposing);
		}

		private void OnOperationTimerTick(object sender, EventArgs e)
		{
		    DoStep();

		    if (m_progressBar.Value == MaximumStepsWhenTimer)
		    {
		        m_progressBar.Step = 0;
		    }
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LongProcessForm));
			this.m_progressBar = new System.Windows.Forms.ProgressBar();
			this.m_operationLabel = new System.Windows.Forms.Label();
			this.m_operationTimer = new System.Windows.Forms.Timer(this.components);
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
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
			// m_operationLabel
			// 
			this.m_operationLabel.AccessibleDescription = null;
			this.m_operationLabel.AccessibleName = null;
			resources.ApplyResources(this.m_operationLabel, "m_operationLabel");
			this.m_operationLabel.Font = null;
			this.m_operationLabel.Name = "m_operationLabel";
			// 
			// m_operationTimer
			// 
			this.m_operationTimer.Interval = 1000;
			this.m_operationTimer.Tick += new System.EventHandler(this.OnOperationTimerTick);
			// 
			// cancelButton
			// 
			this.cancelButton.AccessibleDescription = null;
			this.cancelButton.AccessibleName = null;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.BackgroundImage = null;
			this.cancelButton.Font = null;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// LongProcessForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.m_operationLabel);
			this.Controls.Add(this.m_progressBar);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LongProcessForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
		}
		#endregion

        private void cancelButton_Click(object sender, EventArgs e)
        {
            LongProcessUIStateRegistrator.IsCancelled = true;
        }
	}
}

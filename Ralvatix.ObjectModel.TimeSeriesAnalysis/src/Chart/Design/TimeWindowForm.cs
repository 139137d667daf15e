/*
 * Dialog that wraps a TimeWindowControl with OK and Cancel buttons. OK is enabled only while the
 * control reports IsCorrectValues, rechecked on each PropertyChanged, and callers read the chosen
 * interval from Timewindow after the dialog closes.
 */
using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
	public class TimeWindowForm : Form
	{
		private System.ComponentModel.IContainer components;
		private TimeWindowControl _timeIntervalCtl;
		private Label separator;
		private Button _okBtn;
		private Button _cancelBtn;

		#region Constructors 

		public TimeWindowForm()
		{
			InitializeComponent();

			Text = Strings.TimeWindow_Title;
			_okBtn.Text = Strings.OkText;
			_cancelBtn.Text = Strings.CancelText;

			// The OK state follows only these events, so it keeps its designer value until the
			// first change is raised.
			_timeIntervalCtl.PropertyChanged += OnPropertyChanged;
		}

		/// <summary>
		/// this() runs first, so the handler is attached before the interval is assigned and any
		/// PropertyChanged from that assignment already updates OK.
		/// </summary>
		public TimeWindowForm(TimeInterval interval)
			: this()
		{
			_timeIntervalCtl.TimeWindow = interval;
		}
		#endregion

		#region Properties

		public TimeInterval Timewindow
		{
			get
			{
				// In the designer no interval is returned, so the designer does not read the inner
				// control.
				if (DesignMode)
				{
					return null;
				}

				return _timeIntervalCtl.TimeWindow;
			}
		}
		#endregion
		private void OnPropertyChanged(object sender, EventArgs e)
		{
			_okBtn.Enabled = _timeIntervalCtl.IsCorrectValues;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		/// <filterpriority>2</filterpriority>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				_timeIntervalCtl.PropertyChanged -= OnPropertyChanged;
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeWindowForm));
			separator = new Label();
			_okBtn = new Button();
			_cancelBtn = new Button();
			_timeIntervalCtl = new TimeWindowControl();
			SuspendLayout();
			// 
			// separator
			// 
			separator.BorderStyle = BorderStyle.Fixed3D;
			separator.Location = new System.Drawing.Point(9, 91);
			separator.Name = "separator";
			separator.Size = new System.Drawing.Size(303, 2);
			separator.TabIndex = 1;
			// 
			// _okBtn
			// 
			_okBtn.DialogResult = DialogResult.OK;
			_okBtn.Location = new System.Drawing.Point(150, 106);
			_okBtn.Name = "_okBtn";
			_okBtn.Size = new System.Drawing.Size(75, 23);
			_okBtn.TabIndex = 2;
			_okBtn.Text = "OK";
			_okBtn.UseVisualStyleBackColor = true;
			// 
			// _cancelBtn
			// 
			_cancelBtn.DialogResult = DialogResult.Cancel;
			_cancelBtn.Location = new System.Drawing.Point(236, 106);
			_cancelBtn.Name = "_cancelBtn";
			_cancelBtn.Size = new System.Drawing.Size(75, 23);
			_cancelBtn.TabIndex = 3;
			_cancelBtn.Text = "Cancel";
			_cancelBtn.UseVisualStyleBackColor = true;
			// 
			// _timeIntervalCtl
			// 
			_timeIntervalCtl.Location = new System.Drawing.Point(4, 0);
			_timeIntervalCtl.Name = "_timeIntervalCtl";
			_timeIntervalCtl.Size = new System.Drawing.Size(321, 89);
			_timeIntervalCtl.TabIndex = 0;
			// 
			// TimeWindowForm
			// 
			AcceptButton = _okBtn;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelBtn;
			ClientSize = new System.Drawing.Size(321, 140);
			Controls.Add(_cancelBtn);
			Controls.Add(_okBtn);
			Controls.Add(separator);
			Controls.Add(_timeIntervalCtl);
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MaximumSize = new System.Drawing.Size(329, 174);
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(329, 174);
			Name = "TimeWindowForm";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "TimeWindowForm";
			ResumeLayout(false);
		}
		#endregion
	}
}

/*
 * A Windows Forms user control that edits a time correction (a TimeSpan) and a flag for converting
 * from local time to UTC, keeping both in private fields mirrored into a check box and a time
 * slice. Values set before Load are only stored, then pushed into the child controls by
 * Control_Load. After that, the property setters update the child controls directly. The _loaded
 * flag is cleared around every update made in code so the child change handlers ignore those
 * echoes. User edits copy the child value back into the field and raise TimeCorrectionChangedEvent
 * through SetDirty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Resources;

namespace Ralvatix.TDS.Tools.Time
{
	public class TimeCorrectionControl : UserControl
	{
		private EventHandler _timeCorrectionChanged;

		private bool _convertFromLocalToUtc;
		private TimeSpan _timeCorrection;
		/// <summary>
		/// False until Control_Load has copied the fields into the child controls, and briefly
		/// false during updates made in code; every UI handler returns early while it is false.
		/// </summary>
		private bool _loaded;
		private System.ComponentModel.IContainer components;
		private CheckBox _checkBox;
		private Label _label;
		private Ralvatix.Tools.UIBlocks.TimeSliceEx _timeSliceEx;

		#region constructors

		public TimeCorrectionControl()
		{
			InitializeComponent();
			_convertFromLocalToUtc = false;
			_timeCorrection = new TimeSpan(0);
		}

		public TimeCorrectionControl(bool convertFromLocalToUtc, TimeSpan timeCorrection)
		{
			InitializeComponent();
			_convertFromLocalToUtc = convertFromLocalToUtc;
			_timeCorrection = timeCorrection;
		}

		#endregion

		#region public properties

		public event EventHandler TimeCorrectionChangedEvent
		{
			add
			{
				_timeCorrectionChanged += value;
			}
			remove
			{
				_timeCorrectionChanged -= value;
			}
		}

		public bool ConvertFromLocalToUtc
		{
			get
			{
				return _convertFromLocalToUtc;
			}
			set
			{
				_convertFromLocalToUtc = value;

				// Before Load only the field is stored; Control_Load copies it into the check box
				// later.
				if (_loaded)
				{
					// Clearing _loaded makes _checkBox_CheckedChanged ignore this change, so
					// setting the property in code raises no TimeCorrectionChangedEvent.
					_loaded = false;
					_checkBox.Checked = _convertFromLocalToUtc;
					_loaded = true;
				}
			}
		}

		public TimeSpan TimeCorrection
		{
			get
			{
				return _timeCorrection;
			}
			set
			{
				_timeCorrection = value;

				if (_loaded)
				{
					_loaded = false;
					_timeSliceEx.Time = _timeCorrection;
					_loaded = true;
				}
			}
		}

		#endregion

		#region private methods

		#region "Control" event handlers

		private void Control_Load(object sender, EventArgs e)
		{
			_loaded = false;
			_checkBox.Checked = _convertFromLocalToUtc;
			_timeSliceEx.Time = _timeCorrection;
			_loaded = true;
		}

		#endregion

		#region UI event handlers

		private void _checkBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_loaded)
				return;

			_convertFromLocalToUtc = _checkBox.Checked;
			
			SetDirty();
		}

		/// <summary>
		/// TimeChanged, UnitChanged and ValueChanged all re-read Time, so whichever of them the
		/// time slice raises, the field ends up holding its current Time.
		/// </summary>
		private void _timeSliceEx_TimeChanged(object sender, EventArgs e)
		{
			if (!_loaded)
				return;

			_timeCorrection = _timeSliceEx.Time;
			
			SetDirty();
		}

		private void _timeSliceEx_UnitChanged(object sender, EventArgs e)
		{
			if (!_loaded)
				return;

			_timeCorrection = _timeSliceEx.Time;

			SetDirty();
		}
		
		private void _timeSliceEx_ValueChanged(object sender, EventArgs e)
		{
			if (!_loaded)
				return;

			_timeCorrection = _timeSliceEx.Time;

			SetDirty();
		}

		#endregion

		/// <summary>
		/// Reached only from the UI handlers after the _loaded check, so it fires for user edits
		/// and never for values set through the properties.
		/// </summary>
		private void SetDirty()
		{
			// raise the necessary events
			if (_timeCorrectionChanged != null)
				_timeCorrectionChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Control Generated Code

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TimeCorrectionControl));
			this._checkBox = new System.Windows.Forms.CheckBox();
			this._label = new System.Windows.Forms.Label();
			this._timeSliceEx = new Ralvatix.Tools.UIBlocks.TimeSliceEx();
			this.SuspendLayout();
			// 
			// _checkBox
			// 
			this._checkBox.AccessibleDescription = null;
			this._checkBox.AccessibleName = null;
			resources.ApplyResources(this._checkBox, "_checkBox");
			this._checkBox.BackgroundImage = null;
			this._checkBox.Font = null;
			this._checkBox.Name = "_checkBox";
			this._checkBox.UseVisualStyleBackColor = true;
			this._checkBox.CheckedChanged += new System.EventHandler(this._checkBox_CheckedChanged);
			// 
			// _label
			// 
			this._label.AccessibleDescription = null;
			this._label.AccessibleName = null;
			resources.ApplyResources(this._label, "_label");
			this._label.Font = null;
			this._label.Name = "_label";
			// 
			// _timeSliceEx
			// 
			this._timeSliceEx.AccessibleDescription = null;
			this._timeSliceEx.AccessibleName = null;
			resources.ApplyResources(this._timeSliceEx, "_timeSliceEx");
			this._timeSliceEx.AllowFloat = false;
			this._timeSliceEx.AllowNegative = false;
			this._timeSliceEx.BackgroundImage = null;
			this._timeSliceEx.Font = null;
			this._timeSliceEx.Name = "_timeSliceEx";
			this._timeSliceEx.Time = System.TimeSpan.Parse("00:00:00");
			this._timeSliceEx.Unit = Ralvatix.Tools.UIBlocks.TimeSliceEx.Units.Hour;
			this._timeSliceEx.Value = 0;
			this._timeSliceEx.UnitChanged += new System.EventHandler(this._timeSliceEx_UnitChanged);
			this._timeSliceEx.ValueChanged += new System.EventHandler(this._timeSliceEx_ValueChanged);
			this._timeSliceEx.TimeChanged += new System.EventHandler(this._timeSliceEx_TimeChanged);
			// 
			// TimeCorrectionControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this._timeSliceEx);
			this.Controls.Add(this._label);
			this.Controls.Add(this._checkBox);
			this.Font = null;
			this.MinimumSize = new System.Drawing.Size(289, 44);
			this.Name = "TimeCorrectionControl";
			this.Load += new System.EventHandler(this.Control_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}

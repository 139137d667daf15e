/*
 * Lets the user pick either one preset date option or a single day from a month calendar, and
 * records the choice in the CustomDatePickerValue that callers read through Value. On Load the
 * radio buttons are set from that value's subtype. Only after that do the CheckedChanged and
 * DateChanged handlers write back into it, guarded by _isInitialized. The preset radio button
 * writes the subtype held in CustomOption. The calendar radio button writes CustomDate and the
 * calendar's selected day, and later calendar changes update that day while the calendar radio
 * button stays checked.
 */
namespace Ralvatix.Tools.UIBlocks
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	#endregion

	[ToolboxItem( false )]
	public class DateSelectionDropDownControl : UserControl
	{
		public DateSelectionDropDownControl()
		{
			InitializeComponent();
		}

		#region Properties

		/// <summary>
		/// Until this is set, the preset radio button shows the designer text.
		/// </summary>
		public string CustomOptionText
		{
			get { return this.customOptionRadioButton.Text; }
			set { this.customOptionRadioButton.Text = value; }
		}

		public CustomDatePickerValue Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Changing this after Load does not touch Value until the preset radio button is checked
		/// again, because only its CheckedChanged handler copies it.
		/// </summary>
		public CustomDatePickerValueSubtype CustomOption
		{
			get { return _customOption; }
			set { _customOption = value; }
		}

		#endregion

		#region Events

		private void DateSelectionDropDownControl_Load( object sender, EventArgs e )
		{
			// Picks the radio button from the current value. Any subtype other than CustomDate
			// shows as the custom option.
			if( _value.SelectionSubtype == CustomDatePickerValueSubtype.CustomDate )
			{
				this.selectFromCalendarRadioButton.Checked = true;
				this.monthCalendar1.SetDate( _value.CustomDate );
			}
			else
			{
				this.customOptionRadioButton.Checked = true;
			}

			// Set only after a radio button is checked above. The CheckedChanged handlers that
			// fire during Load then leave the loaded subtype alone; otherwise a preset subtype
			// other than CustomOption would be overwritten with CustomOption.
			_isInitialized = true;
		}

		private void customOptionRadioButton_CheckedChanged( object sender, EventArgs e )
		{
			if( this.customOptionRadioButton.Checked )
			{
				// The calendar stays disabled while a preset option is selected.
				this.monthCalendar1.Enabled = false;

				if( _isInitialized )
				{
					_value.SelectionSubtype = _customOption;
				}
			}
		}

		private void selectFromCalendarRadioButton_CheckedChanged( object sender, EventArgs e )
		{
			if( this.selectFromCalendarRadioButton.Checked )
			{
				this.monthCalendar1.Enabled = true;

				if( _isInitialized )
				{
					_value.SelectionSubtype = CustomDatePickerValueSubtype.CustomDate;
					// Checking the radio button raises no DateChanged, so the calendar's current
					// selection is copied here; a MaxSelectionCount of 1 makes SelectionStart the
					// single chosen day.
					_value.CustomDate = this.monthCalendar1.SelectionStart;
				}
			}
		}

		private void monthCalendar1_DateChanged( object sender, DateRangeEventArgs e )
		{
			if( _isInitialized && this.selectFromCalendarRadioButton.Checked )
			{
				_value.CustomDate = e.Start;
			}
		}

		#endregion

		#region Overrides

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Fields

		/// <summary>
		/// Stays false until the end of Load, so the SetDate call there does not write into _value.
		/// </summary>
		private bool _isInitialized;
		private IContainer components;
		private RadioButton customOptionRadioButton;
		private RadioButton selectFromCalendarRadioButton;
		private readonly CustomDatePickerValue _value = new CustomDatePickerValue();
		/// <summary>
		/// Used as the preset subtype until a caller sets CustomOption; it reaches Value only when
		/// the preset radio button is checked after Load.
		/// </summary>
		private CustomDatePickerValueSubtype _customOption = CustomDatePickerValueSubtype.StartOfHistory;
		private MonthCalendar monthCalendar1;
		
		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.customOptionRadioButton = new System.Windows.Forms.RadioButton();
			this.selectFromCalendarRadioButton = new System.Windows.Forms.RadioButton();
			this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
			this.SuspendLayout();
			// 
			// customOptionRadioButton
			// 
			this.customOptionRadioButton.AutoSize = true;
			this.customOptionRadioButton.Location = new System.Drawing.Point(9, 3);
			this.customOptionRadioButton.Name = "customOptionRadioButton";
			this.customOptionRadioButton.Size = new System.Drawing.Size(85, 17);
			this.customOptionRadioButton.TabIndex = 0;
			this.customOptionRadioButton.TabStop = true;
			this.customOptionRadioButton.Text = "radioButton1";
			this.customOptionRadioButton.UseVisualStyleBackColor = true;
			this.customOptionRadioButton.CheckedChanged += new System.EventHandler(this.customOptionRadioButton_CheckedChanged);
			// 
			// selectFromCalendarRadioButton
			// 
			this.selectFromCalendarRadioButton.AutoSize = true;
			this.selectFromCalendarRadioButton.Location = new System.Drawing.Point(9, 28);
			this.selectFromCalendarRadioButton.Name = "selectFromCalendarRadioButton";
			this.selectFromCalendarRadioButton.Size = new System.Drawing.Size(82, 17);
			this.selectFromCalendarRadioButton.TabIndex = 1;
			this.selectFromCalendarRadioButton.TabStop = true;
			this.selectFromCalendarRadioButton.Text = "Select date:";
			this.selectFromCalendarRadioButton.UseVisualStyleBackColor = true;
			this.selectFromCalendarRadioButton.CheckedChanged += new System.EventHandler(this.selectFromCalendarRadioButton_CheckedChanged);
			// 
			// monthCalendar1
			// 
			this.monthCalendar1.Location = new System.Drawing.Point(9, 50);
			this.monthCalendar1.MaxSelectionCount = 1;
			this.monthCalendar1.Name = "monthCalendar1";
			this.monthCalendar1.TabIndex = 2;
			this.monthCalendar1.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.monthCalendar1_DateChanged);
			// 
			// DateSelectionDropDownControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.monthCalendar1);
			this.Controls.Add(this.selectFromCalendarRadioButton);
			this.Controls.Add(this.customOptionRadioButton);
			this.Name = "DateSelectionDropDownControl";
			this.Size = new System.Drawing.Size(175, 214);
			this.Load += new System.EventHandler(this.DateSelectionDropDownControl_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		#endregion
	}
}

/*
 * Offers a choice between a GeneralFormater and a NumericFormater and shows the chosen formatter's
 * own tuning control in a panel. Init fills the combo box and selects the entry matching the given
 * formatter. Picking an entry, or a FormatterChange event from the current formatter, calls the
 * owning algorithm's OnAlgorithmChanged, which reads SelectedFormater back. InnerSelectedFormater
 * keeps a single FormatterChange subscription, on the current formatter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.GraphicEngine.Algorithms.StringFormaters ;

namespace Ralvatix.GraphicEngine.Algorithms
{
	public class AlgorithmBasicTransformStringAddedControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _labelHeader;
		private System.Windows.Forms.ComboBox _cbStringFormaters;
		private System.Windows.Forms.Panel _panelTunerControl;
		private System.ComponentModel.Container components = null;
		private AlgorithmBasicTransformString _algorithm;
		private GeneralFormater _selectedFormater;

		public AlgorithmBasicTransformStringAddedControl(AlgorithmBasicTransformString algorithm)
		{
			InitializeComponent();

			_algorithm = algorithm;
			this.BackColor = Color.Transparent ;
			_cbStringFormaters.SelectedIndexChanged += new EventHandler(_cbStringFormaters_SelectedIndexChanged);
		}

		/// <summary>
		/// Unsubscribes from the formatter and tells the algorithm to drop its reference to this
		/// control before releasing components.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				InnerSelectedFormater = null ;
				_algorithm.OnDisposeTuningControl();
				if (components != null) 
				{
					components.Dispose();
				}
				GC.SuppressFinalize(this) ;
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AlgorithmBasicTransformStringAddedControl));
			this.label1 = new System.Windows.Forms.Label();
			this._labelHeader = new System.Windows.Forms.Label();
			this._cbStringFormaters = new System.Windows.Forms.ComboBox();
			this._panelTunerControl = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// _labelHeader
			// 
			this._labelHeader.AccessibleDescription = resources.GetString("_labelHeader.AccessibleDescription");
			this._labelHeader.AccessibleName = resources.GetString("_labelHeader.AccessibleName");
			this._labelHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_labelHeader.Anchor")));
			this._labelHeader.AutoSize = ((bool)(resources.GetObject("_labelHeader.AutoSize")));
			this._labelHeader.BackColor = System.Drawing.Color.Transparent;
			this._labelHeader.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_labelHeader.Dock")));
			this._labelHeader.Enabled = ((bool)(resources.GetObject("_labelHeader.Enabled")));
			this._labelHeader.Font = ((System.Drawing.Font)(resources.GetObject("_labelHeader.Font")));
			this._labelHeader.Image = ((System.Drawing.Image)(resources.GetObject("_labelHeader.Image")));
			this._labelHeader.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_labelHeader.ImageAlign")));
			this._labelHeader.ImageIndex = ((int)(resources.GetObject("_labelHeader.ImageIndex")));
			this._labelHeader.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_labelHeader.ImeMode")));
			this._labelHeader.Location = ((System.Drawing.Point)(resources.GetObject("_labelHeader.Location")));
			this._labelHeader.Name = "_labelHeader";
			this._labelHeader.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_labelHeader.RightToLeft")));
			this._labelHeader.Size = ((System.Drawing.Size)(resources.GetObject("_labelHeader.Size")));
			this._labelHeader.TabIndex = ((int)(resources.GetObject("_labelHeader.TabIndex")));
			this._labelHeader.Text = resources.GetString("_labelHeader.Text");
			this._labelHeader.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("_labelHeader.TextAlign")));
			this._labelHeader.Visible = ((bool)(resources.GetObject("_labelHeader.Visible")));
			// 
			// _cbStringFormaters
			// 
			this._cbStringFormaters.AccessibleDescription = resources.GetString("_cbStringFormaters.AccessibleDescription");
			this._cbStringFormaters.AccessibleName = resources.GetString("_cbStringFormaters.AccessibleName");
			this._cbStringFormaters.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_cbStringFormaters.Anchor")));
			this._cbStringFormaters.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_cbStringFormaters.BackgroundImage")));
			this._cbStringFormaters.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_cbStringFormaters.Dock")));
			this._cbStringFormaters.Enabled = ((bool)(resources.GetObject("_cbStringFormaters.Enabled")));
			this._cbStringFormaters.Font = ((System.Drawing.Font)(resources.GetObject("_cbStringFormaters.Font")));
			this._cbStringFormaters.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_cbStringFormaters.ImeMode")));
			this._cbStringFormaters.IntegralHeight = ((bool)(resources.GetObject("_cbStringFormaters.IntegralHeight")));
			this._cbStringFormaters.ItemHeight = ((int)(resources.GetObject("_cbStringFormaters.ItemHeight")));
			this._cbStringFormaters.Location = ((System.Drawing.Point)(resources.GetObject("_cbStringFormaters.Location")));
			this._cbStringFormaters.MaxDropDownItems = ((int)(resources.GetObject("_cbStringFormaters.MaxDropDownItems")));
			this._cbStringFormaters.MaxLength = ((int)(resources.GetObject("_cbStringFormaters.MaxLength")));
			this._cbStringFormaters.Name = "_cbStringFormaters";
			this._cbStringFormaters.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_cbStringFormaters.RightToLeft")));
			this._cbStringFormaters.Size = ((System.Drawing.Size)(resources.GetObject("_cbStringFormaters.Size")));
			this._cbStringFormaters.TabIndex = ((int)(resources.GetObject("_cbStringFormaters.TabIndex")));
			this._cbStringFormaters.Text = resources.GetString("_cbStringFormaters.Text");
			this._cbStringFormaters.Visible = ((bool)(resources.GetObject("_cbStringFormaters.Visible")));
			// 
			// _panelTunerControl
			// 
			this._panelTunerControl.AccessibleDescription = resources.GetString("_panelTunerControl.AccessibleDescription");
			this._panelTunerControl.AccessibleName = resources.GetString("_panelTunerControl.AccessibleName");
			this._panelTunerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_panelTunerControl.Anchor")));
			this._panelTunerControl.AutoScroll = ((bool)(resources.GetObject("_panelTunerControl.AutoScroll")));
			this._panelTunerControl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("_panelTunerControl.AutoScrollMargin")));
			this._panelTunerControl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("_panelTunerControl.AutoScrollMinSize")));
			this._panelTunerControl.BackColor = System.Drawing.Color.Transparent;
			this._panelTunerControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_panelTunerControl.BackgroundImage")));
			this._panelTunerControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_panelTunerControl.Dock")));
			this._panelTunerControl.Enabled = ((bool)(resources.GetObject("_panelTunerControl.Enabled")));
			this._panelTunerControl.Font = ((System.Drawing.Font)(resources.GetObject("_panelTunerControl.Font")));
			this._panelTunerControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_panelTunerControl.ImeMode")));
			this._panelTunerControl.Location = ((System.Drawing.Point)(resources.GetObject("_panelTunerControl.Location")));
			this._panelTunerControl.Name = "_panelTunerControl";
			this._panelTunerControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_panelTunerControl.RightToLeft")));
			this._panelTunerControl.Size = ((System.Drawing.Size)(resources.GetObject("_panelTunerControl.Size")));
			this._panelTunerControl.TabIndex = ((int)(resources.GetObject("_panelTunerControl.TabIndex")));
			this._panelTunerControl.Text = resources.GetString("_panelTunerControl.Text");
			this._panelTunerControl.Visible = ((bool)(resources.GetObject("_panelTunerControl.Visible")));
			// 
			// AlgorithmBasicTransformStringAddedControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this._panelTunerControl);
			this.Controls.Add(this._cbStringFormaters);
			this.Controls.Add(this._labelHeader);
			this.Controls.Add(this.label1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "AlgorithmBasicTransformStringAddedControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion

		private void OnCommitComplete()
		{
			_algorithm.OnAlgorithmChanged() ;
		}

		private void _cbStringFormaters_SelectedIndexChanged(object sender, EventArgs e)
		{
			GeneralFormater selectedFormater = _cbStringFormaters.SelectedItem as GeneralFormater ;

			// Re-selecting the formatter already current causes no rebuild and no notification.
			if(InnerSelectedFormater == selectedFormater)
			{
				return ;
			}
			InnerSelectedFormater = selectedFormater ;
			// Disposing a child removes it from the panel's Controls, so the index stays at 0
			// until the panel is empty.
			for(int i = 0; i < _panelTunerControl.Controls.Count ; )
			{
				Control c = _panelTunerControl.Controls[i] ;
				if(c != null)
				{
					c.Dispose() ;
				}
				else
				{
					++i ;
				}
			}
			_panelTunerControl.Controls.Clear() ;
			selectedFormater.TuningControl.BackColor = Color.Transparent;
			selectedFormater.TuningControl.Location = new Point(0, 0);
			selectedFormater.TuningControl.Dock = DockStyle.Top;
			_panelTunerControl.Controls.Add(selectedFormater.TuningControl) ;
			OnCommitComplete() ;
		}

		private void _selectedFormater_FormaterChange(object sender, EventArgs e)
		{
			OnCommitComplete();
		}

		/// <summary>
		/// Throws on null. The combo always gets two entries, one per formatter type: the given
		/// formatter fills the slot of its exact type and the other slot gets a new default.
		/// Setting SelectedItem raises SelectedIndexChanged, which attaches the tuning control and
		/// notifies the algorithm unless that formatter is already current.
		/// </summary>
		public void Init(GeneralFormater inFormater)
		{
			if(inFormater == null)
			{
				throw new ArgumentNullException("inFormater" , Resources.Strings.ArgumentNull) ;
			}

			_cbStringFormaters.Items.Clear() ;
			if(inFormater.GetType() == typeof(GeneralFormater))
			{
				_cbStringFormaters.Items.Add(inFormater) ;
			}
			else
			{
				_cbStringFormaters.Items.Add(new GeneralFormater()) ;
			}
			if(inFormater.GetType() == typeof(NumericFormater))
			{
				_cbStringFormaters.Items.Add(inFormater) ;
			}
			else
			{
				_cbStringFormaters.Items.Add(new NumericFormater()) ;
			}
		
			foreach(GeneralFormater formater in _cbStringFormaters.Items)
			{
				if(inFormater.GetType() == formater.GetType())
				{
					_cbStringFormaters.SelectedItem = formater ;
				}
			}
			this.InnerSelectedFormater = inFormater ;
		}

		/// <summary>
		/// Moves the FormatterChange handler from the old formatter to the new one; assigning null
		/// only unsubscribes.
		/// </summary>
		private GeneralFormater InnerSelectedFormater
		{
			get
			{
				return _selectedFormater ;
			}
			set
			{
				if(_selectedFormater == value)
				{
					return ;
				}
				if(_selectedFormater != null)
				{
					_selectedFormater.FormatterChange -= new EventHandler(_selectedFormater_FormaterChange);
				}
				_selectedFormater = value ;
				if(_selectedFormater != null)
				{
					_selectedFormater.FormatterChange += new EventHandler(_selectedFormater_FormaterChange);
				}
			}
		}

		public GeneralFormater SelectedFormater
		{
			get
			{
				return _selectedFormater ;
			}
		}
	}

}

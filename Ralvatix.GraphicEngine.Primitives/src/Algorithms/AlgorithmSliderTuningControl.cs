/*
 * Panel holding a property grid that edits one SliderInfo at a time. Setting SelectedSliderInfo
 * subscribes the panel to that instance's NeedRefresh, so values the SliderInfo changes itself are
 * redrawn in the grid. Switching to another instance or disposing the panel removes that
 * subscription again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
	/// <summary>
	/// Summary description for AlgorithmSliderTuningControl.
	/// </summary>
	public class AlgorithmSliderTuningControl : Panel
	{
		#region Fiedls

		private System.Windows.Forms.PropertyGrid _propertyGrid;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The SliderInfo shown in the grid; the panel listens to its NeedRefresh for as long as it
		/// holds it.
		/// </summary>
		private SliderInfo _sliderInfo;

		#endregion //Fields

		#region Constructor
		public AlgorithmSliderTuningControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// NoSort lists properties in the order the type descriptor gives them rather than
			// alphabetically.
			_propertyGrid.PropertySort = PropertySort.NoSort;
			DockPadding.Left = -13;
			this.Height = 90;
		}
		#endregion //Constructor

		#region Event
		public event EventHandler CommitComplete;
		private void RaiseCommitComplete()
		{
			// The null check covers the case of no subscribers. Handlers receive a null sender
			// rather than this panel.
			if (CommitComplete != null)
				CommitComplete(null, EventArgs.Empty);
		}
		#endregion //Event

		#region Methods
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (_sliderInfo != null)
				{
					// Detached so the SliderInfo stops calling Refresh on a grid that has been
					// disposed and no longer keeps this panel reachable.
					_sliderInfo.NeedRefresh -= new EventHandler(this._sliderInfo_NeedRefresh);
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Ralvatix.GraphicEngine.Primitives.Algorithms.AlgorithmSliderTuningControl));
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// _propertyGrid
			// 
			this._propertyGrid.AccessibleDescription = resources.GetString("_propertyGrid.AccessibleDescription");
			this._propertyGrid.AccessibleName = resources.GetString("_propertyGrid.AccessibleName");
			this._propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_propertyGrid.Anchor")));
			this._propertyGrid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_propertyGrid.BackgroundImage")));
			this._propertyGrid.CommandsVisibleIfAvailable = true;
			this._propertyGrid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_propertyGrid.Dock")));
			this._propertyGrid.Enabled = ((bool)(resources.GetObject("_propertyGrid.Enabled")));
			this._propertyGrid.Font = ((System.Drawing.Font)(resources.GetObject("_propertyGrid.Font")));
			this._propertyGrid.HelpVisible = ((bool)(resources.GetObject("_propertyGrid.HelpVisible")));
			this._propertyGrid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_propertyGrid.ImeMode")));
			this._propertyGrid.LargeButtons = false;
			this._propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this._propertyGrid.Location = ((System.Drawing.Point)(resources.GetObject("_propertyGrid.Location")));
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_propertyGrid.RightToLeft")));
			this._propertyGrid.Size = ((System.Drawing.Size)(resources.GetObject("_propertyGrid.Size")));
			this._propertyGrid.TabIndex = ((int)(resources.GetObject("_propertyGrid.TabIndex")));
			this._propertyGrid.Text = resources.GetString("_propertyGrid.Text");
			this._propertyGrid.ToolbarVisible = false;
			this._propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this._propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this._propertyGrid.Visible = ((bool)(resources.GetObject("_propertyGrid.Visible")));
			// 
			// AlgorithmSliderTuningControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this._propertyGrid);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "AlgorithmSliderTuningControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion
		#endregion //Methods

		#region PublicMethods
		/// <summary>
		/// Refreshes the grid when SliderInfo raises NeedRefresh, so values it changes itself are
		/// shown.
		/// </summary>
		private void _sliderInfo_NeedRefresh(object sender, EventArgs e)
		{
			_propertyGrid.Refresh();
		}
	    #endregion //PublicMethods

		#region Properties
		public SliderInfo SelectedSliderInfo
		{
			get { return _sliderInfo; }
			set
			{
				// value must not be null, because the NeedRefresh subscription below would throw.
				// The old instance is detached first so it stops refreshing this grid.
				if (_sliderInfo == value)
					return;
				if (_sliderInfo != null)
				{
					_sliderInfo.NeedRefresh -= new EventHandler(this._sliderInfo_NeedRefresh);
				}
				_sliderInfo = value;
				_sliderInfo.NeedRefresh += new EventHandler(this._sliderInfo_NeedRefresh);
				// The grid is given a wrapper, not the SliderInfo itself, so converters that need
				// the SliderInfo, such as SliderAlignTypeConverter, must unwrap context.Instance.
				_propertyGrid.SelectedObject = new CustomTypeDescriptorWrapper(_sliderInfo);
			}
		}

		#endregion//Properties
	}
}

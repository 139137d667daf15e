/*
 * Shows one chart pen as a legend entry: its name with unit, a visibility check box, line and fill
 * colour swatches, and the light-pen time and value readout. It also lets the user change the pen
 * through a context menu and buttons. The constructor wires the menu and subscribes to the pen's
 * PropertyChanged, so each property change reruns RefreshLegend and the display follows the model;
 * Dispose removes that subscription. Commands that change visibility for every pen of the owner
 * are grouped into one undo transaction when one can be created. Clicking the control selects the
 * pen through the ISelectionService taken from ServiceProvider.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using Pen = Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Pen;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    public sealed partial class PenLegendControl : UserControl
    {
        #region constants

        /// <summary>
        /// Compared with the message's WParam in WndProc; a match selects the pen before the
        /// message is processed.
        /// </summary>
        private const Int32 WM_LBUTTONDOWN = 0x201;

        #endregion

        #region fields
        private readonly Pen _pen;
        /// <summary>
        /// One settings service per control, used by both the property button and the Properties
        /// menu item.
        /// </summary>
        private readonly ITrendPropertiesService _trendService = new TrendPropertiesService();
        #endregion

        #region properties

        public Pen Pen
        {
            get
            {
                return _pen;
            }
        }

        /// <summary>
        /// Supplies ISelectionService to OnFocusEnter, which calls it without a null check, so it
        /// has to be assigned before the user clicks the control.
        /// </summary>
        public IServiceProvider ServiceProvider { get; set; }

        #endregion

        #region ctor, dtor

        public PenLegendControl(Pen pen)
        {
            // The pen is validated before InitializeComponent, so a null pen fails before any
            // child controls are created.
            Constraints.ParameterNotNull(pen, "pen");
            InitializeComponent();

            Tools.Renderer.SetContextMenuStripRenderer(_contextMenu);
            // Assigning ContextMenuStrip makes a right click anywhere on the control open
            // _contextMenu.
            ContextMenuStrip = _contextMenu;

            InitContextMenu();
            _contextMenu.Opening += OnContextMenuOpening;

            _lightPenTime.Text = String.Empty;
            _lightPenValue.Text = String.Empty;
            _toolTip.SetToolTip(_lightPenValue, Strings.DataValue);
            _toolTip.SetToolTip(_lightPenTime, Strings.TimeValue);
            _toolTip.SetToolTip(_buttonProperty, Strings.PropertiesBtn_Tooltip);
            _toolTip.SetToolTip(_colorFill, Strings.Limit_Name_FillingColor);
            _toolTip.SetToolTip(_colorLine, Strings.Limit_Name_LineColor);


            // Only trend and alarm pens get an icon on the property button; other pen kinds leave
            // it blank.
            _pen = pen;
            if (_pen is PenTrend)
            {
                _buttonProperty.Image = Resources.LR.GetIcon("TrendPens.ico").ToBitmap();
            }
            else if (_pen is PenAlarm)
            {
                _buttonProperty.Image = Resources.LR.GetIcon("AlarmPens.ico").ToBitmap();
            }

            // The legend text is not filled here; OnLoad does the first RefreshLegend, and later
            // refreshes come from this subscription.
            _pen.PropertyChanged += OnPenPropertyChanged;
        }

        protected override void Dispose(Boolean disposing)
        {
            if(disposing && (components != null))
            {
                // Unsubscribing drops the pen's reference back to this control, so a disposed
                // legend no longer reacts to pen changes.
                _pen.PropertyChanged -= OnPenPropertyChanged;

                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitContextMenu()
        {
            _contextMenu_ShowAllPens.Text = Strings.ShowAllPens;
            _contextMenu_ShowAllPens.Click += OnShowAllPensClick;

            _contextMenu_ShowOnlyThisPen.Text = Strings.VisibleOnlyThisPen;
            _contextMenu_ShowOnlyThisPen.Click +=OnShowOnlyThisPenClick;

            _contextMenu_InvertVisiblePens.Text = Strings.InvertVisibilityPens;
            _contextMenu_InvertVisiblePens.Click += OnInvertVisiblePensClick;

            _contextMenu_Filling.Text = Strings.OnOffFillingPen;
            _contextMenu_Filling.Click += OnFillingClick;

            _contextMenu_VisibleDotes.Text = Strings.OnOffDotes;
            _contextMenu_VisibleDotes.Click += OnVisibleDotesClick;

            _contextMenu_VisibleLabels.Text = Strings.OnOffLabels;
            _contextMenu_VisibleLabels.Click += OnVisibleLabelsClick;

            _contextMenu_GoToTime.Text = Strings.GoToTime;
            _contextMenu_GoToTime.Click += OnGoToTimeClick;

            _contextMenu_Props.Text = Strings.Properties;
            _contextMenu_Props.Image = Resources.LR.GetIcon("Properties.ico").ToBitmap();
            _contextMenu_Props.Click += OnContextMenuPropsClick;

            _contextMenu_AddAlarmPen.Text = Strings.AddAlarmPen;
            _contextMenu_AddAlarmPen.Click += OnAddAlarmPenClick;
        }

        #endregion

        #region methods

        /// <summary>
        /// Builds the caption from VisibleNameValue, falling back to Name, then appends the unit.
        /// For example, an empty visible name, Name "T1" and unit "bar" give "T1, bar". Setting
        /// Checked raises CheckedChanged, which writes the same value back to _pen.Visible.
        /// </summary>
        private void RefreshLegend()
        {
            String name;
            if(!String.IsNullOrEmpty(_pen.VisibleNameValue))
            {
                name = _pen.VisibleNameValue;
            }
            else
            {
                name = _pen.Name;
            }
            if(!String.IsNullOrEmpty(_pen.UnitValue))
            {
                name = name + ", " + _pen.UnitValue;
            }

            _penNameCheckBox.Text = name;
            _penNameCheckBox.Checked = _pen.Visible;
            _colorLine.ForeColor = _pen.Owner.GridFillingColor;
            _colorFill.ForeColor = _pen.Owner.GridFillingColor;

            // Only trend pens recolour the swatches; when filling is off, the fill swatch takes
            // the Control colour so it looks empty. Alarm pens keep whatever back colours the
            // swatches already have.
            if(_pen is PenTrend)
            {
                PenTrend trend = _pen as PenTrend;
                _colorLine.BackColor = trend.LineColor;
                _colorFill.BackColor = trend.ShowFilling ? trend.FillingColor : SystemColors.Control;
            }
        }

        /// <summary>
        /// value must not be null because Equals is called on it. A value equal to the text form of
        /// Double.NaN is shown as the NoData string. The tooltips repeat the full text because the
        /// labels may cut it off.
        /// </summary>
        public void UpdateLightPenInfo(DateTime dateTime, String value)
        {
            _lightPenTime.Text = $"{dateTime}";
            _lightPenValue.Text = value.Equals($"{Double.NaN}")
                                    ? Strings.NoData
                                    : value;
            _toolTip.SetToolTip(_lightPenValue, _lightPenValue.Text);
            _toolTip.SetToolTip(_lightPenTime, _lightPenTime.Text);
        }

        /// <summary>
        /// Only the label texts are cleared; the tooltips keep the last time and value.
        /// </summary>
        public void ClearLightPenInfo()
        {
            _lightPenTime.Text = string.Empty;
            _lightPenValue.Text = string.Empty;
        }

        protected override void WndProc(ref Message m)
        {
            if(m.WParam == (IntPtr) WM_LBUTTONDOWN)
            {
                OnFocusEnter();
            }
            base.WndProc(ref m);
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Runs each time the menu opens, so items are shown or checked again every time. The whole
        /// menu is disabled for read-only pens. Alarm pens hide the trend-only items, plus Add
        /// Alarm Pen and its separator. Trend pens reload the check marks from the model.
        /// </summary>
        private void OnContextMenuOpening(Object sender, CancelEventArgs e)
        {
            _contextMenu.Enabled = !_pen.IsReadOnly;

            if(_pen is PenAlarm)
            {
                _contextMenu_Filling.Visible = false;
                _contextMenu_VisibleDotes.Visible = false;
                _contextMenu_VisibleLabels.Visible = false;
                _contextMenu_AddAlarmPen.Visible = _toolStripSeparator1.Visible = false;
                return;
            }

            if(_pen is PenTrend)
            {
                PenTrend pen = _pen as PenTrend;
                _contextMenu_Filling.Checked = pen.ShowFilling;
                _contextMenu_VisibleDotes.Checked = pen.PointStyle.ShowDotes;
                _contextMenu_VisibleLabels.Checked = pen.PointStyle.ShowValue;
                _contextMenu_AddAlarmPen.Visible = _toolStripSeparator1.Visible = true;
            }
        }

        private void OnContextMenuPropsClick(Object sender, EventArgs e)
        {
            _trendService.ShowSettings(_pen);
        }

        private void OnAddAlarmPenClick(object sender, EventArgs e)
        {
            // The cast holds because the Add Alarm Pen item is shown only for trend pens in
            // OnContextMenuOpening.
            var alarmPen = new PenAlarm((PenTrend)_pen);
            _pen.Owner.Pens.Add(alarmPen);
        }

        private void OnShowAllPensClick(Object sender, EventArgs e)
        {
            // The visibility changes are applied in every case; the transaction is committed only
            // when Create returned one.
            using(var ts = TransactionSequence.Create(UndoPolicy.Current, Strings.Limit_Name_Visible))
            {
                foreach(var pen in _pen.Owner.Pens)
                {
                    pen.Visible = true;
                }

                if(ts != null)
                {
                    ts.Commit();
                }
            }
        }

        private void OnShowOnlyThisPenClick(Object sender, EventArgs e)
        {
            using(var ts = TransactionSequence.Create(UndoPolicy.Current, Strings.Limit_Name_Visible))
            {
                foreach(var pen in _pen.Owner.Pens)
                {
                    // With pens A, B and C and this legend bound to B, the result is A hidden, B
                    // shown and C hidden.
                    pen.Visible = pen.Equals(_pen);
                }

                if(ts != null)
                {
                    ts.Commit();
                }
            }
        }

        private void OnInvertVisiblePensClick(Object sender, EventArgs e)
        {
            using(var ts = TransactionSequence.Create(UndoPolicy.Current, Strings.Limit_Name_Visible))
            {
                foreach(var pen in _pen.Owner.Pens)
                {
                    // Each pen flips on its own, so two of three visible pens become hidden and
                    // the hidden one becomes visible.
                    pen.Visible = !pen.Visible;
                }

                if(ts != null)
                {
                    ts.Commit();
                }
            }
        }

        private void OnFillingClick(Object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked when Click fires, so the item holds the new
            // state to copy into the pen.
            ToolStripMenuItem senderMenu = (ToolStripMenuItem) sender;

            if(_pen is PenTrend)
            {
                (_pen as PenTrend).ShowFilling = senderMenu.Checked;
            }
        }

        private void OnVisibleDotesClick(Object sender, EventArgs e)
        {
            ToolStripMenuItem senderMenu = (ToolStripMenuItem) sender;
            if(_pen is PenTrend)
            {
                (_pen as PenTrend).PointStyle.ShowDotes = senderMenu.Checked;
            }
        }

        private void OnVisibleLabelsClick(Object sender, EventArgs e)
        {
            ToolStripMenuItem senderMenu = (ToolStripMenuItem) sender;

            if(_pen is PenTrend)
            {
                (_pen as PenTrend).PointStyle.ShowValue = senderMenu.Checked;
            }
        }

        private void OnGoToTimeClick(Object sender, EventArgs e)
        {
            // The dialog starts at the current UTC time. The start mode is switched to Customize
            // before StartTime is set, and nothing changes unless the user confirms with OK.
            using(GoToTimeForm form = new GoToTimeForm(DateTime.UtcNow))
            {
                form.ShowDialog(this);
                if(form.DialogResult != DialogResult.OK) return;
                _pen.DrawingTime.DrawingStartMode = DrawingStartTimeMode.Customize;
                _pen.DrawingTime.StartTime = form.Time;
            }
        }

        #endregion

        #region event handlers

        protected override void OnLoad(EventArgs e)
        {
            // The first refresh happens here, after the base load, because the constructor does
            // not fill the legend.
            base.OnLoad(e);
            RefreshLegend();
        }

        private void OnPenPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            RefreshLegend();
        }

        private void OnButton_Click(Object sender, EventArgs e)
        {
            if(_pen.IsReadOnly) { return; }

            _trendService.ShowSettings(_pen);
        }

        /// <summary>
        /// When no fill colour is set yet, one is derived from the line colour with alpha 100 of
        /// 255, so a red line gives a translucent red fill. ShowFilling is then toggled.
        /// </summary>
        private void OnColorFillClick(Object sender, EventArgs e)
        {
            if(_pen.IsReadOnly) { return; }
            if(!(_pen is PenTrend)) { return; }

            PenTrend pen = _pen as PenTrend;

            if(pen.FillingColor == Color.Empty)
            {
                pen.FillingColor = Color.FromArgb(100, pen.LineColor);
            }

            pen.ShowFilling = !pen.ShowFilling;
        }

        /// <summary>
        /// The line swatch toggles the pen's visibility rather than choosing a colour.
        /// </summary>
        private void OnColorLineClick(Object sender, EventArgs e)
        {
            if(_pen.IsReadOnly) { return; }

            _pen.Visible = !_pen.Visible;
        }

        /// <summary>
        /// This also runs when RefreshLegend sets Checked, and in that case it writes back the
        /// value the pen already has.
        /// </summary>
        private void OnCheckedChenged(Object sender, EventArgs e)
        {
            _pen.Visible = _penNameCheckBox.Checked;
        }

        /// <summary>
        /// AutoCheck is off, so the check box toggles only here on a left mouse down; the change
        /// then reaches the pen through CheckedChanged.
        /// </summary>
        private void OnPenCheck_MouseDown(Object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
            {
                _penNameCheckBox.Checked = !_penNameCheckBox.Checked;
            }
        }

        private void OnClick(Object sender, EventArgs e)
        {
            OnFocusEnter();
        }

        private void OnFocusEnter()
        {
            // Selecting the pen depends on a host that provides ISelectionService; if none is
            // found, nothing is selected.
            var selectionService = (ISelectionService) ServiceProvider.GetService(typeof (ISelectionService));
            if(selectionService != null)
            {
                selectionService.Select(_pen);
            }
        }

        #endregion
    }
}

/*
 * A tool strip for one chart area that turns button clicks, drop-down choices and the date picker
 * into calls on an IAnaliticalTrendToolbar service. Each item handler goes through Call or checks
 * the service itself, so a toolbar with no service ignores input. Assigning ToolbarService moves
 * the UpdateEvent, ProjectStarted and ProjectStopped subscriptions from the old service to the new
 * one and then refreshes the toolbar. Each of those events runs UpdateState, which sets the
 * enabled, checked and text values of the items from the service and its trend. Dispose removes
 * the subscriptions held on the current service.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    /// <summary>
    /// Tool bar of one chart area: moves through time, goes to a time, sets the time window and
    /// the value bounds, switches the light pen and zooming, synchronises the areas, selects the
    /// settings group and prints. Every action is handed to <see cref="ToolbarService"/>.
    /// </summary>
    public class AnaliticalTrendToolbar : ToolStrip
    {
        /// <summary>
        /// Null until ToolbarService is set. While it is null, clicks do nothing and UpdateState
        /// disables the navigation and mode items.
        /// </summary>
        private IAnaliticalTrendToolbar _service;
        private readonly ToolStripButton _stepToBackEnd = new ToolStripButton("|<");
        private readonly ToolStripButton _stepPageToBack = new ToolStripButton("<<");
        private readonly ToolStripButton _stepToBack = new ToolStripButton("<");
        private readonly ToolStripDateTimePicker _time = new ToolStripDateTimePicker();
        private readonly ToolStripButton _stepToForward = new ToolStripButton(">");
        private readonly ToolStripButton _stepPageToForward = new ToolStripButton(">>");
        private readonly ToolStripButton _stepToForwardEnd = new ToolStripButton(">|");
        private readonly ToolStripButton _timeWindow = new ToolStripButton();
        /// <summary>
        /// With CheckOnClick the button flips Checked before Click is raised, so the handlers below
        /// pass the new state to the service.
        /// </summary>
        private readonly ToolStripButton _autoBounds = new ToolStripButton { CheckOnClick = true };
        private readonly ToolStripButton _lightPen = new ToolStripButton { CheckOnClick = true };
        private readonly ToolStripButton _zooming = new ToolStripButton { CheckOnClick = true };
        private readonly ToolStripDropDownButton _synchronize = new ToolStripDropDownButton();
        private readonly ToolStripButton _properties = new ToolStripButton();
        private readonly ToolStripDropDownButton _print = new ToolStripDropDownButton();

        public AnaliticalTrendToolbar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            SettingsGroupsTSDDButton = new ToolStripDropDownButton(Strings.SettingsGroups_Name);

            _time.DateTimePicker.Format = DateTimePickerFormat.Custom;
            _time.DateTimePicker.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            _time.DateTimePicker.Width = 140;
            // CloseUp is raised when the drop-down calendar closes. Editing the date text alone
            // does not move the chart.
            _time.DateTimePicker.CloseUp += (sender, e) => Call(s => s.GoToTime(_time.DateTimePicker.Value));

            _stepToBackEnd.Click += (sender, e) => Call(s => s.StepToBackEnd());
            _stepPageToBack.Click += (sender, e) => Call(s => s.StepPageToBack());
            _stepToBack.Click += (sender, e) => Call(s => s.StepToBack());
            _stepToForward.Click += (sender, e) => Call(s => s.StepToForward());
            _stepPageToForward.Click += (sender, e) => Call(s => s.StepPageToForward());
            _stepToForwardEnd.Click += (sender, e) => Call(s => s.StepToForwardEnd());
            _timeWindow.Click += OnTimeWindowClick;
            _autoBounds.Text = Strings.LimitKind_Automatic;
            _autoBounds.Click += (sender, e) => Call(s => s.SetAutoBounds(_autoBounds.Checked));
            _lightPen.Text = Strings.Trend_Name_LightPenEnable;
            _lightPen.Click += (sender, e) => Call(s => s.SetLightPen(_lightPen.Checked));
            _zooming.Text = Strings.Trend_Name_LightPenZoom;
            _zooming.Click += (sender, e) => Call(s => s.SetZooming(_zooming.Checked));
            _synchronize.Text = Strings.Synchronize;
            foreach (SynchronizeType type in Enum.GetValues(typeof(SynchronizeType)))
            {
                // The copy gives each closure its own variable, so each drop-down item passes its
                // own enum value rather than one shared loop value.
                SynchronizeType value = type;
                _synchronize.DropDownItems.Add(TypeUtilities.GetEnumValueDisplayName(value, typeof(SynchronizeType)), null, (sender, e) => Call(s => s.Synchronize(value)));
            }
            // ToBitmap makes a new bitmap from the icon, and the button keeps that bitmap as its
            // image.
            _properties.Image = LR.GetIcon("Properties.ico").ToBitmap();
            _properties.Click += (sender, e) => Call(s => s.ShowProperties());
            _print.Image = LR.GetIcon("printer.ico").ToBitmap();
            _print.DropDownItems.Add(Strings.Print, null, (sender, e) => Call(s => s.Print()));
            _print.DropDownItems.Add(Strings.PrintPreview, null, (sender, e) => Call(s => s.PreviewDialog()));
            _print.DropDownItems.Add(Strings.PageSetup, null, (sender, e) => Call(s => s.PageSetting()));
            _print.DropDownItems.Add(Strings.SaveImage, null, (sender, e) => Call(s => s.SaveImage()));

            // This array sets the visual order from left to right. UpdateState refers to the items
            // by field, not by position, so reordering does not change which items it enables.
            Items.AddRange(new ToolStripItem[]
                {
                    _stepToBackEnd, _stepPageToBack, _stepToBack, _time, _stepToForward, _stepPageToForward, _stepToForwardEnd,
                    new ToolStripSeparator(), _timeWindow, _autoBounds, _lightPen, _zooming, _synchronize,
                    new ToolStripSeparator(), SettingsGroupsTSDDButton, _properties, _print
                });
        }

        /// <summary>
        /// The settings groups of the chart; the owner fills it and handles the clicks.
        /// </summary>
        public ToolStripDropDownButton SettingsGroupsTSDDButton { get; private set; }

        /// <summary>
        /// The chart area the buttons act on; its UpdateEvent, ProjectStarted and ProjectStopped refresh the buttons.
        /// </summary>
        public IAnaliticalTrendToolbar ToolbarService
        {
            get { return _service; }
            set
            {
                // The old service is unsubscribed first; otherwise its events would keep
                // refreshing this toolbar and keep it reachable from that service.
                if (_service != null)
                    Unadvise();
                _service = value;
                if (_service != null)
                {
                    _service.UpdateEvent += OnServiceUpdate;
                    _service.ProjectStarted += OnServiceUpdate;
                    _service.ProjectStopped += OnServiceUpdate;
                }
                // The refresh also runs when the value is null, so the items are disabled as soon
                // as the toolbar is detached.
                UpdateState();
            }
        }

        private void Unadvise()
        {
            _service.UpdateEvent -= OnServiceUpdate;
            _service.ProjectStarted -= OnServiceUpdate;
            _service.ProjectStopped -= OnServiceUpdate;
        }

        /// <summary>
        /// This is the single null check for the click handlers, so a click made while no service
        /// is attached does nothing.
        /// </summary>
        private void Call(Action<IAnaliticalTrendToolbar> action)
        {
            if (_service != null)
                action(_service);
        }

        private void OnTimeWindowClick(object sender, EventArgs e)
        {
            if (_service == null)
                return;
            // The form starts from the current window. Only OK applies form.Timewindow, and any
            // other result leaves the service unchanged.
            using (var form = new TimeWindowForm(_service.GetTimeWindow()))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    _service.SetTimeWindow(form.Timewindow);
            }
        }

        private void OnServiceUpdate(object sender, EventArgs e)
        {
            UpdateState();
        }

        /// <summary>
        /// The buttons work only outside design mode; navigation in time belongs to the light pen, without which the chart
        /// follows the clock (ChartManager.CanTimerRefresh). The rest follows the trend's settings.
        /// </summary>
        private void UpdateState()
        {
            bool running = _service != null && !_service.IsDesignMode();
            Trend trend = _service == null ? null : _service.Trend;
            // Navigation needs a running service, a trend and LightPenEnable. For example, at run
            // time with the light pen off, these seven items are disabled, while the light pen,
            // zoom and synchronize items in the next loop stay enabled.
            foreach (ToolStripItem item in new ToolStripItem[] { _stepToBackEnd, _stepPageToBack, _stepToBack, _time, _stepToForward, _stepPageToForward, _stepToForwardEnd })
                item.Enabled = running && trend != null && trend.LightPenEnable;
            foreach (ToolStripItem item in new ToolStripItem[] { _lightPen, _zooming, _synchronize })
                item.Enabled = running;
            // Without a service the text and checked flags keep their last values, and only the
            // enabled states set above change.
            if (_service == null)
                return;
            _timeWindow.Text = _service.GetTimeWindowText();
            if (trend != null)
            {
                // The checked states are copied back from the trend, so a click that the service
                // does not apply to the trend is undone on the next refresh.
                _autoBounds.Checked = trend.LimitMode == LimitMode.Automatic;
                _lightPen.Checked = trend.LightPenEnable;
                _zooming.Checked = trend.LightPenZoom;
            }
            if (running)
            {
                DateTime time = _service.GetTime();
                // DateTimePicker.Value throws when set outside MinDate to MaxDate. An out-of-range
                // time therefore leaves the picker showing its previous value.
                if (time >= _time.DateTimePicker.MinDate && time <= _time.DateTimePicker.MaxDate)
                    _time.DateTimePicker.Value = time;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the event subscriptions are removed here; the service itself is not disposed.
            if (disposing && _service != null)
                Unadvise();
            base.Dispose(disposing);
        }
    }
}

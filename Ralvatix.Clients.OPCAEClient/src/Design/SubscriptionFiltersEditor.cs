/*
 * A WinForms control for editing a SubscriptionFilter: three check boxes map to bits in the
 * EventTypes mask, and two spin boxes hold the low and high severity. GetFilter reads the controls
 * into a new filter, and SetFilter and SetDefaults write values back into the controls. Each
 * control's change handler raises FiltersChanged, so filling the controls in code can raise that
 * event several times.
 */
using Ralvatix.Clients.OPCAEClient.AEAPI;

namespace Ralvatix.Clients.OPCAEClient.Design
{
    public partial class SubscriptionFiltersEditor
        : System.Windows.Forms.UserControl
    {
        #region Private Constants
        /// <summary>
        /// Bit flags combined into SubscriptionFilter.EventTypes. AllEventTypes sets the low 16
        /// bits, which includes all three flags.
        /// </summary>
        private const int SimpleEventType = 1;
        private const int TrackingEventType = 2;
        private const int ConditionEventType = 4;
        private const int AllEventTypes = 0xFFFF;
        #endregion

        #region Constructors
        public SubscriptionFiltersEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods
        public void SetDefaults()
        {
            // Each assignment that changes a value fires that control's change handler, which
            // raises FiltersChanged.
            SimpleEventCHK.Checked = true;
            TrackingEventsCHK.Checked = true;
            ConditionEventsCHK.Checked = true;
            HighSeverityCTRL.Value = 1000;
            LowSeverityCTRL.Value = 1;
        }

        public SubscriptionFilter GetFilter()
        {
            SubscriptionFilter filter = new SubscriptionFilter();
            // Starts from an empty mask and ORs in one bit per checked box; for example, Simple
            // and Condition checked gives 1 | 4 = 5.
            filter.EventTypes = 0;

            if (SimpleEventCHK.Checked) filter.EventTypes |= SimpleEventType;
            if (TrackingEventsCHK.Checked) filter.EventTypes |= TrackingEventType;
            if (ConditionEventsCHK.Checked) filter.EventTypes |= ConditionEventType;

            // The spin boxes allow 1 to 1000 in steps of whole numbers, so the decimal-to-int cast
            // keeps the value as shown.
            filter.HighSeverity = (int)HighSeverityCTRL.Value;
            filter.LowSeverity = (int)LowSeverityCTRL.Value;

            return filter;
        }

        public void SetFilter(SubscriptionFilter filter)
        {
            // A null filter resets the controls to their defaults rather than failing.
            if (filter == null)
            {
                SetDefaults();
                return;
            }

            // Each box is checked when its bit is set, so a mask of 0xFFFF checks all three and
            // bits outside 1, 2 and 4 are ignored.
            SimpleEventCHK.Checked = ((filter.EventTypes & SimpleEventType) != 0);
            TrackingEventsCHK.Checked = ((filter.EventTypes & TrackingEventType) != 0);
            ConditionEventsCHK.Checked = ((filter.EventTypes & ConditionEventType) != 0);

	        // NumericUpDown.Value throws ArgumentOutOfRangeException for values outside 1 to 1000,
	        // so a filter with severities outside that range cannot be shown.
	        HighSeverityCTRL.Value = filter.HighSeverity;
	        LowSeverityCTRL.Value = filter.LowSeverity;
        }

        public object Create()
        {
            SubscriptionFilter filter = new SubscriptionFilter();
            // Only EventTypes is set, so the severities keep whatever defaults SubscriptionFilter
            // gives them.
            filter.EventTypes = AllEventTypes;

            return filter;
        }
        #endregion

        #region Public Events
        public event System.EventHandler FiltersChanged;
        #endregion

        #region Event Handlers
        private void SimpleEventCHK_CheckedChanged(object sender, System.EventArgs e)
        {
            // The sender passed on is the control that changed, not this editor.
            if (FiltersChanged != null) FiltersChanged(sender, e);
        }

        private void TrackingEventsCHK_CheckedChanged(object sender, System.EventArgs e)
        {
            if (FiltersChanged != null) FiltersChanged(sender, e);
        }

        private void ConditionEventsCHK_CheckedChanged(object sender, System.EventArgs e)
        {
            if (FiltersChanged != null) FiltersChanged(sender, e);
        }

        private void HighSeverityCTRL_ValueChanged(object sender, System.EventArgs e)
        {
            if (FiltersChanged != null) FiltersChanged(sender, e);
        }

        private void LowSeverityCTRL_ValueChanged(object sender, System.EventArgs e)
        {
            if (FiltersChanged != null) FiltersChanged(sender, e);
        }
        #endregion
    }
}

/*
 * A WinForms control for editing a SubscriptionState: the name, active flag, buffer time,
 * keep-alive and maximum size. GetState reads the controls into a new state object, and SetState
 * or SetDefaults fill the controls from one. Every control's change handler raises StateChanged,
 * so filling the controls in code can raise the event once for each value that changes.
 */
using Ralvatix.Clients.OPCAEClient.AEAPI;

namespace Ralvatix.Clients.OPCAEClient.Design
{
    public partial class SubscriptionStateEditor : System.Windows.Forms.UserControl
    {
        #region Constructors
        public SubscriptionStateEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods
        public void SetDefaults()
        {
            // Setting a TextBox's Text to null leaves it empty, so GetState then returns an empty
            // string for the name, not null.
            nameTB.Text = null;
            activeCB.Checked = true;
            bufferTimeCTRL.Value = 1000;
            keepAliveCTRL.Value = 0;
            maxSizeCTRL.Value   = 0;
        }

        public SubscriptionState GetState()
        {
            SubscriptionState state = new SubscriptionState();
            
            state.Name       = nameTB.Text;
            state.Active     = activeCB.Checked;
            // The designer limits buffer time and keep-alive to 1,000,000,000 and max size to
            // 100,000, so the casts to int do not overflow.
            state.BufferTime = (int)bufferTimeCTRL.Value;
            state.KeepAlive  = (int)keepAliveCTRL.Value;
            state.MaxSize    = (int)maxSizeCTRL.Value;

            return state;
        }

        public void SetState(SubscriptionState value)
        {
            // A null state resets the controls to their defaults instead of clearing them one by
            // one.
            if (value != null)
            {
                SubscriptionState state = value;


                nameTB.Text             = state.Name;
                activeCB.Checked        = state.Active;
                // A value outside a control's Minimum to Maximum range makes NumericUpDown.Value
                // throw ArgumentOutOfRangeException.
                bufferTimeCTRL.Value    = state.BufferTime;
                keepAliveCTRL.Value     = state.KeepAlive;
                maxSizeCTRL.Value       = state.MaxSize;
            }
            else
            {
                SetDefaults();
            }
        }

        public SubscriptionState Create()
        {
            SubscriptionState state = new SubscriptionState();

            // Only BufferTime is set, to match SetDefaults; the other fields keep the
            // SubscriptionState defaults.
            state.BufferTime = 1000;

            return state;
        }

        public void SetName(string name)
        {
            // Changing the text fires nameTB_TextChanged, which raises StateChanged.
            nameTB.Text = name;
        }
        #endregion

        #region Public Events
        public event System.EventHandler StateChanged;
        #endregion

        #region Event Handlers
        private void toolTip1_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
        {
        }

        private void nameTB_TextChanged(object sender, System.EventArgs e)
        {
            // Passes on the changed control as the sender, not this editor.
            if (StateChanged != null) StateChanged(sender, e);
        }

        private void activeCB_CheckedChanged(object sender, System.EventArgs e)
        {
            if (StateChanged != null) StateChanged(sender, e);
        }

        private void bufferTimeCTRL_ValueChanged(object sender, System.EventArgs e)
        {
            if (StateChanged != null) StateChanged(sender, e);
        }

        private void keepAliveCTRL_ValueChanged(object sender, System.EventArgs e)
        {
            if (StateChanged != null) StateChanged(sender, e);
        }

        private void maxSizeCTRL_ValueChanged(object sender, System.EventArgs e)
        {
            if (StateChanged != null) StateChanged(sender, e);
        }
        #endregion
    }
}

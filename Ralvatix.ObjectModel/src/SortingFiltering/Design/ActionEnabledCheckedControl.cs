/*
 * Edits an ICheckedWithActionState through a check box and two radio buttons. The check box
 * mirrors Active and enables or disables both radios, and the first radio stands for Checked being
 * true. The public constructor loads the current values into the controls, and the check box
 * handler keeps the radios' enabled state in step. SaveChanges writes both values back and then
 * raises ValidatedStateChanged. IsValid is always true, and its setter does nothing.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    public partial class ActionEnabledCheckedControl : UserControl, Ralvatix.Tools.SortFilterSelect.ISaveChanges
    {
        private readonly ICheckedWithActionState _actionProperties;

        protected ActionEnabledCheckedControl()
        {
            InitializeComponent();
        }
        
        public ActionEnabledCheckedControl(
            ICheckedWithActionState actionInterface,
            string checkBoxText,
            string firstText, string secondText)
            : this()
        {
            Constraints.ParameterNotNull(actionInterface, "actionInterface");
            Constraints.ParameterNotNullOrEmpty(checkBoxText, "checkBoxText");
            Constraints.ParameterNotNullOrEmpty(firstText, "firstText");
            Constraints.ParameterNotNullOrEmpty(secondText, "secondText");

            _actionProperties = actionInterface;

            _enableCheck.Text = checkBoxText;
            _validRbtn.Text = firstText;
            _invalidRbtn.Text = secondText;

            _enableCheck.Checked = actionInterface.Active;
            // Called directly because CheckedChanged fires only on a change. When Active is false
            // the check box keeps its unchecked default and no event is raised, so without this
            // call the radios would stay enabled.
            SetNewStateForControl(_enableCheck.Checked);
            if (_actionProperties.Checked)
            {
                _validRbtn.Checked = true;
            }
            else
            {
                _invalidRbtn.Checked = true;
            }
        }

        public void SaveChanges()
        {
            _actionProperties.Active = _enableCheck.Checked;
            // The radio value is saved even when the check box is cleared and the radios are
            // disabled.
            _actionProperties.Checked = _validRbtn.Checked;

            var handler = ValidatedStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public bool IsValid
        {
            get { return true; }
            set { }
        }

        public event EventHandler ValidatedStateChanged;

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetNewStateForControl(_enableCheck.Checked);
        }

        private void SetNewStateForControl(bool newState)
        {
            _invalidRbtn.Enabled = newState;
            _validRbtn.Enabled = newState;
        }
    }
}

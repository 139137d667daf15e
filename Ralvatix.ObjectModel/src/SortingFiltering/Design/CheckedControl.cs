/*
 * Edits the Checked flag of an IChecked through two radio buttons, the first meaning true. The
 * constructor selects the radio matching the current value, SaveChanges writes back whether the
 * first radio is checked, and IsValid is always true.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    public partial class CheckedControl : UserControl, Ralvatix.Tools.SortFilterSelect.ISaveChanges
    {
        private readonly IChecked _checkedInterface;
        
        protected CheckedControl()
        {
            InitializeComponent();
        }

        public CheckedControl(
            IChecked checkedInterface,
            string checkedText,
            string uncheckedText)
            : this()
        {
            Constraints.ParameterNotNull(checkedInterface, "actionInterface");
            Constraints.ParameterNotNullOrEmpty(checkedText, "firstText");
            Constraints.ParameterNotNullOrEmpty(uncheckedText, "secondText");

            _checkedInterface = checkedInterface;

            _checkedRbtn.Text = checkedText;
            _uncheckedRbtn.Text = uncheckedText;

            // Exactly one radio ends up checked, which SaveChanges relies on.
            if (_checkedInterface.Checked)
            {
                _checkedRbtn.Checked = true;
            }
            else
            {
                _uncheckedRbtn.Checked = true;
            }
        }

        public void SaveChanges()
        {
            _checkedInterface.Checked = _checkedRbtn.Checked;
        }

        public bool IsValid
        {
            get { return true; }
            set { }
        }

        public event EventHandler ValidatedStateChanged;

        /// <summary>
        /// Both radios are wired here, so one switch raises ValidatedStateChanged twice: once for
        /// the radio being cleared and once for the one being selected.
        /// </summary>
        private void radioButtonCheckedChanged(object sender, EventArgs e)
        {
            var handler = ValidatedStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

/*
 * Edits an IBooleanPattern with two radio buttons captioned from the pattern's TrueName and
 * FalseName. The PatternInterface setter loads the pattern and selects the radio matching its
 * mode. The PatternMode getter turns the radio selection back into a BoolPatternMode, which
 * SaveChanges writes to the pattern, so the setter must run before SaveChanges. IsValid is only
 * ever set to true, and each switch between the radios raises ValidatedStateChanged.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    public partial class BooleanSimpleFilterControl : UserControl, Ralvatix.Tools.SortFilterSelect.ISaveChanges
    {
        private IActionState _actionStateInterface = null;
        private IBooleanPattern _patternInterface = null;

        public BooleanSimpleFilterControl()
        {
            InitializeComponent();
            // IsValid is an auto-property that starts false, so it is set here before any pattern
            // is loaded.
            UpdateValidateState();
        }

        public IBooleanPattern PatternInterface
        {
            set
            {
                Constraints.ParameterNotNull(value, "pattern");
                
                _patternInterface = value;

                // The pattern has already been stored when this check throws InvalidCastException.
                _actionStateInterface = value as IActionState;
                if (_actionStateInterface == null)
                {
                    // Невозможный кейст
                    throw new InvalidCastException("Объект должен реализовывать интерфейс IActionState");
                }

                BoolPatternMode value_ = _patternInterface.PatternMode;

                FalseRadioButton.Text = _patternInterface.FalseName;
                TrueRadioButton.Text = _patternInterface.TrueName;

                // Modes other than TrueValue and FalseValue change neither radio, which leaves the
                // designer default with TrueRadioButton checked.
                if (value_ == BoolPatternMode.TrueValue)
                {
                    FalseRadioButton.Checked = false;
                    TrueRadioButton.Checked = true;
                }
                if (value_ == BoolPatternMode.FalseValue)
                {
                    FalseRadioButton.Checked = true;
                    TrueRadioButton.Checked = false;
                }
            }
        }

        public void SaveChanges()
        {
            _patternInterface.PatternMode = this.PatternMode;
        }

        public bool IsValid
        {
            get;
            set;
        }

        public event EventHandler ValidatedStateChanged;

        public BoolPatternMode PatternMode
        {
            get
            {
                if (FalseRadioButton.Checked == true)
                    return BoolPatternMode.FalseValue;
                if (TrueRadioButton.Checked == true)
                    return BoolPatternMode.TrueValue;
                // Reached only when neither radio is checked; FalseValue is the fallback.
                return BoolPatternMode.FalseValue;
            }
        }

        private void NotifyValidateStateChanged()
        {
            EventHandler handler = ValidatedStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void UpdateValidateState()
        {
            IsValid = true;
        }

        /// <summary>
        /// Only the true radio is wired to this handler, but both radios share one group box. Any
        /// switch between them therefore changes its Checked state and lands here.
        /// </summary>
        private void TrueRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateValidateState();
            NotifyValidateStateChanged();
        }
        
    }
}

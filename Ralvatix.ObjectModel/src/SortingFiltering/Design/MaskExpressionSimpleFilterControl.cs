/*
 * Lets the user pick one of three pattern kinds for an IStringPattern object: a mask, a regular
 * expression, or a list of strings stored as one semicolon-separated pattern. Setting
 * PatternInterface loads the object's mode and pattern into the matching radio button and editor
 * and enables only that editor; the object must also implement IActionState, whose Active flag
 * IsActiveFilter reads and writes. Regex text is compiled on each change and on a regex radio
 * click, a compile error is shown on the regex box, IsValid is set from whether that error is
 * empty, and ValidatedStateChanged is raised. PatternInterface must be set before SaveChanges,
 * which writes through that object.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    /// <summary>
    /// Класс элемента управления простого фильтра по маске (регулярному выражению).
    /// </summary>
    public partial class MaskExpressionSimpleFilterControl : UserControl, ISaveChanges
    {
        #region Constructors

        /// <summary>
        /// Инициализация нового экземпляра элемента управления с типом <see cref="MaskExpressionSimpleFilterControl"/>.
        /// </summary>
        public MaskExpressionSimpleFilterControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Установка состояния интерфейса в соответствии с типом выбранной
        /// фильтрации и её параметрами.
        /// </summary>
        /// <exception cref="ArgumentNullException">объект определен как NULL.</exception>
        /// <exception cref="InvalidCastException">исключение возникает в том случае, когда
        /// <paramref name="value"/> не реализует интерфейс <see cref="IActionState"/>.</exception>
        public IStringPattern PatternInterface
        {
            set
            {
                Constraints.ParameterNotNull(value, "pattern");
                _patternInterface = value;
                // Both fields are assigned before the check, so after the exception
                // _patternInterface holds the new object while _actionStateInterface is null and
                // IsActiveFilter reads false.
                _actionStateInterface = value as IActionState;
                if (_actionStateInterface == null) throw new InvalidCastException("Объект должен реализовывать интерфейс IActionState");

                // A mode outside these three cases leaves every control as it was.
                switch (_patternInterface.PatternMode)
                {
                    case PatternMode.Mask:
                        // Setting Checked does not raise Click, so the click handlers do not run
                        // here and each case enables its editors itself; checking one radio button
                        // clears the others in the same panel.
                        _maskRadioButton.Checked = true;
                        _maskTextBox.Enabled = true;
                        _regexTextBox.Enabled = false;
                        _stringsCollectionControl.Enabled = false;
                        // Assigning the mask text raises TextChanged when the text changes, which
                        // runs MaskRadioButtonClick and clears any regex error.
                        _maskTextBox.Text = _patternInterface.Pattern;
                        break;

                    case PatternMode.Regex:
                        _maskTextBox.Enabled = false;
                        _regexRadioButton.Checked = true;
                        _regexTextBox.Enabled = true;
                        _stringsCollectionControl.Enabled = false;
                        // Assigning the regex text raises TextChanged when the text changes, so
                        // the loaded pattern is compiled and IsValid is updated at once.
                        _regexTextBox.Text = _patternInterface.Pattern;
                        break;

                    case PatternMode.StringsCollection:
                        _maskTextBox.Enabled = false;
                        _regexTextBox.Enabled = false;
                        _stringsCollectionRadioButton.Checked = true;
                        _stringsCollectionControl.Enabled = true;
                        // Empty entries are dropped, so "a;;b;" yields the list ["a", "b"].
                        string[] strings = _patternInterface.Pattern.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries);
                        _stringsCollectionControl.StringsCollection = new List<string>(strings);
                        break;
                }
            }
        }

        /// <summary>
        /// Получение значения, показывающего действует ли фильтр.
        /// </summary>
        public bool IsActiveFilter
        {
            // Reads false until PatternInterface has been set.
            get { return _actionStateInterface != null && _actionStateInterface.Active; }
            set
            {
                if (_actionStateInterface != null)
                    _actionStateInterface.Active = value;
            }
        }
        #endregion

        #region Implementation of ISaveChanges

        /// <summary>
        /// Сохранение изменений, сделанных в элементе управления.
        /// </summary>
        public void SaveChanges()
        {
            // The radio buttons are checked in this order; if none is checked, the pattern object
            // is left unchanged.
            if (_maskRadioButton.Checked)
            {
                _patternInterface.PatternMode = PatternMode.Mask;
                _patternInterface.Pattern = _maskTextBox.Text;
            }
            else if (_regexRadioButton.Checked)
            {
                _patternInterface.PatternMode = PatternMode.Regex;
                _patternInterface.Pattern = _regexTextBox.Text;
            }
            else if (_stringsCollectionRadioButton.Checked)
            {
                _patternInterface.PatternMode = PatternMode.StringsCollection;
                // The entries are joined with ";", so ["a", "b"] becomes "a;b". An entry that
                // contains ";" is split into several entries when the pattern is loaded again.
                var sb = new StringBuilder();
                foreach (string str in _stringsCollectionControl.StringsCollection)
                {
                    if(sb.Length > 0)
                        sb.Append(";");
                    sb.Append(str);
                }
                _patternInterface.Pattern = sb.ToString();
            }
        }

        /// <summary>
        /// Переключение флага отображения кнопки подтверждения изменений в форме.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Если изменилось состояние валидностии установленного шаблона фильтрации, то он посылает событие.
        /// </summary>
        public event EventHandler ValidatedStateChanged;
        #endregion

        #region Event handlers
        /// <summary>
        /// This handler also serves the mask box's TextChanged. Passing an empty message clears a
        /// stale regex error, so IsValid becomes true for mask mode.
        /// </summary>
        private void MaskRadioButtonClick(object sender, EventArgs e)
        {
            _maskTextBox.Enabled = true;
            _regexTextBox.Enabled = false;
            _stringsCollectionControl.Enabled = false;
            UpdateUI(string.Empty);
            UpdateValidateState();
            NotifyValidateStateChanged();
        }

        private void OnRegexRadioButtonClick(object sender, EventArgs e)
        {
            _regexTextBox.Enabled = true;
            _maskTextBox.Enabled = false;
            _stringsCollectionControl.Enabled = false;
            // Reuses the text-change handler so the text already in the regex box is validated
            // again as soon as regex mode is chosen.
            RegexTextBoxTextChanged(sender, e);
        }

        /// <summary>
        /// The error provider, IsValid and the event are not touched, so a regex error and the
        /// IsValid value from before stay as they were.
        /// </summary>
        private void OnStringsListRadioButtonClick(object sender, EventArgs e)
        {
            _maskTextBox.Enabled = false;
            _regexTextBox.Enabled = false;
            _stringsCollectionControl.Enabled = true;
        }
        #endregion

        #region Instance methods
        /// <summary>
        /// Both branches set the same message; an empty string clears the icon.
        /// </summary>
        private void UpdateUI(string errorMessage)
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                _errorProvider.SetError(_regexTextBox, errorMessage);
            }
            else
            {
                _errorProvider.SetError(_regexTextBox, errorMessage);
            }
        }

        private void UpdateValidateState()
        {
            IsValid = string.IsNullOrEmpty(_errorProvider.GetError(_regexTextBox));
        }

        private void RegexTextBoxTextChanged(object sender, EventArgs e)
        {
            string errorMessage = string.Empty;
            try
            {
                // Only checks that the text compiles, and the Regex instance is discarded. An
                // invalid pattern throws an ArgumentException whose message becomes the error
                // text.
                var regex = new Regex(_regexTextBox.Text, RegexOptions.Singleline);
            }
            catch (ArgumentException ex)
            {
                errorMessage = ex.Message;
            }

            UpdateUI(errorMessage);
            UpdateValidateState();
            NotifyValidateStateChanged();
        }

        private void NotifyValidateStateChanged()
        {
            // Copies the delegate to a local, so the null check and the call use the same handler
            // list.
            EventHandler stateChangedHandler = ValidatedStateChanged;
            if (stateChangedHandler != null)
                stateChangedHandler(this, EventArgs.Empty);
        }
        #endregion

        #region Instance fields
        /// <summary>
        /// Both fields are set together by PatternInterface and stay null until it is set.
        /// </summary>
        private IActionState _actionStateInterface;
        private IStringPattern _patternInterface;
        #endregion
    }
}

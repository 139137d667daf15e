/*
 * A combo box whose dropdown is a date selection control, exposing that control's custom-option
 * text, and a plain holder pairing a date with a selection subtype.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    public class CustomDatePicker : CustomDropDownComboBox
    {
        public CustomDatePicker() : base()
        {
            DropDownControl = new DateSelectionDropDownControl();
        }

        public string CustomOptionText
        {
            // The cast throws if DropDownControl has been replaced with another type.
            get { return ((DateSelectionDropDownControl)DropDownControl).CustomOptionText; }
            set { ((DateSelectionDropDownControl)DropDownControl).CustomOptionText = value; }
        }

    }

    public class CustomDatePickerValue
    {
        /// <summary>
        /// Defaults to today at midnight, fixed at construction.
        /// </summary>
        private DateTime _customDate = DateTime.Today;
        public DateTime CustomDate
        {
            get { return _customDate; }
            set { _customDate = value; }
        }

        private CustomDatePickerValueSubtype _subtype;
        public CustomDatePickerValueSubtype SelectionSubtype
        {
            get { return _subtype; }
            set { _subtype = value; }
        }
    }

}

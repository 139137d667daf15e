/*
 * Edits a NumberReplacement in a property grid without touching it directly: the grid works on a
 * clone wrapped in a custom type descriptor. SaveChanges reads the edited clone back from the
 * wrapper, copies its start, end, step and digit count into the original, then raises
 * ValidatedStateChanged.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.NameTemplates
{
    public partial class NumberReplacementControl : UserControl, ISaveChanges
    {
        private readonly NumberReplacement _numberReplacement;
        private readonly CustomTypeDescriptorWrapper _wrapper;

        public NumberReplacementControl(NumberReplacement numberReplacement)
        {
            InitializeComponent();
            Constraints.ParameterNotNull(numberReplacement, "numberReplacement");
            _numberReplacement = numberReplacement;
            _propertyGrid.SelectedObject = _wrapper = new CustomTypeDescriptorWrapper(numberReplacement.Clone());
        }


        #region ISaveChanges
        /// <summary>
        /// Сохранение изменений
        /// </summary>

        public void SaveChanges()
        {
            var rep = (NumberReplacement)_wrapper.Unwrap;

            // The order of the two writes depends on where the new range lies: if the new start is
            // at or past the current end, the end is written first. Example: current 1 to 10 and
            // new 20 to 30 give 1 to 30, then 20 to 30, so in this case the start never passes the
            // end between the writes.
            if(rep.StartNumber >= _numberReplacement.EndNumber)
            {
                _numberReplacement.EndNumber = rep.EndNumber;
                _numberReplacement.StartNumber = rep.StartNumber;
            }
            else
            {
                _numberReplacement.StartNumber = rep.StartNumber;
                _numberReplacement.EndNumber = rep.EndNumber;
            }


            _numberReplacement.Step = rep.Step;
            _numberReplacement.DigitCount = rep.DigitCount;

            var handler = ValidatedStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Флаг характеризующий что замена введена верно
        /// </summary>

        public bool IsValid
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public event EventHandler ValidatedStateChanged;

        #endregion
    }
}

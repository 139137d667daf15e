/*
 * Edits an ITextListPattern's ResultValues by moving strings between an available list and an
 * assigned list. The PatternInterface setter fills the assigned list from ResultValues and the
 * available list from SourceValues, leaving out anything already assigned. The add and delete
 * buttons and double-clicks move the selected item, then refresh the button states and IsValid.
 * IsValid is true only while at least one value is assigned, and ValidatedStateChanged is raised
 * after each user action. SaveChanges copies the assigned list back to the pattern, so the setter
 * must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    public partial class TextListSimpleFilterControl : UserControl, Ralvatix.Tools.SortFilterSelect.ISaveChanges
    {
        private IActionState _actionStateInterface = null;
        private ITextListPattern _patternInterface = null;

        public TextListSimpleFilterControl() 
        {
            InitializeComponent();

            // Both buttons share one image list: index 0 for add and index 1 for remove.
            ImageList imgList = new ImageList();
            imgList.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("SelectColumn.ico"));
            imgList.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("UnselectColumn.ico"));
            buttonAdd.ImageList = imgList;
            buttonAdd.ImageIndex = 0;
            buttonDel.ImageList = imgList;
            buttonDel.ImageIndex = 1;

        }

        private void _listBoxAssigned_DoubleClick(object sender, EventArgs e)
        {
                if (_listBoxAssigned.SelectedIndex < 0) { return; }
                string value = _listBoxAssigned.SelectedItem as string;
                // The item is removed and inserted again at the same index, so the list's content
                // and order stay as they were.
                int ind = _listBoxAssigned.SelectedIndex;
                _listBoxAssigned.Items.RemoveAt(ind);
                _listBoxAssigned.Items.Insert(ind, value);
                NotifyValidateStateChanged();
                UpdateValidateState();
        }

        private void _listBoxAvailable_DoubleClick(object sender, EventArgs e)
        {
                AddToAssigned();
                NotifyValidateStateChanged();
                UpdateValidateState();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
                AddToAssigned();
                NotifyValidateStateChanged();
                UpdateValidateState();
        }

        private void buttonDel_Click(object sender, EventArgs e)
        {
                if (_listBoxAssigned.SelectedIndex < 0) { return; }
                int ind = _listBoxAssigned.SelectedIndex;
                _listBoxAssigned.Items.RemoveAt(ind);
                if (_listBoxAssigned.Items.Count > 0)
                {
                    // Keeps the selection on the item that moved into the removed slot, or on the
                    // new last item when the last one was removed. For three items, removing index
                    // 2 selects index 1 and removing index 0 selects index 0.
                    if (ind < _listBoxAssigned.Items.Count)
                    {
                        _listBoxAssigned.SelectedIndex = ind;
                    }
                    else
                    {
                        _listBoxAssigned.SelectedIndex = _listBoxAssigned.Items.Count - 1;
                    }
                }
                // Rebuilding from SourceValues puts the removed value back among the available
                // ones; a value that is not in SourceValues is not restored.
                ListBoxAvailableRefresh();

                UpdateUI();
                NotifyValidateStateChanged();
                UpdateValidateState();
        }

        /// <summary>
        /// Добавляет выбранный элемент "Доступные" в список "Применяются"
        /// </summary>
        private void AddToAssigned()
        {
                // Without a selection nothing moves and UpdateUI is not called.
                if (_listBoxAvailable.SelectedIndex < 0) { return; }
                string value = _listBoxAvailable.SelectedItem as string;
                object val = value.Clone();
                _listBoxAssigned.Items.Add(val);
                // The newly added item becomes the selection, so the following UpdateUI enables
                // the delete button.
                _listBoxAssigned.SelectedItem = val;
                _listBoxAvailable.Items.Remove(value);
                // Selects the first remaining available item so another add can follow at once.
                if (_listBoxAvailable.Items.Count > 0) { _listBoxAvailable.SelectedIndex = 0; }

                UpdateUI();
        }

        /// <summary>
        /// Returns false and sets IsValid to false when nothing is assigned. Each button is enabled
        /// only while its source list has a selection.
        /// </summary>
        private bool UpdateUI()
        {
            bool status = true;

            if (_listBoxAssigned.Items.Count == 0)
            {
                IsValid = false;
                status = false;
            }
            else
            {
                IsValid = true;
            }

            if (_listBoxAvailable.SelectedIndex < 0)
            {
                buttonAdd.Enabled = false;
            }
            else
            {
                buttonAdd.Enabled = true;
            }
            if (_listBoxAssigned.SelectedIndex < 0)
            {
                buttonDel.Enabled = false;
            }
            else
            {
                buttonDel.Enabled = true;
            }

            return status;
        }

        /// <summary>
        /// Наполняет список "Доступные" возможными вариантами значений.
        /// </summary>
        private void ListBoxAvailableRefresh()
        {
            _listBoxAvailable.Items.Clear();
            // Example: SourceValues A, B and C with B assigned leaves A and C available, with A
            // selected. A value is skipped when any assigned string equals it by ordinal
            // comparison, and the available list keeps the SourceValues order.
            foreach (string enumValue in _patternInterface.SourceValues)
            {
                bool addIt = false;
                foreach (string assignedValue in _listBoxAssigned.Items)
                {
                    if (assignedValue == enumValue)
                    {
                        addIt = true;
                    }
                }
                if (addIt == false)
                {
                    _listBoxAvailable.Items.Add(enumValue);
                }
            }
            if (_listBoxAvailable.Items.Count > 0)
            {
                _listBoxAvailable.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Заполняет диалоговое окно даннымии 
        /// </summary>
        private void ValuesToDialog()
        {
            _listBoxAssigned.Items.Clear();
            foreach (string key in _patternInterface.ResultValues)
            {
                _listBoxAssigned.Items.Add(key);
            }
            ListBoxAvailableRefresh();
            // Assigned values keep the ResultValues order, and the first one is selected so the
            // delete button starts enabled.
            if (_listBoxAssigned.Items.Count > 0) { _listBoxAssigned.SelectedIndex = 0; }

            UpdateUI();
        }

        public ITextListPattern PatternInterface
        {
            set
            {
                Constraints.ParameterNotNull(value, "pattern");
                
                _patternInterface = value;

                _actionStateInterface = value as IActionState;
                if (_actionStateInterface == null)
                {
                    // Невозможный кейст
                    throw new InvalidCastException("Объект должен реализовывать интерфейс IActionState");
                }

                // Runs only after the IActionState check has passed.
                ValuesToDialog();
            }
        }

        public void SaveChanges()
        {
            _patternInterface.ResultValues = this.ResultValues;
        }

        public bool IsValid
        {
            get;
            set;
        }

        public event EventHandler ValidatedStateChanged;

        public List<string> ResultValues
        {
            get
            {
                // A new list is built on every read, copying the assigned items in display order.
                List<string> rv = new List<string>();

                foreach (string value in _listBoxAssigned.Items)
                {
                    rv.Add(value);
                }
                return rv;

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
            if (ResultValues != null && ResultValues.Count > 0)
            {
                IsValid = true;
            }
            else
            {
                IsValid = false;
            }
        }

    }
}

#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    /// <summary>
    /// Класс элемента управления фильтра по группе настроек сортировки/фильтрации.
    /// Данный класс является визуальным представлением 
    /// для объекта класса <see cref="HistorySettingsGroupFilter"/>, где регистрируется фильтр.
    /// </summary>
    public partial class HistorySettingsGroupFilterControl : UserControl, ISaveChanges
    {
        #region Constructors

        /// <summary>
        /// Инициализация нового экземпляра элемента управления с типом <see cref="HistorySettingsGroupFilterControl"/>.
        /// </summary>
        protected HistorySettingsGroupFilterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Инициализация нового экземпляра элемента управления с типом <see cref="HistorySettingsGroupFilterControl"/>.
        /// </summary>
        public HistorySettingsGroupFilterControl(HistorySettingsGroupFilter filter) : this()
        {
            // The parameterless constructor is protected and only builds the controls; this one
            // binds the filter.
            Constraints.ParameterNotNull(filter, "filter");
            _filter = filter;

            // необходимо отобразить измененное состояние
            _enableCheck.Checked = _filter.Active;
            // The list view is also synced here because assigning Checked raises CheckedChanged
            // only when the value actually changes.
            SetNewStateForControl(_enableCheck.Checked);

            // Groups appear in the order returned. A selected name that is missing from this list
            // gets no item and is dropped at the next SaveChanges.
            List<string> settingsGroupNames = filter.GetSettingsGroupNames();
            foreach (string nameStr in settingsGroupNames)
            {
                var item = new ListViewItem(nameStr);
                _listView.Items.Add(item);
            }

            foreach (ListViewItem item in _listView.Items)
            {
                if(_filter.SelectedGroupNames.Contains(item.Text))
                   item.Checked = true;
            }
        }

        #endregion
        #region Implementation of ISaveChanges

        /// <summary>
        /// Сохранение изменений, сделанных в элементе управления.
        /// </summary>
        public void SaveChanges()
        {
            // The selection is saved even when the filter is inactive. Checks stay on a disabled
            // list view and are kept.
            _filter.Active = _enableCheck.Checked;
            var selectedGroupNames = new List<string>();
            foreach (ListViewItem item in _listView.Items)
            {
                if(item.Checked) selectedGroupNames.Add(item.Text);
            }
            // A new list replaces the old one, holding only checked items in list-view order.
            _filter.SelectedGroupNames = selectedGroupNames;
        }

        /// <summary>
        /// Переключение флага отображения кнопки подтверждения изменений в форме.
        /// </summary>
        public bool IsValid
        {
            // Always true; assignments are ignored.
            get { return true; }
            set { }
        }

        /// <summary>
        /// Если изменилось состояние валидностии установленного шаблона фильтрации, то он посылает событие.
        /// </summary>
        public event EventHandler ValidatedStateChanged;
        #endregion

        #region Instance methods
        /// <summary>
        /// Only the list is disabled; its checks are neither cleared nor skipped on save.
        /// </summary>
        private void SetNewStateForControl(bool newState)
        {
            _listView.Enabled = newState;
        }

        #endregion

        #region Event handlers
        private void Filter_CheckedChanged(object sender, EventArgs e)
        {
            SetNewStateForControl(_enableCheck.Checked);
        }

        #endregion

        #region Instance fields
        private readonly HistorySettingsGroupFilter _filter;
        #endregion
    }
}

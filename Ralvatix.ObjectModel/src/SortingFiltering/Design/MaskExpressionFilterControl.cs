#region Using directives

using System;
using System.Windows.Forms;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    /// <summary>
    /// Класс элемента управления простого фильтра по маске (регулярному выражению).
    /// Данный класс является обёрткой над базовым элементом управления.
    /// Необходимо было реализовать интерфейс <see cref="ISaveChanges"/>.
    /// </summary>
    public partial class MaskExpressionFilterControl : UserControl, ISaveChanges
    {
        #region Constructors
        /// <summary>
        /// Инициализация нового экземпляра элемента управления с типом <see cref="MaskExpressionFilterControl"/>.
        /// </summary>
        protected MaskExpressionFilterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Инициализация нового экземпляра элемента управления с типом <see cref="MaskExpressionFilterControl"/>.
        /// </summary>
        /// <param name="patternInterface">Параметры выбранной фильтрации.</param>
        public MaskExpressionFilterControl(IStringPattern patternInterface)
            : this()
        {
            // This must come first: IsActiveFilter reads the IActionState obtained here and
            // returns false before it is set.
            _maskExpressionSimpleFilterControl.PatternInterface = patternInterface;

            // необходимо отобразить измененное состояние
            _enableCheck.Checked = _maskExpressionSimpleFilterControl.IsActiveFilter;
            // Called directly because assigning Checked raises CheckedChanged only on an actual
            // change.
            SetNewStateForControl(_enableCheck.Checked);

            // Subscribed after setup, so notifications raised while loading the pattern are not
            // relayed. IsValid stays false until the inner control reports again.
            _maskExpressionSimpleFilterControl.ValidatedStateChanged += CheckValidate;
        }
        #endregion

        #region Implementation of ISaveChanges
        /// <summary>
        /// Сохранение изменений, сделанных в элементе управления.
        /// </summary>  
        public void SaveChanges()
        {
            // The pattern is written before Active, both to the object passed to the constructor.
            _maskExpressionSimpleFilterControl.SaveChanges();
            _maskExpressionSimpleFilterControl.IsActiveFilter = _enableCheck.Checked;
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
        private void CheckValidate(object sender, EventArgs e)
        {
            // The auto-property setter raises nothing, so the event is sent explicitly after
            // copying the inner value.
            IsValid = _maskExpressionSimpleFilterControl.IsValid;
            NotifyValidateStateChanged();
        }

        private void FilterCheckedChanged(object sender, EventArgs e)
        {
            SetNewStateForControl(_enableCheck.Checked);
        }
        #endregion

        #region Instance methods
        private void NotifyValidateStateChanged()
        {
            EventHandler stateChangedHandler = ValidatedStateChanged;
            if (stateChangedHandler != null)
                stateChangedHandler(this, EventArgs.Empty);
        }

        private void SetNewStateForControl(bool newState)
        {
            // The inner control is disabled but still saved by SaveChanges.
            _maskExpressionSimpleFilterControl.Enabled = newState;
        }
        #endregion
    }
}

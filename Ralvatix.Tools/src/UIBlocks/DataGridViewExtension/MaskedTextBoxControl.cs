using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    /// <summary>
    /// Control для ячейки с текстовым полем и маской.
    /// </summary>
    internal class MaskedTextBoxControl : MaskedTextBox, IDataGridViewEditingControl
    {
        /// <summary>
        /// Создать.
        /// </summary>
        public MaskedTextBoxControl()
        {
            BorderStyle = BorderStyle.None;
            TabStop = false;
        }

        #region IDataGridViewEditingControl Members

        /// <summary>
        /// Применить стиль к табличному элементу.
        /// </summary>
        /// <param name="dataGridViewCellStyle">Стиль.</param>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
            switch (dataGridViewCellStyle.Alignment)
            {
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.BottomCenter:
                    TextAlign = HorizontalAlignment.Center;
                    break;
                case DataGridViewContentAlignment.TopLeft:
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.BottomLeft:
                    TextAlign = HorizontalAlignment.Left;
                    break;
                case DataGridViewContentAlignment.TopRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.BottomRight:
                    TextAlign = HorizontalAlignment.Right;
                    break;
            }
        }

        /// <summary>
        /// Признак ввода.
        /// </summary>
        /// <param name="keyData">Данные с клавиатуры.</param>
        /// <param name="dataGridViewWantsInputKey">Признак ввода таблицы.</param>
        public bool EditingControlWantsInputKey(
            Keys keyData,
            bool dataGridViewWantsInputKey)
        {
            return true;
        }

        /// <summary>
        /// Получить значение ячейки.
        /// </summary>
        /// <param name="context">Контекст с пользовательскими флагами.</param>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return Text;
        }

        /// <summary>
        /// Подготовить элемент для редактирования.
        /// </summary>
        /// <param name="selectAll">Выбирать все данные или нет.</param>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        /// <summary>
        /// Таблица, которой принадлежит элемент.
        /// </summary>
        public DataGridView EditingControlDataGridView { get; set; }

        /// <summary>
        /// Значение ячейки таблицы.
        /// </summary>
        public object EditingControlFormattedValue
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value.ToString();
            }
        }

        /// <summary>
        /// Позиция строки табличного элемента.
        /// </summary>
        public int EditingControlRowIndex { get; set; }

        /// <summary>
        /// Признак изменения значения.
        /// </summary>
        public bool EditingControlValueChanged { get; set; }

        /// <summary>
        /// Курсор мыши над ячейкой табличного элемента.
        /// </summary>
        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        /// <summary>
        /// Признак изменения положения элемента при изменении значения.
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        #endregion        

        protected override void OnTextChanged(EventArgs e)
        {
            EditingControlValueChanged = true;
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(e);
        }
    }
}

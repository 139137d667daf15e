using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters
{
	/// <summary>
	/// Элемент управления, реализующий интерфейс IDataGridViewEditingControl для ввода множественных значений параметров
	/// </summary>
	public sealed class DataGridViewMultiValueEditingControl : CustomDropDownComboBox, IDataGridViewEditingControl
	{
		private bool m_editingControlValueChanged;
		private MultiRuntimeValue m_value;
		private MultiValueEditorControl m_valueEditorControl;
		private ToolTip m_infoTooltip;											// ссылка на информационный тултип
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Конструктор
		/// </summary>
		public DataGridViewMultiValueEditingControl()
		{
			InitializeComponent();
			CreateEditor();
			// The shown text is cleared so a new editor starts empty until a value is loaded.
			Text = String.Empty;
			m_infoTooltip = new ToolTip();
		}

		/// <summary>
		///  событие при выборе нового множественного значения
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_valueEditorControl_ParameterValueChanged(object sender, ParameterValueEventArgs e)
		{
			// A null value from the editor leaves the text empty but does not mark the cell dirty.
			Text = String.Empty;
			if(e.Value != null)
			{
				Value = (MultiRuntimeValue)e.Value;
				Text = Value.ToString();
				// The flag must be set before NotifyCurrentCellDirty so the grid sees the change
				// and commits the value.
				m_editingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}
			Invalidate();
		}

		///<summary>
		/// Отрисовка выбранного значения
		///</summary>
		///<param name="g"></param>
		///<param name="boundingBox"></param>
		protected override void OnPaintValue(Graphics g, Rectangle boundingBox)
		{
			// Перед малеванием Определяем фон
			g.FillRectangle(Brushes.White, boundingBox);
			TextRenderer.DrawText(g, Text, SystemFonts.DialogFont, boundingBox,  Color.Black, TextFormatFlags.SingleLine | TextFormatFlags.WordEllipsis);
			// The tooltip is refreshed on every paint so it matches the text, which may be cut off
			// with an ellipsis.
			m_infoTooltip.SetToolTip(this, Text);
		}

		/// <summary>
		/// Создать редактор множественных значений
		/// </summary>
		private void CreateEditor()
		{
			m_valueEditorControl = new MultiValueEditorControl();
			DropDownControl = m_valueEditorControl;
			m_valueEditorControl.ParameterValueChanged += m_valueEditorControl_ParameterValueChanged;
		}

		/// <summary>
		/// Применить стиль ячейки (не используется)
		/// </summary>
		/// <param name="dataGridViewCellStyle"></param>
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
		}

		/// <summary>
		/// Нужна ли элементу управления нажатая клавиша
		/// </summary>
		/// <param name="keyData"></param>
		/// <param name="dataGridViewWantsInputKey"></param>
		/// <returns></returns>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// Arrows, Escape and Return stay with the control so the drop-down can be used; other
			// keys go to the grid whenever it wants them.
			return ((keyData & Keys.KeyCode) == Keys.Down ||
				(keyData & Keys.KeyCode) == Keys.Up ||
				(keyData & Keys.KeyCode) == Keys.Escape ||
				(keyData & Keys.KeyCode) == Keys.Return ||
				!dataGridViewWantsInputKey);
		}

		/// <summary>
		/// Получить форматированное значение
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		/// <summary>
		/// Подготовка к редактированию (не используется)
		/// </summary>
		/// <param name="selectAll"></param>
		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

        /// <summary>
        /// The DataGridView that contains the cell being edited.
        /// </summary>
        public DataGridView EditingControlDataGridView { get; set; }

        /// <summary>
        /// текущее форматированное значение 
        /// </summary>
        public object EditingControlFormattedValue
        {
            get { return Value; }
            set {
				// A null value is rejected; a value of another type leaves the field null and
				// keeps the old text and editor contents.
				Constraints.CheckNotNull(value, "value");
				m_value = value as MultiRuntimeValue;
				if (m_value != null)
				{
					Text = m_value.ToString();
					// The editor is loaded with the value so the drop-down opens on the current
					// selection.
					m_valueEditorControl.LoadValue(m_value);
				}
            }
        }

        private MultiRuntimeValue Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// The index of the row that contains the cell being edited.
        /// </summary>
        public int EditingControlRowIndex { get; set; }

        /// <summary>
        /// Свойство отвечающее за измненения значения
        /// </summary>
        public bool EditingControlValueChanged
        {
            get { return m_editingControlValueChanged; }
            set { m_editingControlValueChanged = value; }
        }

        /// <summary>
        /// Курсора для ячейки таблицы
        /// </summary>
        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        /// <summary>
        /// Является ли ячейка таблицы перепозиционирующей
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            // The editor keeps its place when the value changes.
            get { return false; }
        }

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
                if(m_infoTooltip != null)
                {
                    m_infoTooltip.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Код, автоматически созданный конструктором компонентов

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Size = new System.Drawing.Size(275, 21);
			this.ResumeLayout(false);
		}
		#endregion
	}
}

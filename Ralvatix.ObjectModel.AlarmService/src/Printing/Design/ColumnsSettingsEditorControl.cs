/*
 * A grid editor for column print settings, with one row per column: a read-only name, an alignment
 * combo and a width percentage. Initialize stores the settings and UpdateDataGrid builds the rows
 * from them. GetColumnSettings reads the rows back by index and returns edited clones, so row i
 * must still match setting i. Callers may add columns through AddRange or reach the grid through
 * the DataGridView property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Printing.Design
{
    /// <summary>
    /// Editor of the printed or exported columns: one row per column with its alignment and its
    /// share of the page width in percent.
    /// </summary>
    public class ColumnsSettingsEditorControl : UserControl, IDataGridViewEditor
    {
        private readonly DataGridView m_grid;
        private readonly DataGridViewTextBoxColumn m_colName;
        private readonly DataGridViewComboBoxColumn m_colAlignment;
        private readonly DataGridViewTextBoxColumn m_colPercentage;
        /// <summary>
        /// Starts empty, so UpdateDataGrid and GetColumnSettings work before Initialize is called.
        /// </summary>
        private ColumnPrintSettings[] m_settings = new ColumnPrintSettings[0];

        public ColumnsSettingsEditorControl()
        {
            m_colName = new DataGridViewTextBoxColumn { HeaderText = Strings.Column, ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            m_colAlignment = new DataGridViewComboBoxColumn { HeaderText = Strings.Alignment, ValueType = typeof(StringPrintingAlignment) };
            // The combo lists every StringPrintingAlignment value. The ValueType makes a cell hold
            // the enum value, not its text.
            m_colAlignment.DataSource = Enum.GetValues(typeof(StringPrintingAlignment));
            // Typed as int, so the grid parses the text the user types into a number.
            m_colPercentage = new DataGridViewTextBoxColumn { HeaderText = Strings.WidthPercent, ValueType = typeof(int) };
            m_grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false
            };
            m_grid.Columns.AddRange(new DataGridViewColumn[] { m_colName, m_colAlignment, m_colPercentage });
            Controls.Add(m_grid);
        }

        public DataGridView DataGridView
        {
            get { return m_grid; }
        }

        public void Initialize(ColumnPrintSettings[] settings)
        {
            // Without a context the editor is set up in printing mode.
            Initialize(settings, new ColumnSettingsEditorControlContext { CreationMode = CreationModes.Printing });
        }

        public void Initialize(ColumnPrintSettings[] settings, ColumnSettingsEditorControlContext context)
        {
            // A null array gives an empty grid. The array is kept so that GetColumnSettings can
            // pair each row with its setting.
            m_settings = settings ?? new ColumnPrintSettings[0];
            UpdateDataGrid();
        }

        public void UpdateDataGrid()
        {
            // Rows are rebuilt from m_settings, so grid edits not yet read by GetColumnSettings
            // are lost.
            m_grid.Rows.Clear();
            foreach (ColumnPrintSettings setting in m_settings)
            {
                var alarmColumn = setting as AlarmColumnPrintSettings;
                // Alarm log columns take their display name from AlarmLogItemColumnType; all other
                // columns take it from ColumnType.
                string name = alarmColumn != null
                    ? alarmColumn.ColumnType.GetEnumValueDisplayName(typeof(AlarmLogItemColumnType))
                    : setting.ColumnType.GetEnumValueDisplayName(typeof(ColumnType));
                m_grid.Rows.Add(name, setting.Alignment, setting.Percentage);
            }
        }

        public void AddRange(DataGridViewColumn[] columns)
        {
            // Added columns come after the three built-in ones. GetColumnSettings finds cells by
            // column Index, so the extra columns do not shift what it reads.
            m_grid.Columns.AddRange(columns);
        }

        /// <summary>
        /// Copies of the settings with the alignments and widths of the grid.
        /// </summary>
        public ColumnPrintSettings[] GetColumnSettings()
        {
            var result = new List<ColumnPrintSettings>();
            // Row i is read for setting i. Users cannot add or delete rows, so the row count stays
            // equal to the settings length.
            for (int i = 0; i < m_settings.Length; i++)
            {
                // Edits go to clones, so the settings given to Initialize stay unchanged until the
                // caller uses the result.
                var setting = (ColumnPrintSettings)m_settings[i].Clone();
                setting.Alignment = (StringPrintingAlignment)m_grid.Rows[i].Cells[m_colAlignment.Index].Value;
                // Convert.ToInt32 accepts the cell value whether it is an int or text, so "25"
                // gives 25; a null cell gives 0.
                setting.Percentage = Convert.ToInt32(m_grid.Rows[i].Cells[m_colPercentage.Index].Value);
                result.Add(setting);
            }
            return result.ToArray();
        }
    }
}

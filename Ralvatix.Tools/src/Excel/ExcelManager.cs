using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Ralvatix.Tools.Excel
{
    /// <summary>
    /// Writes one Excel workbook (.xls) cell by cell; the workbook is built with NPOI and written to
    /// the path given to Create when Save is called.
    /// </summary>
    public sealed class ExcelManager : IDisposable
    {
        private HSSFWorkbook m_workbook;
        private ISheet m_sheet;
        private string m_path;

        /// <summary>
        /// Starts a new workbook with one sheet that will be saved to the given path.
        /// </summary>
        public void Create(string path)
        {
            m_path = path;
            m_workbook = new HSSFWorkbook();
            m_sheet = m_workbook.CreateSheet();
        }

        public void RenameCurrentSheet(string name)
        {
            m_workbook.SetSheetName(m_workbook.GetSheetIndex(m_sheet), name);
        }

        /// <summary>
        /// Sets the font of every cell from the first cell to the last one (A1 notation), both included.
        /// </summary>
        public void ChangeRangeFont(string firstCell, string lastCell, Font font)
        {
            IFont cellFont = m_workbook.CreateFont();
            cellFont.FontName = font.Name;
            cellFont.FontHeightInPoints = font.SizeInPoints;
            cellFont.IsBold = font.Bold;
            cellFont.IsItalic = font.Italic;
            ICellStyle style = m_workbook.CreateCellStyle();
            style.SetFont(cellFont);
            foreach (ICell cell in GetRange(firstCell, lastCell))
                cell.CellStyle = style;
        }

        public void SetValue(string cellName, object value)
        {
            SetCellValue(GetCell(new CellReference(cellName)), value);
        }

        /// <summary>
        /// Puts the values into the cells of the range in order, row by row; values past the range's end are left out.
        /// </summary>
        public void SetRangeValues(string firstCell, string lastCell, List<object> values)
        {
            int index = 0;
            foreach (ICell cell in GetRange(firstCell, lastCell))
            {
                if (index >= values.Count)
                    break;
                SetCellValue(cell, values[index++]);
            }
        }

        /// <summary>
        /// Fits the width of every used column to its contents.
        /// </summary>
        public void SetSheetAutoFit()
        {
            int lastColumn = 0;
            for (int rowIndex = m_sheet.FirstRowNum; rowIndex <= m_sheet.LastRowNum; rowIndex++)
            {
                IRow row = m_sheet.GetRow(rowIndex);
                if (row != null && row.LastCellNum > lastColumn)
                    lastColumn = row.LastCellNum;
            }
            for (int column = 0; column < lastColumn; column++)
                m_sheet.AutoSizeColumn(column);
        }

        public void Save()
        {
            using (var stream = new FileStream(m_path, FileMode.Create, FileAccess.Write))
                m_workbook.Write(stream);
        }

        public void Dispose()
        {
            if (m_workbook != null)
            {
                m_workbook.Close();
                m_workbook = null;
            }
            m_sheet = null;
        }

        private IEnumerable<ICell> GetRange(string firstCell, string lastCell)
        {
            CellReference first = new CellReference(firstCell);
            CellReference last = new CellReference(lastCell);
            for (int row = first.Row; row <= last.Row; row++)
                for (int column = first.Col; column <= last.Col; column++)
                    yield return GetCell(new CellReference(row, column));
        }

        private ICell GetCell(CellReference reference)
        {
            IRow row = m_sheet.GetRow(reference.Row) ?? m_sheet.CreateRow(reference.Row);
            return row.GetCell(reference.Col) ?? row.CreateCell(reference.Col);
        }

        private static void SetCellValue(ICell cell, object value)
        {
            if (value == null)
                cell.SetBlank();
            else if (value is DateTime)
                cell.SetCellValue((DateTime)value);
            else if (value is bool)
                cell.SetCellValue((bool)value);
            else if (value is IConvertible && !(value is string) && !(value is char))
                cell.SetCellValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
            else
                cell.SetCellValue(value.ToString());
        }
    }
}

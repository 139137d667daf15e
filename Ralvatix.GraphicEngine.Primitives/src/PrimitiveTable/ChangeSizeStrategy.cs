/*
 * Rescales a table's row headers and columns to a new total width, and its headers, column
 * headers, rows and footers to a new total height, so each item keeps its share of the old size.
 * Each share is stored as a rounded fraction of 100000, then turned back into a size against the
 * new total, with a minimum of 4. The last item in each sequence takes what the others leave, so
 * rounding drift lands there. Width and height are handled separately, each only when it changed.
 */
using System;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
  /// <summary>
  /// Стратегия изменения размером таблицы
  /// </summary>
  [Serializable]
  public class ChangeSizeStrategy : ICloneable
  {
    /// <summary>
    /// Событие изменения размера таблицы
    /// </summary>
    /// <param name="table">Таблица, рамеры которой изменяются</param>
    /// <param name="oldWidth">Старая длина таблицы</param>
    /// <param name="oldHeight">Старая высота таблицы</param>
    /// <param name="newWidth">Новая длина таблицы</param>
    /// <param name="newHeight">Новая высота таблицы</param>
    public virtual void OnChangeSize(Table table, float oldWidth, float oldHeight, float newWidth, float newHeight)
    {
      //Первоначальное значение 
      float C = 100000.0f;
      if (oldWidth != newWidth)
      {
        // Row headers come first and columns after them, and the write-back uses the same order,
        // so the indexes in Num and NewValue line up.
        int iC = table.RowHeaders.Count +
                table.Columns.Count;

        if (iC > 0)
        {
          float[] Num = new float[iC];

          int i = 0;
          foreach (TableItem header in table.RowHeaders)
          {
            // Example: oldWidth 200 and widths 50 and 150 give shares 25000 and 75000.
            Num[i++] = MulDiv(header.Width, C, oldWidth);
          }

          foreach (TableItem column in table.Columns)
          {
            Num[i++] = MulDiv(column.Width, C, oldWidth);
          }

          float[] NewValue = new float[iC];
          float LastNewValue = newWidth;
          for (int ii = 0; ii < iC - 1; ii++)
          {
            // With newWidth 300, the first item gets 25000*300/100000 = 75.
            NewValue[ii] = MulDiv(Num[ii], newWidth, C);

            if (NewValue[ii] < 4.0f)
              NewValue[ii] = 4.0f;

            LastNewValue -= NewValue[ii];
          }

          // The last item takes the rest, 300 - 75 = 225, so the sizes add up to newWidth unless
          // the minimum of 4 raised earlier items.
          NewValue[iC - 1] = LastNewValue;

          // If the remainder falls below 4, it is set to 4, and the sizes then add up to more than
          // the new total.
          if (NewValue[iC - 1] < 4.0f)
            NewValue[iC - 1] = 4.0f;

          i = 0;
          foreach (TableItem header in table.RowHeaders)
          {
            header.Width = NewValue[i++];
          }

          foreach (TableItem column in table.Columns)
          {
            column.Width = NewValue[i++];
          }
        }
      }

      if (oldHeight != newHeight)
      {
        // The vertical order is headers, column headers, rows and then footers, so the final item
        // in that sequence absorbs the remainder.
        int iC = table.Headers.Count +
                   table.ColumnHeaders.Count +
                   table.Rows.Count +
                   table.Footers.Count;

        if (iC > 0)
        {
          float[] Num = new float[iC];

          int i = 0;
          foreach (TableItem header in table.Headers)
          {
            Num[i++] = MulDiv(header.Height, C, oldHeight);
          }

          foreach (TableItem header in table.ColumnHeaders)
          {
            Num[i++] = MulDiv(header.Height, C, oldHeight);
          }

          foreach (TableItem row in table.Rows)
          {
            Num[i++] = MulDiv(row.Height, C, oldHeight);
          }

          foreach (TableItem footer in table.Footers)
          {
            Num[i++] = MulDiv(footer.Height, C, oldHeight);
          }

          float[] NewValue = new float[iC];
          float LastNewValue = newHeight;

          for (int ii = 0; ii < iC - 1; ii++)
          {
            NewValue[ii] = MulDiv(Num[ii], newHeight, C);

            if (NewValue[ii] < 4.0f)
              NewValue[ii] = 4.0f;

            LastNewValue -= NewValue[ii];
          }

          NewValue[iC - 1] = LastNewValue;

          if (NewValue[iC - 1] < 4.0f)
            NewValue[iC - 1] = 4.0f;

          i = 0;
          foreach (TableItem header in table.Headers)
          {
            header.Height = NewValue[i++];
          }

          foreach (TableItem header in table.ColumnHeaders)
          {
            header.Height = NewValue[i++];
          }

          foreach (TableItem row in table.Rows)
          {
            row.Height = NewValue[i++];
          }

          foreach (TableItem footer in table.Footers)
          {
            footer.Height = NewValue[i++];
          }
        }
      }
    }

    /// <summary>
    /// Копирование стратегии
    /// </summary>
    /// <returns> Новый объект - копия текущей стартегии </returns>
    public object Clone()
    {
      return this.MemberwiseClone();
    }

    #region Дополнительные методы


    /// <summary>
    /// Округление
    /// </summary>
    /// <param name="a">Множимое</param>
    /// <param name="b">Множитель</param>
    /// <param name="c">Делитель</param>
    /// <returns> Возвращает округлённый результат умножения деления</returns>
    private float MulDiv(float a, float b, float c)
    {
      double X = a, Y = b, Z = c;
      // a * Y is computed in double, and Math.Round uses its default midpoint-to-even rule, so 2.5
      // becomes 2.
      double res = (a * Y) / Z;
      float ii = (float)Math.Round(res);
      return ii;
    } 

    #endregion
  }

}

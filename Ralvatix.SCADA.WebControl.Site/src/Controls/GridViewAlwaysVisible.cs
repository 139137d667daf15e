using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// GridView с всегда видимым заголовком для GridView объекта.
  /// </summary>
  public class GridViewAlwaysVisible : GridView {
    /// <summary>
    /// Строка заголовка.
    /// </summary>
    private GridViewRow _headerRow;

    /// <summary>
    /// Строка подвала.
    /// </summary>
    private GridViewRow _footerRow;

    /// <summary>
    /// Заголовок элемента управления GridView.
    /// </summary>
    public override GridViewRow HeaderRow {
      // When the base grid creates no header, as with no rows, the header built in
      // CreateChildControls is returned.
      get { return base.HeaderRow ?? _headerRow; }
    }

    /// <summary>
    /// Нижней колонтитул элемента управления GridView.
    /// </summary>
    public override GridViewRow FooterRow {
      get { return base.FooterRow ?? _footerRow; }
    }

    /// <summary>
    /// Создает внутреннюю иерархию структур для GridView объекта.
    /// </summary>
    /// <param name="dataSource">Источник данных</param>
    /// <param name="dataBinding">Определяет возникает ли внутренний вызов DataBind(true)</param>
    /// <returns>Возвращает 0 если источник данных не содержит ни одной записи</returns>
    protected override int CreateChildControls(IEnumerable dataSource, bool dataBinding) {
      int numRows = base.CreateChildControls(dataSource, dataBinding);
      // With no data rows the base output is replaced by a table with the header and one
      // empty-data row.
      if(numRows == 0) {
        Table table = CreateChildTable();
        Controls.Clear();
        Controls.Add(table);

        DataControlField[] fields;
        if (AutoGenerateColumns) {
          // Автогенерация полей.
          var ds = new PagedDataSource();
          ds.DataSource = dataSource;
          ICollection columns = CreateColumns(ds, true);
          fields = new DataControlField[columns.Count];
          columns.CopyTo(fields, 0);
        }
        else {
          // Взять коллекцию из объекта.
          fields = new DataControlField[Columns.Count];
          Columns.CopyTo(fields, 0);
        }

        TableRowCollection rows = table.Rows;
        // -1 as row and data index marks a row that holds no data item.
        _headerRow = CreateRow(-1, -1, DataControlRowType.Header, DataControlRowState.Normal);
        InitializeRow(_headerRow, fields, rows);

        var row = new GridViewRow(-1, -1, DataControlRowType.EmptyDataRow, DataControlRowState.Normal);
        var cell = new TableCell
                     {
                       ColumnSpan = fields.Length,
                       Width = Unit.Percentage(100.0)
                     };

        if(EmptyDataTemplate != null) {
          EmptyDataTemplate.InstantiateIn(cell);
        } else if(!string.IsNullOrEmpty(EmptyDataText)) {
          cell.Controls.Add(new LiteralControl(EmptyDataText));
        }
        row.Cells.Add(cell);

        // The same create, add, bind and bound order as InitializeRow, so RowCreated and
        // RowDataBound handlers also see the empty row.
        var e = new GridViewRowEventArgs(row);
        OnRowCreated(e);
        rows.Add(row);
        row.DataBind();
        OnRowDataBound(e);
        row.DataItem = null;
      }
      return numRows;
    }

    /// <summary>
    /// Инициализация строк в таблице.
    /// </summary>
    /// <param name="row">Строка</param>
    /// <param name="fields">Ссылка на коллекцию с полями</param>
    /// <param name="newRows">Список строк</param>
    private void InitializeRow(GridViewRow row, DataControlField[] fields, TableRowCollection newRows) {
      // Fills the cells from the fields before raising RowCreated, then adds and binds the row.
      var rowEventArgs = new GridViewRowEventArgs(row);
      InitializeRow(row, fields);
      OnRowCreated(rowEventArgs);
      newRows.Add(row);
      row.DataBind();
      OnRowDataBound(rowEventArgs);
      row.DataItem = null;
    }
  }
}

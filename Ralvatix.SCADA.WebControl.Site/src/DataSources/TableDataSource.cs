using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Site.DataSources {
  /// <summary>
  /// Таблица данных для источника данных произвольного пользовательского 
  /// элемента управления UserControl.
  /// </summary>
  [Serializable]
  [AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
  public class TableDataSource : DataSourceControl {

    /// <summary>
    /// Stays null until Table is assigned; GetViewNames and the view constructor dereference it
    /// without a check.
    /// </summary>
    private DataTable _table;

    /// <summary>
    /// Таблица данных для источника данных произвольного пользовательского
    /// элемента управления UserControl.
    /// </summary>
    public DataTable Table {
      get { return _table; }
      set {
        // Assigning the same table reference raises no change event, so bound controls do not
        // rebind.
        if(_table == value) {
          return;
        }
        _table = value;
        RaiseDataSourceChangedEvent(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Получает или создает источник данных для таблицы.
    /// </summary>
    /// <param name="viewName">Имя представления для таблицы</param>
    /// <returns>Источник данных таблицы</returns>
    protected override DataSourceView GetView(string viewName) {
      // The requested view name is ignored; every call builds a new view over a fresh copy of
      // Table.
      return new DataTableSourceView(this, string.Empty);
    }

    /// <summary>
    /// Получить список объектов DataView, привязанных к данному источнику данных.
    /// </summary>
    /// <returns>Список объектов DataView, привязанных к данному источнику данных</returns>
    protected override System.Collections.ICollection GetViewNames() {
      // Reports the table's own name as the single view name.
      return new List<string> { _table.TableName };
    }

  }

  /// <summary>
  /// Источник данных для DataView для элемента управления UserControl.
  /// </summary>
  public class DataTableSourceView : DataSourceView {

    private DataView _view;
    private TableDataSource _tableSource;

    /// <summary>
    /// Конструктор источника данных таблицы для произвольного
    /// элемента управления UserControl.
    /// </summary>
    /// <param name="owner">Владелец источника данных</param>
    /// <param name="viewName">Имя представления</param>
    public DataTableSourceView(IDataSource owner, string viewName)
        : base(owner, viewName) {
      _tableSource = owner as TableDataSource;
      if(_tableSource != null) {
        // The view works on a copy with accepted changes, so later edits to Table do not reach
        // this view and the copy has no pending row states.
        var copyPoint = _tableSource.Table.Copy();
        copyPoint.AcceptChanges();
        _view = new DataView(copyPoint);
      }
    }

    /// <summary>
    /// Метод получения данных для последующей привязки.
    /// </summary>
    /// <param name="arguments">Аргументы запроса</param>
    /// <returns>DataView таблицы DataTable</returns>
    protected override System.Collections.IEnumerable ExecuteSelect(DataSourceSelectArguments arguments) {
      return _view;
    }

    /// <summary>
    /// Определяет, может ли источник данных обновляться.
    /// </summary>
    public override bool CanUpdate {
      get { return true; }
    }
    
    /// <summary>
    /// Выполняет обновление данных.
    /// </summary>    
    protected override int ExecuteUpdate(System.Collections.IDictionary keys, System.Collections.IDictionary values, System.Collections.IDictionary oldValues) {
      return base.ExecuteUpdate(keys, values, oldValues);
    }
  }

  /// <summary>
  /// Данные для ObjectDataSource.
  /// </summary>
  public class TableObjectDataSource {

    /// <summary>
    /// Данные.
    /// </summary>
    public DataTable Table { get; set; }

    /// <summary>
    /// Выборка.
    /// </summary>
    /// <returns>Выборка для источника данных</returns>
    public System.Collections.IEnumerable Select() {
      return GetView();
    }

    /// <summary>
    /// Получение объекта для привязки ObjectDataSource.
    /// </summary>
    /// <returns>Объект со ссылкой на объект таблицы DataTable</returns>
    private DataView GetView() {
      if(Table == null) {
        throw new ArgumentNullException("Table");
      }
      // Each Select returns a view over a fresh copy, so edits made through the view never reach
      // Table.
      return new DataView(Table.Copy());
    }

    /// <summary>
    /// Обновить поле видимости компонента.
    /// </summary>    
    public void Update(int id, bool value) {
      if(id < 0) {
        throw new ArgumentException("id меньше нуля");
      }
      if(Table == null) {
        throw new ArgumentNullException("Table");
      }
      if(Table.PrimaryKey.Length == 0) {
        throw new MissingPrimaryKeyException("Primary key not found");
      }
      if(Table.PrimaryKey[0].DataType != typeof(int)) {
        throw new ArgumentException("Column type must be: int");
      }
      // The id is used as a row position, not a key lookup; the primary key checks above only
      // require an int key column to exist.
      if(Table.Rows.Count <= id) {
        throw new ArgumentOutOfRangeException("id", "Row id is out of range");
      }
      // Writes to the column named "Selected" in the row at position id.
      int columnIndex = Table.Columns.IndexOf("Selected");
      Table.Rows[id][columnIndex] = value;
    }

  }

}

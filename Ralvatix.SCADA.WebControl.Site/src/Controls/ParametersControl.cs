/*
 * Builds a table with one row for each non-hidden parameter: an HTML-encoded label cell and a
 * user-control editor chosen by the parameter's kind. The parameter array is kept in view state.
 * Setting Parameters stores a copy and rebuilds the rows. After view state loads, the rows are
 * rebuilt again so the editors pick up posted values. Reading Parameters returns every stored
 * parameter in order, with hidden ones as stored and visible ones as rebuilt by their editors.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// Таблица параметров вида: подпись и редактор для каждого видимого параметра. Редактор выбирается
  /// по параметру: множественный выбор, выбор из допустимых значений, логическое значение,
  /// дата и время, иначе текстовое поле.
  /// </summary>
  public class ParametersControl : CompositeControl {
    private const string ParametersKey = "Parameters";

    private readonly List<ParameterEditor> _editors = new List<ParameterEditor>();

    protected override HtmlTextWriterTag TagKey {
      get { return HtmlTextWriterTag.Table; }
    }

    protected override void LoadViewState(object savedState) {
      base.LoadViewState(savedState);
      // The editors are rebuilt from the parameters kept in the view state, so that they take their posted values.
      ChildControlsCreated = false;
    }

    public IEnumerable<IWebParameter> Parameters {
      get {
        var result = new List<IWebParameter>();
        var stored = (IWebParameter[])ViewState[ParametersKey] ?? new IWebParameter[0];
        EnsureChildControls();
        int editorIndex = 0;
        foreach(IWebParameter parameter in stored) {
          // Editors exist only for non-hidden parameters, in the same order, so editorIndex
          // advances only on those. For example, stored [A, hidden B, C] maps A to editor 0 and C
          // to editor 1.
          result.Add(parameter.Hidden ? parameter : _editors[editorIndex++].Parameter);
        }
        return result;
      }
      set {
        // A null value clears the stored array, and CreateChildControls then builds no rows.
        ViewState[ParametersKey] = value == null ? null : new List<IWebParameter>(value).ToArray();
        ChildControlsCreated = false;
        EnsureChildControls();
      }
    }

    protected override void CreateChildControls() {
      Controls.Clear();
      _editors.Clear();
      var stored = (IWebParameter[])ViewState[ParametersKey];
      if(stored == null) {
        return;
      }
      foreach(IWebParameter parameter in stored) {
        if(parameter.Hidden) {
          continue;
        }
        var editor = (ParameterEditor)Page.LoadControl(GetEditorPath(parameter));
        // The editor ID is derived from the parameter's Id, so each rebuild gives the editor the
        // same ID and posted values reach it.
        editor.ID = ParametersUtilities.GuidToName(parameter.Id);

        var row = new TableRow();
        // Falls back to Name when VisibleName is null.
        var labelCell = new TableCell { Text = Page.Server.HtmlEncode(parameter.VisibleName ?? parameter.Name) };
        var editorCell = new TableCell();
        editorCell.Controls.Add(editor);
        row.Cells.Add(labelCell);
        row.Cells.Add(editorCell);
        Controls.Add(row);

        editor.Parameter = parameter;
        _editors.Add(editor);
      }
    }

    private static string GetEditorPath(IWebParameter parameter) {
      // The checks run in order, so a multivalue parameter gets the checked combo box even when it
      // also has available values or a bool or DateTime type.
      if(parameter.IsMultivalue) {
        return "~/Controls/CheckedComboBox.ascx";
      }
      if(parameter.AvailableValue != null) {
        return "~/Controls/SelectedComboBox.ascx";
      }
      if(parameter.DataType == typeof(bool)) {
        return "~/Controls/BoolDropDownControl.ascx";
      }
      if(parameter.DataType == typeof(DateTime)) {
        return "~/Controls/DateTimeControl.ascx";
      }
      return "~/Controls/TextBoxValidated.ascx";
    }
  }

  /// <summary>
  /// Таблица параметров без сворачиваемой панели.
  /// </summary>
  public class NonCollapsibleParametersControl : ParametersControl {
  }
}

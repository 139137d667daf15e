/*
 * Lets the user pick pen bindings by checking nodes in the tree on the left, and shows the checked
 * ones in a virtual-mode grid on the right. Each check or uncheck goes through the AfterCheck
 * handler, which keeps _checkedBindings in sync and starts a 250 ms timer; when the timer ticks,
 * the grid's row count is brought up to date. The grid reads its cell values from that list by row
 * index. The grid's delete commands uncheck the matching tree nodes instead of editing the list.
 * On every idle pass, OK is enabled only if all checked bindings are valid. AddPensFromBinding
 * shows the dialog and turns each selection into a PenTrend.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
  public partial class AddPensFromBindingForm : Form
  {
    #region Constants
    private const string HELP_TOPIC = "AnalyticTrend_AddPensOnBindings";
    /// <summary>
    /// VALID and INVALID serve both as icon resource names and as ImageList keys, so
    /// CellValueNeeded finds the images by these same strings.
    /// </summary>
    private const string VALID = "Ok_small.ico";
    private const string INVALID = "exclamation_small.ico";
    #endregion

    #region Fields
    private BindingGroupCollection _bindingGroups;
    /// <summary>
    /// Row i of the grid shows _checkedBindings[i], so the order of this list is the grid's row
    /// order.
    /// </summary>
    private readonly List<BindingForPen> _checkedBindings = new List<BindingForPen>();
    #endregion

    #region Constructor
    public AddPensFromBindingForm()
    {
      InitializeComponent();
      Localize();
      _toolStripTextBox_filterPattern.TextBox.TextChanged += TextBox_TextChanged;
      _toolStripTextBox_filterPattern.Text = _penBindingsTreeView.FilterPattern;
      // Application.Idle is a static event, so Dispose removes this handler again.
      Application.Idle += ApplicationOnIdle;
    }
    #endregion

    #region Methods
    private void ApplicationOnIdle(object sender, EventArgs eventArgs)
    {
      UpdateCommands();
    }

    private void Localize()
    {
      Icon = LR.GetIcon("AddPenTrendBind.ico");
      Text = Strings.AddPensFromBindingFormText;
      _button_ok.Text = Strings.OkButton;
      _button_cancel.Text = Strings.Cancel;
      _button_help.Text = Strings.Help;
      _toolStripButton_applyFilter.Text = Strings.FilterText;
      // These icons replace the images that the designer loaded from resources.
      _toolStripButton_applyFilter.Image = LR.GetIcon("EditMaskOrExpression.ico").ToBitmap();
      _toolStripButton_Refresh.Text = Strings.Refresh;
      _toolStripButton_Refresh.Image = LR.GetIcon("Refreshing.ico").ToBitmap();
      _toolStripButton_checkAll.Text = Strings.SelectAllText;
      _toolStripButton_checkAll.Image = LR.GetIcon("CheckAll.ico").ToBitmap();
      _toolStripButton_uncheckAll.Text = Strings.DeSelectAllText;
      _toolStripButton_uncheckAll.Image = LR.GetIcon("UnCheckAll.ico").ToBitmap();
      _toolStripButton_deleteInvalid.Text = Strings.DeleteInvalid;
      _toolStripButton_deleteInvalid.Image = LR.GetIcon("DeleteInvalid.ico").ToBitmap();
      _toolStripButton_deleteSelected.Text = Strings.DeleteSelected;
      _toolStripButton_deleteSelected.Image = LR.GetIcon("UnSelectAll.ico").ToBitmap();
      _toolStripButton_deleteAll.Text = Strings.DeleteAllSelected;
      _toolStripButton_deleteAll.Image = LR.GetIcon("Delete.ico").ToBitmap();
      _toolStripButton_selectInvalid.Text = Strings.SelectInvalid;
      _toolStripButton_selectInvalid.Image = LR.GetIcon("SelectInvalid.ico").ToBitmap();
      _isValidColumn.HeaderText = Strings.Validating;
      _penNameColumn.HeaderText = Strings.Pens_Name;
      _penBindingColumn.HeaderText = Strings.PenBindingSources;
      _helpProvider.HelpNamespace = HelpUtilities.GetHelpFileName();
      _helpProvider.SetHelpKeyword(this, $"{HELP_TOPIC}.htm");
      // Both keys must be added before the grid asks for its first cell value.
      _imageList_validation.Images.Add(VALID, LR.GetIcon(VALID));
      _imageList_validation.Images.Add(INVALID, LR.GetIcon(INVALID));
    }

    public BindingGroupCollection BindingGroups
    {
      get => _bindingGroups;

      set
      {
        // This is a reference comparison, so assigning the same collection again does not re-point
        // the tree.
        if (_bindingGroups == value)
          return;

        _bindingGroups = value;
        _penBindingsTreeView.AnalyticChart = _bindingGroups.Owner;
      }
    }

    /// <summary>
    /// This is the live list, not a copy, so it reflects checks made after the call.
    /// </summary>
    public IList<BindingForPen> Selected => _checkedBindings;

    public static void AddPensFromBinding(BindingGroupCollection bindingGroups, Trend trend)
    {
      Constraints.ParameterNotNull(bindingGroups, "bindingGroups");
      Constraints.ParameterNotNull(trend, "trend");

      using (AddPensFromBindingForm dialog = new AddPensFromBindingForm())
      {
        dialog.BindingGroups = bindingGroups;

        if (dialog.ShowDialog() == DialogResult.OK)
        {
          foreach (BindingForPen bindingForPen in dialog.Selected)
          {
            // The pen gets the result of Clone rather than the binding object held by the dialog.
            PenTrend pen = new PenTrend(trend, bindingForPen.PenName, (HistoricalServiceInterfaces.TrendBinding.PenSourceInfo)bindingForPen.Binding.Clone());
            // Names are read again on every pass so that pens added earlier in this loop count as
            // taken. For example, two selections both named "Temp" on a trend that already has
            // "Temp" each get a unique name.
            IList<string> names = trend.Pens.GetPenNames();

            if (names.Contains(pen.FullName))
              pen.Name = ArrayUtilities.CreateUniqueName(names, pen.FullName);

            trend.Pens.Add(pen);
          }
        }
      }
    }

    /// <summary>
    /// Only the direct children of RootNode are passed to CheckNode.
    /// </summary>
    private void CheckNodes(bool check)
    {
      foreach (TreeNode node in _penBindingsTreeView.RootNode.Nodes)
        _penBindingsTreeView.CheckNode(node, check);
    }

    private void TextBox_TextChanged(object sender, EventArgs e)
    {
      _penBindingsTreeView.FilterPattern = _toolStripTextBox_filterPattern.Text;
    }

    private void _toolStripButton_applyFilter_Click(object sender, EventArgs e)
    {
      // This toggles the filter: the first click makes the pattern editable and turns filtering
      // on, and a second click reverses both. The pattern is pushed before FilterEnabled so the
      // tree filters with the current text.
      bool filterEnabled = !_toolStripButton_applyFilter.Checked;
      _toolStripTextBox_filterPattern.ReadOnly = !filterEnabled;
      _toolStripButton_applyFilter.Checked = filterEnabled;
      _penBindingsTreeView.FilterPattern = _toolStripTextBox_filterPattern.Text;
      _penBindingsTreeView.FilterEnabled = filterEnabled;
    }

    private void _toolStripButton_Refresh_Click(object sender, EventArgs e)
    {
      _penBindingsTreeView.Rebuild();
    }

    private void _toolStripButton_checkAll_Click(object sender, EventArgs e)
    {
      CheckNodes(true);
    }

    private void _toolStripButton_uncheckAll_Click(object sender, EventArgs e)
    {
      CheckNodes(false);
    }

    private void _toolStripButton_deleteAll_Click(object sender, EventArgs e)
    {
      // The query runs over a copy, so the loop is unaffected when unchecking removes entries from
      // _checkedBindings through AfterCheck.
      var nodes = from selection in new List<BindingForPen>(_checkedBindings)
                  select _penBindingsTreeView.GetNode(selection)
                  into node where node != null select node;

      foreach (TreeNode node in nodes)
        _penBindingsTreeView.CheckNode(node, false);
    }

    private void _toolStripButton_deleteSelected_Click(object sender, EventArgs e)
    {
      // The snapshot keeps each row index pointing to the binding that row showed, even while
      // unchecking shrinks the live list.
      BindingForPen[] checkedBindings = _checkedBindings.ToArray();

      foreach (DataGridViewRow row in _dataGridView_selected.SelectedRows)
      {
        ArrayUtilities.CheckBounds(checkedBindings, row.Index);
        BindingForPen binding = checkedBindings[row.Index];

        TreeNode node = _penBindingsTreeView.GetNode(binding);

        if (node != null)
          _penBindingsTreeView.CheckNode(node, false);
      }
    }

    private void _button_ok_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void _button_cancel_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void _button_help_Click(object sender, EventArgs e)
    {
      HelpUtilities.ShowTopic(this, HELP_TOPIC);
    }

    private void _penBindingsTreeView_AfterCheck(object sender, TreeViewEventArgs e)
    {
      TreeNode node = e.Node;

      // Nodes without a BindingForPen tag leave the list unchanged, but they still start the
      // timer.
      if (node.Tag is BindingForPen)
      {
        BindingForPen binding = node.Tag as BindingForPen;

        if (_penBindingsTreeView.IsNodeChecked(node))
        {
          // The Contains check keeps a binding from being listed twice when its node is checked
          // again.
          if (!_checkedBindings.Contains(binding))
            _checkedBindings.Add(binding);
        }
        else
        {
          _checkedBindings.Remove(binding);
        }
      }

      // Start on a timer that is already running leaves it running, so a burst of checks leads to
      // a single grid resync at the next tick.
      _timer_selectionUpdate.Start();
    }

    private void _penBindingsTreeView_RefreshCompleted(object sender, EventArgs e)
    {
      // A rebuild replaces the nodes, so the list is copied, cleared, and the bindings are checked
      // again. Bindings with no node in the new tree drop out, and AfterCheck adds back the ones
      // that are found.
      List<BindingForPen> checkedBindings = new List<BindingForPen>(_checkedBindings);
      _checkedBindings.Clear();
      var nodesWithCheckedBindings = from binding in checkedBindings
                                     select _penBindingsTreeView.GetNode(binding)
                                     into node where node != null select node;

      foreach (TreeNode node in nodesWithCheckedBindings)
        _penBindingsTreeView.CheckNode(node, true);
    }

    private void _dataGridView_selected_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
    {
      int row = e.RowIndex;

      // The grid's RowCount can lag behind the list until the timer ticks, so rows past the end
      // are left empty.
      if (row < 0 || row >= _checkedBindings.Count)
        return;

      BindingForPen binding = _checkedBindings[row];

      if (e.ColumnIndex == _isValidColumn.Index)
      {
        e.Value = _imageList_validation.Images[(binding.IsValid ? VALID : INVALID)];
      }
      else if (e.ColumnIndex == _penNameColumn.Index)
      {
        e.Value = binding.PenName;
      }
      else if (e.ColumnIndex == _penBindingColumn.Index)
      {
        e.Value = binding.Binding;
      }
    }

    private void _toolStripButton_deleteInvalid_Click(object sender, EventArgs e)
    {
      // This query also iterates over a copy, because unchecking can change _checkedBindings
      // during the loop.
      var invalidPens = from binding in new List<BindingForPen>(_checkedBindings)
                        where binding.IsValid == false select binding;

      foreach (BindingForPen binding in invalidPens)
      {
        TreeNode node = _penBindingsTreeView.GetNode(binding);

        if (node != null)
          _penBindingsTreeView.CheckNode(node, false);
      }
    }

    private void _toolStripButton_selectInvalid_Click(object sender, EventArgs e)
    {
      // Syncing first makes sure rows 0 to count-1 exist before they are selected by index. Rows
      // that are already selected stay selected.
      SyncSelectedGrid();
      int count = _checkedBindings.Count;

      for (int i = 0; i < count; ++i)
      {
        BindingForPen binding = _checkedBindings[i];

        if (binding.IsValid == false)
          _dataGridView_selected.Rows[i].Selected = true;
      }
    }

    private void SyncSelectedGrid()
    {
      // When the counts match, a repaint is enough. Otherwise the grid is reset to zero rows and
      // then sized again, so it discards its old rows and asks for fresh values. For example, if
      // the list drops from 3 to 2, the grid goes 3 → 0 → 2.
      if (_checkedBindings.Count == _dataGridView_selected.RowCount)
      {
        _dataGridView_selected.Invalidate();
      }
      else
      {
        _dataGridView_selected.RowCount = 0;
        _dataGridView_selected.RowCount = _checkedBindings.Count;
      } 
    }

    private void _timer_selectionUpdate_Tick(object sender, EventArgs e)
    {
      // The timer is stopped first so that each burst of checks produces only one sync.
      _timer_selectionUpdate.Stop();
      SyncSelectedGrid();
    }

    private void UpdateCommands()
    {
      // TrueForAll returns true for an empty list, so OK stays enabled when nothing is checked.
      bool hasValidCheckedBindings = _checkedBindings.TrueForAll(binding => binding.IsValid);
      _button_ok.Enabled = hasValidCheckedBindings;
    }

    protected override void Dispose(bool disposing)
    {
      // The Idle handler is removed together with the components, only on an explicit dispose.
      if (disposing && components != null)
      {
        components.Dispose();
        Application.Idle -= ApplicationOnIdle;
      }

      base.Dispose(disposing);
    } 
    #endregion
  }
}

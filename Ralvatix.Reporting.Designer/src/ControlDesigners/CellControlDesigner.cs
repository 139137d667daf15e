/*
 * Design-time behaviour for a report table cell: drops from the toolbox, or of components already
 * on the surface, either replace the cell in its parent ReportTable or, for a scrollable cell,
 * fall through to the standard container handling. Drag enter and drag over share
 * SetDragDropEffect to choose Copy, Move or None, and the drop itself runs inside one undo
 * transaction. Right-clicking rebuilds two selection maps with FillMaps. It then offers Split when
 * a selected cell spans several columns, or Merge when selected cells in one row touch. The Merge
 * and Split commands later read those maps, so they act on the selection as it was when the
 * context menu opened.
 */
using Ralvatix.Tools.UndoServices;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Designer;
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DesignStrings = Ralvatix.Reporting.Designer.Resources.Strings;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal class CellControlDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Created once in Initialize and registered with the menu command service only while the
        /// context menu offers them.
        /// </summary>
        MenuCommand m_mergeCommand;
        MenuCommand m_splitCommand;
        /// <summary>
        /// Maps a row index to the columns of the selected cells in that row, rebuilt by FillMaps
        /// on each context menu; a selection spread over rows 0 and 2 gives two keys.
        /// </summary>
        Dictionary<int, List<int>> m_selectedControlsMap = new Dictionary<int, List<int>>();
        /// <summary>
        /// Holds one {column, row} pair for each selected cell spanning more than one column; the
        /// column comes first, and SplitCells reads the pair in that order.
        /// </summary>
        List<int[]> m_selectedMultyColumnsControlsMap = new List<int[]>();

        /// <summary>
        /// The grid is drawn only for a scrollable cell; the getter ignores whatever the setter
        /// passed on to the base property.
        /// </summary>
        protected override bool DrawGrid
        {
            get
            {
                return Control is ScrollableControl;
            }
            set
            {
                base.DrawGrid = value;
            }
        }

        /// <summary>
        /// Falls back to UndoPolicy.Disabled when the host offers no UndoPolicy service.
        /// </summary>
        private UndoPolicy UndoPolicy
        {
            get
            {
                return (UndoPolicy) GetService(typeof (UndoPolicy)) ?? UndoPolicy.Disabled;
            }
        }
        /// <summary>
        /// The commands are built here but not registered; OnContextMenu adds and removes them as
        /// the selection allows.
        /// </summary>
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
            m_mergeCommand = new MenuCommand(delegate
                                                 {
                                                     MergeCells();
                                                 }, ReportMenuCommands.MergeCells);
            m_splitCommand = new MenuCommand(delegate
                                                 {
                                                     SplitCells();
                                                 }, ReportMenuCommands.SplitCells);
            
        }

        /// <summary>
        /// Adds the command only when no command with the same ID is registered, so repeated menus
        /// add no duplicates; removal looks the command up by ID and removes the registered
        /// instance, which may be another object. Without a menu command service it does nothing.
        /// </summary>
        void AddRemoveCommand(MenuCommand command, bool isAdd)
        {
            IMenuCommandService cmdservice =
                (IMenuCommandService) GetService(typeof (IMenuCommandService));
            if (cmdservice == null) return;

            if (isAdd)
            {
                if (cmdservice.FindCommand(command.CommandID) == null)
                {
                    cmdservice.AddCommand(command);
                }
            }
            else
            {
                MenuCommand command2 = cmdservice.FindCommand(command.CommandID);
                if (command2 != null)
                {
                    cmdservice.RemoveCommand(command2);
                }
            }
        }


        /// <summary>
        /// Only a cell inside a ReportTable or a scrollable cell accepts child controls.
        /// </summary>
        public override bool CanParent(Control control)
        {
            return Control.Parent is ReportTable || Control is ScrollableControl;
        }

        /// <summary>
        /// SetDragDropEffect returns false only for a scrollable cell, so the base drag handling
        /// runs in just that case.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs de)
        {
            if (!SetDragDropEffect(de))
            {
                base.OnDragEnter(de);
            }
        }

        protected override void OnDragOver(DragEventArgs de)
        {
            if (!SetDragDropEffect(de))
            {
                base.OnDragOver(de);
            }
        }

        /// <summary>
        /// Chooses the drag effect and returns true once it has set one. Toolbox items get Copy
        /// inside a table unless they are a ReportLine, and None outside a table. A drag of
        /// existing components gets Move only when the data object is of the designer's drag type,
        /// the cell is in a table and the first selected component is not a ReportLine. Everything
        /// else gets None.
        /// </summary>
        private bool SetDragDropEffect(DragEventArgs de)
        {
            if (Control is ScrollableControl) return false;
            var toolboxItem = de.Data.GetData(typeof(ToolboxItem)) as ToolboxItem;
            if (toolboxItem != null)
            {
                if (Control.Parent is ReportTable)
                {
                    de.Effect = toolboxItem.TypeName == typeof(ReportLine).FullName ? DragDropEffects.None:
                        DragDropEffects.Copy;
                }
                else
                {
                    de.Effect = DragDropEffects.None;
                }
            }
            else if (DroppedDataTypeIsValid(de.Data.GetType()) && Control.Parent is ReportTable && CanAddControl())
            {
                de.Effect = DragDropEffects.Move;
            }
            else
            {
                de.Effect = DragDropEffects.None;
            }
            return true;
        }

        /// <summary>
        /// Compares against the type named by the assembly-qualified string; if Type.GetType cannot
        /// load it, it returns null and the check is false for every data object.
        /// </summary>
        static bool DroppedDataTypeIsValid(Type dateType)
        {
            return dateType ==
                   Type.GetType(
                       "System.Windows.Forms.Design.Behavior.DropSourceBehavior+BehaviorDataObject, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
        }

        /// <summary>
        /// The dragged component is taken to be the first selected one, and a ReportLine may not be
        /// moved into a cell; without a selection service the answer is false.
        /// </summary>
        private bool CanAddControl()
        {
            ISelectionService selectionService = (ISelectionService) GetService(typeof (ISelectionService));
            ArrayList selectedComponents = null;
            if (selectionService != null)
            {
                selectedComponents = new ArrayList(selectionService.GetSelectedComponents());
            }

            return selectedComponents != null && !(selectedComponents[0] is ReportLine);
        }
        protected override System.ComponentModel.IComponent[] CreateToolCore(ToolboxItem tool, int x, int y, int width, int height, bool hasLocation, bool hasSize)
        {
            // A scrollable cell is a real container, so the standard creation adds the new
            // component inside it.
            if (Control is ScrollableControl)
            {
                return base.CreateToolCore(tool, x, y, width, height, hasLocation, hasSize);
            }
            if (Control.Parent != null && Control.Parent is ReportTable)
            {
                IDesignerHost idh = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (idh == null)
                    return null;
                if (GetParentTableDesigner(Control.Parent) != null)
                {
                    // ReportLine tools are skipped, so dropping a line onto a plain cell creates
                    // nothing.
                    if (tool != null && tool.TypeName != typeof(ReportLine).FullName)
                    {
                        // The new component replaces this cell in the parent table; null is
                        // returned either way.
                        Control control = (Control)tool.CreateComponents(idh)[0];
                        ((ReportTable)Control.Parent).ReplaceControl(Control, control);

                        // The new control becomes the selection, so it is the one shown as
                        // selected after the drop.
                        var selectionService = (ISelectionService)GetService(typeof(ISelectionService));
                        if (selectionService != null)
                        {
                            selectionService.SetSelectedComponents(new List<Control> { control });
                        }
                    }
                    return null;
                }
            }

            return null;
        }

        protected override void OnDragDrop(DragEventArgs de)
        {
            // The whole drop is one undo transaction; it is committed before the early return after
            // a base drop and when the method reaches the end.
            using (var transaction = TransactionSequence.Create(UndoPolicy,
                DesignStrings.DragDropOperation))
            {
                if (Control.Parent is ReportTable)
                {
                    if (GetParentTableDesigner(Control.Parent) != null)
                    {
                        var toolboxItem = (ToolboxItem) de.Data.GetData(typeof (ToolboxItem));
                        if (toolboxItem != null)
                        {
                            // A scrollable cell adds the toolbox item as a child through the base
                            // drop.
                            if (Control is ScrollableControl)
                            {
                                base.OnDragDrop(de);
                                if (transaction != null)
                                    transaction.Commit();
                                return;
                            }
                            else
                            {
                                // Without a designer host the cell stays as it is, but the toolbox
                                // selection below is still cleared.
                                var idh = (IDesignerHost)GetService(typeof(IDesignerHost));
                                if (idh != null)
                                {
                                    ((ReportTable)Control.Parent).ReplaceControl(Control, (Control)toolboxItem.CreateComponents(idh)[0]);
                                }
                                // Clearing the selected toolbox item ends the tool after this
                                // single drop.
                                var svs = (IToolboxService)GetService(typeof(IToolboxService));
                                if (svs != null)
                                {
                                    svs.SetSelectedToolboxItem(null);
                                }
                            }
                            
                        }
                        else //default components's drag and drop
                        {
                            // The dragged control is the first selected component; when that is
                            // this cell, the drop changes nothing.
                            var selSrv = (ISelectionService)GetService(typeof(ISelectionService));
                            ArrayList selectedComponents = null;
                            if (selSrv != null)
                            {
                                selectedComponents = new ArrayList(selSrv.GetSelectedComponents());
                            }
                            Control draggedControl = null;
                            if (selectedComponents != null) draggedControl = (Control) selectedComponents[0];
                            
                            // Three cases follow. A scrollable cell takes a control from outside
                            // any table as a child through the base drop. A control from the same
                            // table goes through ReplaceControlInTable. Any other control goes
                            // through ReplaceControl and takes this cell's place.
                            if (draggedControl != null && draggedControl != Control)
                            {
                                if (Control is ScrollableControl && draggedControl.Parent != null 
                                    && !(draggedControl.Parent is ReportTable))
                                {
                                    base.OnDragDrop(de);
                                }
                                else if (draggedControl.Parent != null 
                                    && draggedControl.Parent == Control.Parent)
                                {
                                    ((ReportTable)Control.Parent).ReplaceControlInTable(Control, draggedControl);
                                }
                                else
                                {
                                    ((ReportTable)Control.Parent).ReplaceControl(Control, draggedControl);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A cell outside a table handles the drop like any ordinary parent control.
                    base.OnDragDrop(de);
                }
                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Both commands are removed first so that no command from an earlier menu stays
        /// registered; Split then wins over Merge whenever any selected cell spans several columns.
        /// </summary>
        protected override void OnContextMenu(int x, int y)
        {
            AddRemoveCommand(m_splitCommand, false);
            AddRemoveCommand(m_mergeCommand, false);
            if (Control.Parent is ReportTable)
            {
                TableDesigner.TableDesigner parentTableDesigner = GetParentTableDesigner(Control.Parent);
                if (parentTableDesigner != null)
                {
                    ReportTable reportTable = (ReportTable) parentTableDesigner.Control;
                    FillMaps(reportTable);

                    if (m_selectedMultyColumnsControlsMap.Count > 0)
                    {
                        AddRemoveCommand(m_splitCommand, true);
                    }
                    else if (CanMerge())
                    {
                        AddRemoveCommand(m_mergeCommand, true);
                    }
                }
            }
            base.OnContextMenu(x, y);
        }

        /// <summary>
        /// Merge is offered only when the selected cells of this table all lie in one row and at
        /// least two of them are neighbours: row 0 with columns {0, 2} gives false, while {0, 1, 3}
        /// gives true.
        /// </summary>
        private bool CanMerge()
        {
            if (m_selectedControlsMap.Count == 1)
            {
                foreach (int row in m_selectedControlsMap.Keys)
                {
                    List<int> selectedControlsInRow = m_selectedControlsMap[row];
                    foreach (int col in selectedControlsInRow)
                    {
                        if (selectedControlsInRow.Contains(col - 1) ||
                            selectedControlsInRow.Contains(col + 1))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the maps from the last FillMaps call. In each row the columns are sorted and split
        /// into runs of consecutive values, and each run of two or more is merged. For example, {3,
        /// 1, 2, 5} sorts to {1, 2, 3, 5}, giving one merge of 3 columns starting at column 1,
        /// while the lone 5 is left alone.
        /// </summary>
        private void MergeCells()
        {
            TableDesigner.TableDesigner parentTableDesigner = GetParentTableDesigner(Control.Parent);
            if (parentTableDesigner == null) return;
            ReportTable reportTable = (ReportTable) parentTableDesigner.Control;
            List<Control> mergedControls = new List<Control>();
            // Layout is suspended so the table is not laid out again after every single merge.
            reportTable.SuspendLayout();
            foreach (int row in m_selectedControlsMap.Keys)
            {
                int[] selectedControlCols = m_selectedControlsMap[row].ToArray();
                Array.Sort(selectedControlCols);
                int startCellCol = selectedControlCols[0];
                int colsInRow = 1;
                for (int i = 1; i < selectedControlCols.Length; i++)
                {
                    if (selectedControlCols[i - 1] + 1 == selectedControlCols[i])
                    {
                        colsInRow++;
                    }
                    else
                    {
                        if (colsInRow > 1)
                        {
                            mergedControls.Add(reportTable.MergeCells(row, startCellCol, colsInRow));
                        }
                        startCellCol = selectedControlCols[i];
                        colsInRow = 1;
                    }
                }
                // The last run ends with the array rather than at a gap, so it is merged after the
                // loop.
                if (colsInRow > 1)
                {
                    mergedControls.Add(reportTable.MergeCells(row, startCellCol, colsInRow));
                }
            }
            reportTable.ResumeLayout();

            var selectionService = (ISelectionService) GetService(typeof (ISelectionService));
            if (selectionService != null) selectionService.SetSelectedComponents(mergedControls);
        }

        /// <summary>
        /// Each multi-column cell recorded by FillMaps loses one column of span; a cell spanning 3
        /// columns ends up spanning 2.
        /// </summary>
        private void SplitCells()
        {
            TableDesigner.TableDesigner parentTableDesigner = GetParentTableDesigner(Control.Parent);
            if (parentTableDesigner == null) return;
            ReportTable reportTable = (ReportTable) parentTableDesigner.Control;
            reportTable.SuspendLayout();
            foreach (int[] colRowMap in m_selectedMultyColumnsControlsMap)
            {
                reportTable.DecrementCellColSpan(colRowMap[0], colRowMap[1], 1);
            }
            reportTable.ResumeLayout();
        }

        /// <summary>
        /// Replaces both maps with new ones on every call, so an earlier menu's selection never
        /// carries over; without a selection service they stay empty. Only selected controls whose
        /// parent is this table are counted, keyed by their row.
        /// </summary>
        private void FillMaps(TableLayoutPanel table)
        {
            m_selectedControlsMap = new Dictionary<int, List<int>>();
            m_selectedMultyColumnsControlsMap = new List<int[]>();

            ISelectionService selectionService = (ISelectionService) GetService(typeof (ISelectionService));
            if (selectionService == null) return;
            foreach (Control control in new ArrayList(selectionService.GetSelectedComponents()))
            {
                if (control.Parent == table)
                {
                    int row = table.GetRow(control);
                    int column = table.GetColumn(control);
                    if (!m_selectedControlsMap.ContainsKey(row))
                    {
                        m_selectedControlsMap.Add(row, new List<int>());
                    }
                    m_selectedControlsMap[row].Add(column);
                    if (table.GetColumnSpan(control) > 1)
                    {
                        m_selectedMultyColumnsControlsMap.Add(new[] {column, row});
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no designer host or when the component's designer is not a
        /// TableDesigner.
        /// </summary>
        TableDesigner.TableDesigner GetParentTableDesigner(IComponent control)
        {
            var idh = (IDesignerHost)GetService(typeof(IDesignerHost));
            IDesigner tableDesigner = null;
            if (idh != null)
            {
                tableDesigner = idh.GetDesigner(control);
            }

            return tableDesigner as TableDesigner.TableDesigner;
        }
    }
}

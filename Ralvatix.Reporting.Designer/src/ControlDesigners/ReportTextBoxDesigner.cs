/*
 * Designs a text box cell with in-place editing, an Expression verb and support for data-source
 * drops. WndProc enters edit mode on message 0x0201 when the box is already selected and no
 * toolbox item is chosen. While editing, most messages go straight to the control's default
 * procedure, and Enter without Shift, loss of focus or a selection change ends editing. A dropped
 * data-source field becomes an expression in the cell, and in a table details row it can also fill
 * the header and footer cells of the same column and bind the table's data set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Reporting.Designer.Resources;
using DataObject = Ralvatix.Reporting.Designer.DataSource.DataObject;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal class ReportTextBoxDesigner : CellControlDesigner
    {
        /// <summary>
        /// True between BeginEdit and EndEdit; while it is set, OnSelectionChanged is subscribed.
        /// </summary>
        private bool m_editMode;
        private DesignerVerbCollection m_verbs;
        private ISelectionService selectionService;
        private IToolboxService toolboxService;

        /// <summary>
        /// Built in Initialize, so this is null before then.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get { return m_verbs; }
        }

        /// <summary>
        /// Looked up on first use and cached after that; ToolboxService below works the same way.
        /// </summary>
        private ISelectionService SelectionService
        {
            get
            {
                if (selectionService == null)
                {
                    selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
                }

                return selectionService;
            }
        }

        private IToolboxService ToolboxService
        {
            get
            {
                if (toolboxService == null)
                {
                    toolboxService = (IToolboxService) GetService(typeof(IToolboxService));
                }

                return toolboxService;
            }
        }

        public override void Initialize(IComponent component)
        {
            EnableDragDrop(true);
            base.Initialize(component);
            m_verbs = new DesignerVerbCollection
                (new[] {new DesignerVerb(Strings.Expression, ShowExpressionWindow)});
        }

        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            // New text boxes start with empty text rather than whatever the base initialization
            // set.
            Control.Text = string.Empty;
        }

        private void ShowExpressionWindow(object sender, EventArgs e)
        {
            // The editor starts from the current value and gets this designer's services through
            // Provider; only an OK result writes the expression back.
            using (var builder = new ExpressionEditorExpandedForm(new Provider(this), ((ITextReportItemView) Control).Value))
            {
                if (builder.ShowDialog() == DialogResult.OK)
                {
                    ((ITextReportItemView) Control).Value = builder.Expression;
                }
            }
        }

        protected override void OnDragEnter(DragEventArgs de)
        {
            // Data-source objects are accepted as moves; all other data follows the base rules.
            if (de.Data.GetDataPresent(typeof(DataObject)))
            {
                de.Effect = DragDropEffects.Move;
            }
            else
            {
                base.OnDragEnter(de);
            }
        }

        protected override void OnDragOver(DragEventArgs de)
        {
            if (de.Data.GetDataPresent(typeof(DataObject)))
            {
                de.Effect = DragDropEffects.Move;
            }
            else
            {
                base.OnDragOver(de);
            }
        }

        protected override void OnDragDrop(DragEventArgs de)
        {
            // A data-source drop first binds an unbound parent table to the field's table and then
            // sets the cell value. A data-source object whose Value is not IDropData is ignored
            // and never reaches the base.
            var dropData = de.Data.GetData(typeof(DataObject)) as DataObject;
            if (dropData != null)
            {
                var data = dropData.Value as IDropData;
                if (data != null)
                {
                    SetDataSetName(data.TableName);
                    ((ITextReportItemView) Control).Value = CreateExpressionString(data);
                }
            }
            else
            {
                base.OnDragDrop(de);
            }
        }

        private void SetDataSetName(string dataSetName)
        {
            var table = Control.Parent as ReportTable;
            if (table != null)
            {
                // Only an empty data set name is filled, so the first field dropped into a table
                // decides its data set.
                if (string.IsNullOrEmpty(table.DataSetName))
                {
                    table.DataSetName = dataSetName;
                }
            }
        }

        private string CreateExpressionString(IDropData data)
        {
            // Outside a table, the value aggregates the field with First over its data set.
            var table = Control.Parent as ReportTable;
            if (table == null)
            {
                return GetFirstFieldExpression(data);
            }

            return GetExpressionValue(table, data);
        }

        private static string GetFirstFieldExpression(IDropData data)
        {
            // For field Name of table Orders this gives =First(Fields!Name.Value, "Orders").
            return string.Format("=First(Fields!{0}.Value, \"{1}\")", data.Field, data.TableName);
        }

        private string GetExpressionValue(ReportTable table, IDropData data)
        {
            // A cell that cannot be located in the table falls back to First.
            int row = table.GetRow(Control);
            int col = table.GetColumn(Control);
            if (row < 0 || col < 0)
            {
                return GetFirstFieldExpression(data);
            }

            var sectionType = table.GetRowType(row);
            
            // In a details row, an empty header cell in row 0 of the same column gets the field
            // name. When the data sets match, an empty cell in the last row gets the aggregate.
            // The details cell itself gets a plain field reference only when the data sets match;
            // other rows and foreign data sets get the aggregate.
            if (sectionType == TableSectionType.Details)
            {
                if (table.HeaderPresent)
                {
                    var headerTextBox = table.GetControlFromPosition(col, 0) as ReportTextBoxControl;
                    if (headerTextBox != null && string.IsNullOrEmpty(headerTextBox.Value))
                    {
                        headerTextBox.Value = data.Field;
                    }
                }

                if (table.FooterPresent && table.DataSetName == data.TableName)
                {
                    var valueTextBox = table.GetControlFromPosition(col, table.RowCount - 1) as ReportTextBoxControl;
                    if (valueTextBox != null && string.IsNullOrEmpty(valueTextBox.Value))
                    {
                        valueTextBox.Value = CreateValueExpression(data);
                    }
                }

                if (table.DataSetName == data.TableName)
                {
                    return ExpressionUtils.CreateFieldValueExpression(data);
                }
                
                return CreateValueExpression(data);
            }

            return CreateValueExpression(data);
        }

        public static string CreateValueExpression(IDropData data)
        {
            // Numeric fields are summed and all others counted; for example, numeric Amount of
            // Orders gives =Sum(Fields!Amount.Value, "Orders").
            return string.Format("={0}(Fields!{1}.Value, \"{2}\")", data.IsNumeric ? "Sum" : "Count", data.Field,
                data.TableName);
        }

        protected override void WndProc(ref Message m)
        {
            if (m_editMode == false)
            {
                // Message 0x0201 on a box that is already selected, with no toolbox item chosen,
                // starts editing. The message then goes only to the default window procedure,
                // bypassing the designer's own handling.
                if (m.Msg == 0x0201)
                {
                    if (SelectionService.GetComponentSelected(Component))
                    {
                        if (ToolboxService == null || ToolboxService.GetSelectedToolboxItem() == null)
                        {
                            BeginEdit();

                            DefWndProc(ref m);
                            return;
                        }
                    }
                }

                base.WndProc(ref m);
            }
            else
            {
                // While editing, a 0x0100 message carrying Enter with Shift up ends editing and is
                // not passed on, whereas Shift+Enter reaches the control through the default case.
                if (m.Msg == 0x0100 && ((int) m.WParam & 0xFFFF) == (int)Keys.Enter &&
                    (Control.ModifierKeys & Keys.Shift) == 0)
                {
                    EndEdit();
                }
                else
                {
                    switch (m.Msg)
                    {
                        case 0x0008: //WM_KILLFOCUS
                            DefWndProc(ref m);
                            // Loss of focus ends editing unless it comes from the handle being
                            // recreated.
                            if (Control.RecreatingHandle == false)
                            {
                                EndEdit();
                            }

                            break;
                        case 0x0020: //WM_SETCURSOR
                            Cursor.Current = Cursors.IBeam;
                            break;
                        // Context menus still go through the designer.
                        case 0x007B: //WM_CONTEXTMENU
                            base.WndProc(ref m);
                            break;
                        // Every other message goes to the control's default procedure, so the
                        // control handles typing itself.
                        default:
                            DefWndProc(ref m);
                            break;
                    }
                }
            }
        }

        private void OnSelectionChanged(object obj, EventArgs e)
        {
            // Ends editing when the component is gone, is no longer selected, or is part of a
            // multiple selection.
            if (Component == null || SelectionService.GetComponentSelected(Component) == false || SelectionService.GetSelectedComponents().Count > 1)
            {
                EndEdit();
            }
        }

        private void BeginEdit()
        {
            // Makes this box the only selected component and starts watching the selection; the
            // guard keeps the handler from being added twice.
            if (m_editMode == false)
            {
                m_editMode = true;
                SelectionService.SetSelectedComponents(new[] {Component}, SelectionTypes.Replace);
                SelectionService.SelectionChanged += OnSelectionChanged;
            }
        }

        private void EndEdit()
        {
            // Does nothing when not editing, so repeated calls unhook the handler only once.
            if (m_editMode)
            {
                m_editMode = false;
                SelectionService.SelectionChanged -= OnSelectionChanged;
            }
        }

        /// <summary>
        /// Forwards service requests to the designer's protected GetService for the expression
        /// editor.
        /// </summary>
        class Provider : IServiceProvider
        {
            private readonly ReportTextBoxDesigner m_designer;

            public Provider(ReportTextBoxDesigner designer)
            {
                m_designer = designer;
            }

            public object GetService(Type service)
            {
                return m_designer.GetService(service);
            }
        }
    }
}

/*
 * Shows the arguments of an IArgumentHolder in a grid and lets the user copy, paste, drag and
 * delete them. Initialize supplies the holder, and every operation that touches arguments returns
 * early until it is set. Copying puts clones of the selected arguments on the clipboard as a
 * List<Argument>. Pasting reads that same format back and adds each item under a fresh unique
 * script name. Delete removes the selected arguments inside one undo transaction. Row indexes are
 * used as indexes into the holder's Arguments list, so the grid rows must follow that list's
 * order.
 */
namespace Ralvatix.ObjectModel.Views
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Collections.Generic;
    using Ralvatix.Tools.Scripting.Arguments;
    using Ralvatix.Tools.Binding;

    using Ralvatix.Tools;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.Scripting;
    using Ralvatix.Tools.UndoServices;

    using Ralvatix.InterfaceProvider;

    using Ralvatix.ObjectModel.Resources;
    #endregion

    internal class ArgumentsDataGridView : DataGridView
    {
        #region Fields

        /// <summary>
        /// Set only by Initialize; while it is null, copy, paste and delete do nothing.
        /// </summary>
        private IArgumentHolder _argumentHolder;
        /// <summary>
        /// Column 1 holds the argument name. A drag that starts in column 0 also takes its text
        /// from this column.
        /// </summary>
        private const int ArgumentNameColumnIndex = 1;

        #endregion

        #region Ctors

        public ArgumentsDataGridView()
        {
            InitializeComponent();

            Renderer.SetContextMenuStripRenderer(contextMenuStrip1);
            // InitializeComponent assigned this menu to the grid. Clearing it keeps the menu built
            // and given its renderer, but the grid no longer opens it on right-click.
            ContextMenuStrip = null;
        }

        #endregion

        #region Methods

        #region Interface

        /// <summary>
        /// Must be called before the grid can copy, paste or delete; passing null turns those
        /// operations off again.
        /// </summary>
        internal void Initialize(IArgumentHolder argumentHolder)
        {
            _argumentHolder = argumentHolder;
        }

        #pragma warning disable IDE1006 // Стили именования

        public void CopyItemClick(object sender, EventArgs e)
        {
            SetContentToClipboard();
        }

        public void PasteItemClick(object sender, EventArgs e)
        {
            GetContentFromClipboard();
        }

        #pragma warning restore IDE1006 // Стили именования

        /// <summary>
        /// Does nothing without a holder and engine, on a read-only holder, or when no rows are
        /// selected.
        /// </summary>
        public void RemoveSelectedArguments()
        {
            if (_argumentHolder == null ||
                _argumentHolder.ArgumentEngine == null ||
                _argumentHolder.IsReadOnly ||
                SelectedRows.Count == 0)
                return;

            using (var ts = TransactionSequence.Create(UndoPolicy.Current, Strings.ArgumentsRemoved))
            {
                // The selected Argument objects are gathered first and removed afterwards, because
                // removing by index inside the loop would shift later indexes and remove the wrong
                // arguments.
                var argumentsToRemove = new List<Argument>(SelectedRows.Count);

                foreach (DataGridViewRow row in SelectedRows)
                {
                    // A row whose index falls outside the list, such as a trailing new row, has no
                    // argument and is skipped.
                    if (row.Index >= 0 &&
                        row.Index < _argumentHolder.ArgumentEngine.Arguments.Count)
                        argumentsToRemove.Add(_argumentHolder.ArgumentEngine.Arguments[row.Index]);
                }

                foreach (var argument in argumentsToRemove)
                    _argumentHolder.ArgumentEngine.Arguments.Remove(argument);

                _argumentHolder.ScriptModule.IsDirty = true;
                // The module is marked dirty even when no row mapped to an argument. Create can
                // return null; then there is nothing to commit and the removals stand as made.
                if (ts != null)
                    ts.Commit();
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnCellMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseMove(e);
            // Skipped in edit mode, so mouse moves inside the editing control select text instead
            // of starting a drag.
            if (IsCurrentCellInEditMode)
                return;

            // Header cells report index -1 and never start a drag. Only column 0 and the name
            // column start one, the data is the name's formatted text, and DoDragDrop does not
            // return until the drop ends.
            if (e.Button == MouseButtons.Left &&
                e.RowIndex != -1 && e.ColumnIndex != -1)
            {
                if (e.ColumnIndex == 0 || e.ColumnIndex == ArgumentNameColumnIndex)
                {
                    var data = new DataObject();
                    data.SetData(Rows[e.RowIndex].Cells[ArgumentNameColumnIndex].FormattedValue);
                    DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Ctrl+C and Ctrl+Insert copy; Ctrl+V and Shift+Insert paste. Delete is checked
            // separately, so it removes the selected arguments with or without modifiers.
            if (e.Control)
            {
                if (e.KeyCode == Keys.C || e.KeyCode == Keys.Insert)
                    SetContentToClipboard();
                else if (e.KeyCode == Keys.V)
                    GetContentFromClipboard();
            }
            else if (e.Shift && e.KeyCode == Keys.Insert)
            {
                GetContentFromClipboard();
            }
            if (e.KeyCode == Keys.Delete)
                RemoveSelectedArguments();
        }

        /// <summary>
        /// Supplies what the base DataGridView copies as text. Outside edit mode this is the
        /// selected names: a single name on its own, or several names each followed by a line
        /// break. So "a" and "b" give "a", newline, "b", newline, and no selection gives an empty
        /// string.
        /// </summary>
        public override DataObject GetClipboardContent()
        {
            var dataObject = new DataObject();
            if (EditingControl == null)
            {
                var s = string.Empty;
                var addedNames = GetSelectedArgumentNames();

                if (addedNames.Count == 1)
                    s = addedNames[0];
                else
                {
                    foreach(var name in addedNames)
                        s += name + Environment.NewLine;
                }

                dataObject.SetData(s);
                return dataObject;
            }

            // While editing, a text box cell yields only its selected text. Other editors yield
            // the edited value when it is a string, and anything else falls back to the base
            // behaviour.
            var editType = CurrentCell.EditType;
            if (editType == typeof(DataGridViewTextBoxEditingControl))
            {
                var textBoxEditingControl = EditingControl as DataGridViewTextBoxEditingControl;
                if (textBoxEditingControl != null)
                    dataObject.SetData(textBoxEditingControl.SelectedText);
                return dataObject;
            }

            var editedFormattedValue = CurrentCell.EditedFormattedValue as String;
            if (editedFormattedValue != null)
            {
                dataObject.SetText(editedFormattedValue);
                return dataObject;
            }

            return base.GetClipboardContent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clipboard failures are logged as warnings and the paste is dropped. Only data stored as
        /// List&lt;Argument&gt;, the format SetContentToClipboard writes, is accepted; plain text
        /// is ignored.
        /// </summary>
        private void GetContentFromClipboard()
        {
            IDataObject data = null;
            try
            {
                data = Clipboard.GetDataObject();
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
            }
            if (data == null)
                return;

            if (!data.GetDataPresent(typeof(List<Argument>)))
                return;

            if (_argumentHolder == null)
                return;

            // Each argument is added in list order through AddArgument, which renames it to avoid
            // clashes.
            var list = (List<Argument>)data.GetData(typeof(List<Argument>));
            foreach (var argument in list)
                AddArgument(argument);
        }

        /// <summary>
        /// Puts clones of the selected arguments on the clipboard rather than the live objects held
        /// by the engine.
        /// </summary>
        private void SetContentToClipboard()
        {
            if (_argumentHolder == null)
                return;

            IDataObject data = new DataObject();
            var buffer = new System.Collections.Generic.List<Argument>();
            foreach (DataGridViewRow row in SelectedRows)
                if (row.Index >= 0 &&
                    row.Index < _argumentHolder.ArgumentEngine.Arguments.Count)
                    buffer.Add((Argument)_argumentHolder.ArgumentEngine.Arguments[row.Index].Clone());

            try
            {
                data.SetData(buffer);
                // Clipboard.SetDataObject wraps the list with its type's full name as the format,
                // which is the format GetContentFromClipboard checks for. Failures such as a busy
                // clipboard are logged and ignored.
                Clipboard.SetDataObject(buffer);
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
            }
        }

        /// <summary>
        /// Names follow the order of SelectedRows and are read from the name column's formatted
        /// text.
        /// </summary>
        private IList<string> GetSelectedArgumentNames()
        {
            var names = new List<string>(SelectedRows.Count);

            foreach (DataGridViewRow row in SelectedRows)
                names.Add(row.Cells[ArgumentNameColumnIndex].FormattedValue.ToString());

            return names;
        }

        /// <summary>
        /// An invalid identifier is converted first, then made unique against the names already
        /// used in scripts. A pasted copy of an existing argument therefore gets a new name instead
        /// of a duplicate.
        /// </summary>
        private string PrepareNameForScript(string name)
        {
            if (!StringUtilities.IsValidNameForIdentifier(name))
                name = StringUtilities.ConvertNameToIdentifier(name);

            name = ArrayUtilities.CreateUniqueName(
                _argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts(),
                name);

            return name;
        }

        /// <summary>
        /// Rebuilds the argument rather than inserting the pasted object. Binder, type code,
        /// default value (taken from the attribute value), alias and start-script flag pass through
        /// ObjectBinderExtendedProperties, and the script name comes from PrepareNameForScript.
        /// </summary>
        private void AddArgument(Argument argument)
        {
            var rules = new ObjectBinderExtendedProperties(
                argument.ObjectBinder,
                argument.TypeCode,
                argument.AttributeValue,
                argument.Name,
                argument.NameAlias,
                argument.IsStartScript);

            var argBuilder = new ArgumentBuilder(PrepareNameForScript(argument.NameForScript), rules.TypeCode)
                {
                    ObjectBinder = rules.Binder,
                    DefaultValue = rules.DefaultValue,
                    NameAlias = rules.NameAlias,
                    IsStartScript = rules.IsStartScript
                };

            _argumentHolder.ArgumentEngine.Arguments.Add(argBuilder.ToArgument());
        }

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private ToolStripMenuItem toolStripMenuItem_Create;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem_Copy;
        private ToolStripMenuItem toolStripMenuItem_Paste;
        private ToolStripMenuItem toolStripMenuItem_Delete;
        private ToolStripMenuItem toolStripMenuItem_MoveUp;
        private ToolStripMenuItem toolStripMenuItem_MoveDown;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Built in InitializeComponent; the constructor then detaches it from the grid.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip1 = new ContextMenuStrip(components);
            toolStripMenuItem_Create = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripMenuItem_Copy = new ToolStripMenuItem();
            toolStripMenuItem_Paste = new ToolStripMenuItem();
            toolStripMenuItem_Delete = new ToolStripMenuItem();
            toolStripMenuItem_MoveUp = new ToolStripMenuItem();
            toolStripMenuItem_MoveDown = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();

            contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();

            contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            toolStripMenuItem_Create,
            toolStripSeparator1,
            toolStripMenuItem_MoveUp,
            toolStripMenuItem_MoveDown,
            toolStripSeparator2,
            toolStripMenuItem_Copy,
            toolStripMenuItem_Paste,
            toolStripMenuItem_Delete});
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(180, 142);

            toolStripMenuItem_Create.Name = "toolStripMenuItem_Create";
            toolStripMenuItem_Create.Size = new System.Drawing.Size(179, 22);
            toolStripMenuItem_Create.Text = "toolStripMenuItem1";

            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(176, 6);

            toolStripMenuItem_Copy.Name = "toolStripMenuItem_Copy";
            toolStripMenuItem_Copy.Size = new System.Drawing.Size(179, 22);
            toolStripMenuItem_Copy.Text = "toolStripMenuItem1";

            toolStripMenuItem_Paste.Name = "toolStripMenuItem_Paste";
            toolStripMenuItem_Paste.Size = new System.Drawing.Size(179, 22);
            toolStripMenuItem_Paste.Text = "toolStripMenuItem1";

            toolStripMenuItem_Delete.Name = "toolStripMenuItem_Delete";
            toolStripMenuItem_Delete.Size = new System.Drawing.Size(179, 22);
            toolStripMenuItem_Delete.Text = "toolStripMenuItem1";

            toolStripMenuItem_MoveUp.Name = "toolStripMenuItem_MoveUp";
            toolStripMenuItem_MoveUp.Size = new System.Drawing.Size(179, 22);
            toolStripMenuItem_MoveUp.Text = "toolStripMenuItem1";

            toolStripMenuItem_MoveDown.Name = "toolStripMenuItem_MoveDown";
            toolStripMenuItem_MoveDown.Size = new System.Drawing.Size(179, 22);
            toolStripMenuItem_MoveDown.Text = "toolStripMenuItem1";

            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(176, 6);

            ContextMenuStrip = contextMenuStrip1;

            contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}

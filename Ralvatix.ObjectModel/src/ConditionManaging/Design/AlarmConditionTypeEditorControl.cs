/*
 * Places an editor for a condition type's sub-conditions and one for its script handlers on two
 * tabs, and passes the edited condition type to both. The IEditor members depend on which tab is
 * shown. On the script handlers tab, selection queries go to that editor; on the sub-conditions
 * tab, the condition type itself is the selection. Selection events are relayed from the script
 * handler editor and raised on every tab switch. IsDirty and Save search the whole child control
 * tree for DataGridViews, so a grid nested at any depth, on either tab, is found.
 */
using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    /// <summary>
    /// Editor window content of an attribute alarm condition type: its sub-conditions and its
    /// condition script handlers, each on its own tab, edited in place through the two collection
    /// editors.
    /// </summary>
    internal sealed class AlarmConditionTypeEditorControl : UserControl, IEditor
    {
        private readonly TabControl m_tabControl;
        private readonly AlarmSubConditionsCollectionEditorControl m_subConditionsEditor;
        private readonly ConditionScriptHandlersCollectionEditorControl m_scriptHandlersEditor;

        public event EventHandler SelectedItemChanging;
        public event EventHandler SelectedItemChanged;

        public AlarmConditionTypeEditorControl()
        {
            m_subConditionsEditor = new AlarmSubConditionsCollectionEditorControl { Dock = DockStyle.Fill };
            m_scriptHandlersEditor = new ConditionScriptHandlersCollectionEditorControl { Dock = DockStyle.Fill };
            // Only this editor's selection events are relayed, because on the sub-conditions tab
            // the reported selection is always the condition type, whatever is picked inside it.
            m_scriptHandlersEditor.SelectedItemChanging += (sender, e) => OnSelectedItemChanging();
            m_scriptHandlersEditor.SelectedItemChanged += (sender, e) => OnSelectedItemChanged();

            var subConditionsPage = new TabPage(Resources.Strings.SubConditions);
            subConditionsPage.Controls.Add(m_subConditionsEditor);
            var scriptHandlersPage = new TabPage(Resources.Strings.ScriptHandlers);
            scriptHandlersPage.Controls.Add(m_scriptHandlersEditor);

            m_tabControl = new TabControl { Dock = DockStyle.Fill };
            // The order of adding sets the tab indices: sub-conditions is 0 and script handlers is
            // 1. GetSelectedItem and GetSelectedItems test for index 1.
            m_tabControl.TabPages.Add(subConditionsPage);
            m_tabControl.TabPages.Add(scriptHandlersPage);
            // A tab switch can change the selection from the condition type to a handler, or back,
            // so listeners get Changing and then Changed without any item event.
            m_tabControl.SelectedIndexChanged += (sender, e) => { OnSelectedItemChanging(); OnSelectedItemChanged(); };
            Controls.Add(m_tabControl);
        }

        /// <summary>
        /// The condition type being edited; both tabs follow it.
        /// </summary>
        public AttributeAlarmConditionType ConditionType
        {
            // The getter reads only the sub-conditions editor; the setter assigns both editors, so
            // they match unless one is set directly.
            get { return m_subConditionsEditor.ConditionType; }
            set
            {
                m_subConditionsEditor.ConditionType = value;
                m_scriptHandlersEditor.ConditionType = value;
            }
        }

        /// <summary>
        /// True while a grid cell holds an edit that is not yet written to the condition type.
        /// </summary>
        public bool IsDirty
        {
            get { return HasDirtyCell(this); }
        }

        /// <summary>
        /// Searches depth first and stops at the first grid with an uncommitted cell. Grids on the
        /// hidden tab and grids nested in panels count too.
        /// </summary>
        private static bool HasDirtyCell(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                DataGridView grid = child as DataGridView;
                if ((grid != null && grid.IsCurrentCellDirty) || HasDirtyCell(child))
                {
                    return true;
                }
            }
            return false;
        }

        private void OnSelectedItemChanging()
        {
            EventHandler handler = SelectedItemChanging;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnSelectedItemChanged()
        {
            EventHandler handler = SelectedItemChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #region IEditor Members

        /// <summary>
        /// On the script handlers tab, the selected handler; otherwise the condition type itself.
        /// </summary>
        public object GetSelectedItem(object context)
        {
            if (m_tabControl.SelectedIndex == 1)
            {
                // When no handler is selected, the condition type is reported instead, so this is
                // non-null whenever ConditionType is set.
                return m_scriptHandlersEditor.GetSelectedItem(context) ?? ConditionType;
            }
            return ConditionType;
        }

        public ComplexObject[] GetSelectedItems(object context)
        {
            if (m_tabControl.SelectedIndex == 1)
            {
                // Unlike GetSelectedItem, this tab has no fallback: the editor's array is returned
                // unchanged, even when empty.
                return m_scriptHandlersEditor.GetSelectedItems(context);
            }
            object item = GetSelectedItem(context);
            // The single item is wrapped in a ComplexObject built from a one-element list. If
            // ConditionType is null, an empty array is returned.
            return item != null ? new[] { new ComplexObject(new System.Collections.ArrayList { item }) } : new ComplexObject[0];
        }

        public UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }

        /// <summary>
        /// Writes the cell being edited in either grid back to the condition type.
        /// </summary>
        public void Save()
        {
            // First the handler editor saves, then Validate commits the focused control's value.
            // Only then does every grid on both tabs end its edit, so the hidden tab is flushed
            // too.
            m_scriptHandlersEditor.Save();
            Validate();
            foreach (Control page in m_tabControl.TabPages)
            {
                EndGridEdits(page);
            }
        }

        /// <summary>
        /// Uses the same tree walk as HasDirtyCell, but visits every control without stopping, and
        /// also descends into each grid's own child controls.
        /// </summary>
        private static void EndGridEdits(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                DataGridView grid = child as DataGridView;
                if (grid != null)
                {
                    grid.EndEdit();
                }
                EndGridEdits(child);
            }
        }

        #endregion
    }
}

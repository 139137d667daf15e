/*
 * Edits the argument list of an argument holder in a virtual-mode grid. OnCellValueNeeded reads
 * each cell from the holder's argument engine. OnCellValuePushed writes an edit back by rebuilding
 * the argument with ArgumentBuilder and replacing it at the same index. Setting ArgumentHolder
 * detaches from the old holder, sizes the grid to the new argument count and subscribes to
 * ArgumentsChanged and IsReadOnlyChanged, so the row count follows the collection instead of being
 * set by the add, remove or drop handlers. Toolbar buttons add, remove and reorder arguments,
 * dropped data becomes bound arguments through ObjectBinderFactory, and UpdateUI recomputes column
 * read-only flags and button states.
 */
namespace Ralvatix.SCADA.Devenv.Views
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;
   using Ralvatix.InterfaceProvider;
   using Ralvatix.ObjectModel;
   using Ralvatix.ObjectModel.Binding.Design;
   using Ralvatix.SCADA.Devenv.Resources;
   using Ralvatix.Tools;
   using Ralvatix.Tools.AttributeValue;
   using Ralvatix.Tools.Binding;
   using Ralvatix.Tools.Collections;
   using Ralvatix.Tools.HostFramework;
   using Ralvatix.Tools.Logging;
   using Ralvatix.Tools.Scripting;
   using Ralvatix.Tools.Scripting.Arguments;
   using Ralvatix.Tools.UIBlocks;
   using Ralvatix.Tools.UndoServices;
   using Ralvatix.Tools.Utilities;

   using TD.SandBar;

   using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

   public partial class ArgumentsControl : UserControl
   {
      /// <summary>
      /// The three status bitmaps are handed out for column 0 by OnCellValueNeeded on every paint
      /// request, so they are created once per control here and released in Dispose.
      /// </summary>
      readonly Image m_noneImage = Resources.LR.GetIcon("Paper.ico").ToBitmap();
      readonly Image m_invalidImage = Resources.LR.GetIcon("exclamation_small.ico").ToBitmap();
      readonly Image m_validImage = Resources.LR.GetIcon("Ok_small.ico").ToBitmap();

      /// <summary>
      /// Current holder, or null when the grid shows no rows; it is changed only through
      /// ArgumentHolder so that Advise and UnAdvise stay paired on the same instance.
      /// </summary>
      IArgumentHolder m_argumentHolder;

      public ArgumentsControl()
      {
         this.InitializeComponent();
         // The combo items are the display names of TypeCode; OnCellValueNeeded supplies the same
         // display form, and OnCellValuePushed turns the pushed string back into a TypeCode with
         // Enum.Parse.
         m_typeColumn.Items.AddRange(TypeUtilities.GetEnumDisplayNames(typeof(TypeCode)));

         // Column 5 shows the binding as link-like text, and a content click on it opens the
         // binding editor through OnCellContentClick.
         m_bindingColumn.CellTemplate = new DataGridViewTextBoxLikeLinkCell();

         // With no holder yet, UpdateUI leaves all editable columns read-only and disables the
         // add, remove and reorder buttons.
         this.UpdateUI();
      }

      public IArgumentHolder ArgumentHolder
      {
         get { return m_argumentHolder; }
         set
         {
            // Assigning the same instance returns early, which keeps its event handlers from being
            // attached a second time.
            if (m_argumentHolder == value)
               return;

            // A pending cell edit is committed first, while m_argumentHolder still points to the
            // old holder, so OnCellValuePushed writes the value into the old arguments and not
            // into the new ones.
            m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // UnAdvise detaches from whatever m_argumentHolder refers to, so it must run before
            // the field is overwritten.
            this.UnAdvise();

            object[] cookies;
            if (null != value)
            {
               // A holder whose type, or a base type, carries
               // ArgumentHolderArgumentsVisibleAttribute is replaced with null, so the grid stays
               // empty and read-only for it.
               cookies = value.GetType().GetCustomAttributes(typeof(ArgumentHolderArgumentsVisibleAttribute), true);
               if (null != cookies && cookies.Length > 0)
                  value = null;
            }

            m_argumentHolder = value;

            // In virtual mode RowCount is the only link to the data: the grid then requests cells
            // for rows 0 to Count-1 through OnCellValueNeeded.
            if (null != m_argumentHolder && null != m_argumentHolder.ArgumentEngine)
               m_dataGridView.RowCount = m_argumentHolder.ArgumentEngine.Arguments.Count;
            else
               m_dataGridView.RowCount = 0;

            // The start-script column is hidden only for an IArgumentHolder2 that reports the
            // run-script property as disabled; a null holder or any other holder shows it.
            IArgumentHolder2 obj = m_argumentHolder as IArgumentHolder2;
            if (null != obj)
               m_startScriptColumn.Visible = obj.IsRunScriptPropertyEnabled;
            else
               m_startScriptColumn.Visible = true;

            this.Advise();
            this.UpdateUI();
         }
      }

      /// <summary>
      /// Commits the cell being edited. If the commit throws, the edit is cancelled instead, so the
      /// exception does not reach the caller and the cell goes back to its stored value.
      /// </summary>
      public void CommitData()
      {
         try
         {
            m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
         }
         catch
         {
            m_dataGridView.CancelEdit();
         }
      }

      void OnLoad(object sender, EventArgs e)
      {
         // The designer renderer is replaced on load with the shell's toolbar renderer so the bar
         // looks like the rest of the host.
         m_toolBar.Renderer = Shell.Instance.BarManager.ToolBarRender;
      }

      void OnAddButton(object sender, EventArgs e)
      {
         // Nothing is added without an argument engine or when the holder is read-only, even if
         // the button is enabled.
         if (null == m_argumentHolder || null == m_argumentHolder.ArgumentEngine || m_argumentHolder.IsReadOnly)
            return;

         // The add is recorded as one undo step; Create may return null, so Commit is called only
         // when a sequence exists.
         using (TransactionSequence seq = TransactionSequence.Create(UndoPolicy.Current, Strings.ArgumentAdded))
         {
            // The new argument is typed String and named uniquely from Strings.Argument among the
            // current script names; the grid grows through ArgumentsChanged, not here.
            ArgumentBuilder builder = new ArgumentBuilder(ArrayUtilities.CreateUniqueName(m_argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts(), Strings.Argument),
                                                          TypeCode.String);
            m_argumentHolder.ArgumentEngine.Arguments.Add(builder.ToArgument());
            if (null != seq)
               seq.Commit();
         }
      }

      void OnRemoveButton(object sender, EventArgs e)
      {
         // Removal also needs at least one selected row, besides an engine and a writable holder.
         if (null == m_argumentHolder ||
             null == m_argumentHolder.ArgumentEngine ||
             m_argumentHolder.IsReadOnly ||
             0 == m_dataGridView.SelectedRows.Count)
            return;

         using (TransactionSequence seq = TransactionSequence.Create(UndoPolicy.Current, Strings.ArgumentsRemoved))
         {
            // The confirmation is asked inside the transaction; answering No still commits the
            // sequence, just with nothing changed.
            if (MessageBox.Show(Strings.ArgumentsDeleteQuestion, HostConfiguration.Instance.Name,
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
            {
               // Arguments are collected first and removed afterwards because removing by index
               // would shift later rows: with rows 1 and 2 selected, removing index 1 first would
               // move the old row 2 to index 1. The bounds check skips rows outside the
               // collection.
               List<Argument> arguments = new List<Argument>(m_dataGridView.SelectedRows.Count);
               foreach (DataGridViewRow row in m_dataGridView.SelectedRows)
               {
                  if (row.Index >= 0 && row.Index < m_argumentHolder.ArgumentEngine.Arguments.Count)
                     arguments.Add(m_argumentHolder.ArgumentEngine.Arguments[row.Index]);
               }

               foreach (Argument argument in arguments)
                  m_argumentHolder.ArgumentEngine.Arguments.Remove(argument);
               // The script module is marked dirty only when the user confirmed the removal.
               m_argumentHolder.ScriptModule.IsDirty = true;
            }
            if (null != seq)
               seq.Commit();
         }
      }

      void OnSelectionChanged(object sender, EventArgs e)
      {
         this.UpdateUI();
      }

      void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
      {
         // Row indexes at or past the argument count are ignored; a header click gives -1, which
         // passes this guard and is stopped later in EditBinding.
         if (null == m_argumentHolder || null == m_argumentHolder.ArgumentEngine || e.RowIndex >= m_argumentHolder.ArgumentEngine.Arguments.Count)
            return;

         // Column 4 is the start-script checkbox, whose value arrives through OnCellValuePushed,
         // so a click there needs no handling; column 5 is the binding link.
         if (e.ColumnIndex == 4)
            return;

         if (e.ColumnIndex == 5)
            this.EditBinding(e.RowIndex);
      }

      void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
      {
         if (null == m_argumentHolder || null == m_argumentHolder.ArgumentEngine || e.RowIndex >= m_argumentHolder.ArgumentEngine.Arguments.Count)
            return;

         // Double-clicking the status icon in column 0 opens the same binding editor as the link
         // in column 5.
         if (e.ColumnIndex == 0)
            this.EditBinding(e.RowIndex);
      }

      void OnCellValueValidating(object sender, DataGridViewCellValidatingEventArgs e)
      {
         if (null == m_argumentHolder || null == m_argumentHolder.ArgumentEngine || e.RowIndex >= m_argumentHolder.ArgumentEngine.Arguments.Count)
            return;

         // Setting e.Cancel keeps the editor open with the rejected text, and the value is never
         // pushed.
         switch (e.ColumnIndex)
         {
            case 1:
               if (null == e.FormattedValue || 0 == ((string)e.FormattedValue).Length)
               {
                  MessageBox.Show(Strings.ErrorEmptyName, HostConfiguration.Instance.Name,
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                                MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                  e.Cancel = true;
                  return;
               }

               // Script names must be unique, but finding the name at the row's own index is
               // allowed, so re-entering the current name passes. Example: names a and b, editing
               // row 1 to a finds index 0, which differs from 1, so the edit is rejected.
               int index = Array.IndexOf(m_argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts(), e.FormattedValue);
               if (-1 != index && index != e.RowIndex)
               {
                  MessageBox.Show(Strings.ErrorNameExist, HostConfiguration.Instance.Name,
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                                MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                  e.Cancel = true;
                  return;
               }
               break;
            // The alias in column 2 must be non-empty but may repeat.
            case 2:
               if (null == e.FormattedValue || 0 == ((string)e.FormattedValue).Length)
               {
                  MessageBox.Show(Strings.ErrorEmptyName, HostConfiguration.Instance.Name,
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                                MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                  e.Cancel = true;
                  return;
               }
               break;
         }
      }

      void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
      {
         if (null == m_argumentHolder || null == m_argumentHolder.ArgumentEngine || e.RowIndex >= m_argumentHolder.ArgumentEngine.Arguments.Count)
            return;

         // The builder starts from the stored argument, so only the edited column's property
         // changes before the whole argument is replaced at the same index within one undo step.
         ArgumentBuilder argumentBuilder = new ArgumentBuilder(m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex]);
         using (TransactionSequence seq = TransactionSequence.Create(UndoPolicy.Current, Strings.ArgumentChanged))
         {
            switch (e.ColumnIndex)
            {
               case 1:
                  argumentBuilder.NameForScript = (string)e.Value;
                  break;
               case 2:
                  argumentBuilder.NameAlias = (string)e.Value;
                  break;
               case 3:
                  // The pushed combo text is parsed with Enum.Parse into a TypeCode.
                  argumentBuilder.TypeCode = (TypeCode)Enum.Parse(typeof(TypeCode), (string)e.Value);
                  break;
               case 4:
                  // The checkbox column pushes a bool, which is cast directly.
                  argumentBuilder.IsStartScript = (bool)e.Value;
                  break;
            }

            m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex] = argumentBuilder.ToArgument();
            if (null != seq)
               seq.Commit();
         }
         // Invalidate repaints the grid after the argument is replaced, so the cells show the
         // rebuilt argument.
         m_dataGridView.Invalidate();
      }

      void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
      {
         if (null == m_argumentHolder || null == m_argumentHolder.ArgumentEngine || e.RowIndex >= m_argumentHolder.ArgumentEngine.Arguments.Count)
            return;

         switch (e.ColumnIndex)
         {
            // The icon is none without a binder or locator; otherwise it depends on CheckValid
            // against the holder's context, evaluated again on each repaint.
            case 0:
               if (null == m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].ObjectBinder ||
                   null == m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].ObjectBinder.Locator)
                  e.Value = m_noneImage;
               else if (m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].ObjectBinder.Locator.CheckValid(m_argumentHolder.Context))
                  e.Value = m_validImage;
               else
                  e.Value = m_invalidImage;
               break;
            case 1:
               e.Value = m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].NameForScript;
               break;
            case 2:
               e.Value = m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].NameAlias;
               break;
            case 3:
               e.Value = TypeUtilities.GetEnumValueDisplayName(m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].TypeCode, typeof(TypeCode));
               break;
            case 4:
               e.Value = m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].IsStartScript;
               break;
            // The binding column shows the locator's hint path for the holder's context, or
            // Strings.NA when no locator exists.
            case 5:
               if (null != m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].ObjectBinder &&
                   null != m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].ObjectBinder.Locator)
                  e.Value = m_argumentHolder.ArgumentEngine.Arguments[e.RowIndex].ObjectBinder.Locator.GetHintPath(m_argumentHolder.Context);
               else
                  e.Value = Strings.NA;
               break;

         }
      }

      void OnDragEnter(object sender, DragEventArgs e)
      {
         // DragEnter and DragOver report the same effect, so the cursor stays consistent while
         // moving over the grid.
         e.Effect = this.QueryDragDropEffects(e.Data);
      }

      void OnDragOver(object sender, DragEventArgs e)
      {
         e.Effect = this.QueryDragDropEffects(e.Data);
      }

      void OnDragDrop(object sender, DragEventArgs e)
      {
         // Each factory that accepts the dropped data can create several binders, and each binder
         // becomes one new argument; every Add raises ArgumentsChanged, which resizes the grid.
         if (null == m_argumentHolder || m_argumentHolder.IsReadOnly || null == m_argumentHolder.ArgumentEngine)
            return;

         ObjectBinderFactory[] factories = ObjectBinderFactory.GetFactories(e.Data, m_argumentHolder.Context);
         foreach (ObjectBinderFactory factory in factories)
         {
            ObjectBinderExtendedProperties[] binders = factory.CreateBinders(e.Data, m_argumentHolder.Context);

            foreach (ObjectBinderExtendedProperties binder in binders)
            {
               // PrepareNameForScript reads the current names after each earlier Add, so binders
               // from the same drop that share a name still get distinct script names.
               ArgumentBuilder builder = new ArgumentBuilder(this.PrepareNameForScript(binder.Name), binder.TypeCode);
               builder.ObjectBinder = binder.Binder;
               builder.DefaultValue = binder.DefaultValue;
               builder.NameAlias = binder.NameAlias;
               builder.IsStartScript = binder.IsStartScript;
               m_argumentHolder.ArgumentEngine.Arguments.Add(builder.ToArgument());
            }
         }
      }

      /// <summary>
      /// Keeps the virtual row count equal to the collection size after any add, remove, move or
      /// replace; without an engine the grid is emptied.
      /// </summary>
      void OnArgumentInfosChanged(object sender, CollectionChangeEventArgs e)
      {
         if (null != m_argumentHolder && null != m_argumentHolder.ArgumentEngine)
            m_dataGridView.RowCount = m_argumentHolder.ArgumentEngine.Arguments.Count;
         else
            m_dataGridView.RowCount = 0;

         // The grid is invalidated as well, so rows whose argument changed in place are redrawn
         // too.
         m_dataGridView.Invalidate();
      }

      void OnIsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
      {
         this.UpdateUI();
      }

      /// <summary>
      /// The selected argument's name is captured before the move so it can be found and
      /// re-selected at its new index; id is its index before the move, whose row is deselected.
      /// Any exception during the move is logged as a trace warning and not rethrown.
      /// </summary>
      private void OnButtonDown_Activate(object sender, EventArgs e)
      {
         try
         {
            if (null != m_argumentHolder.ArgumentEngine.Arguments && m_dataGridView.SelectedRows.Count != 0)
            {
               m_dataGridView.EndEdit();
               string name = m_argumentHolder.ArgumentEngine.Arguments[m_dataGridView.SelectedRows[0].Index].Name;
               int id = m_argumentHolder.ArgumentEngine.Arguments.IndexByName(name);
               m_argumentHolder.ArgumentEngine.Arguments.MoveDown(m_dataGridView.SelectedRows[0].Index);
               m_dataGridView.Rows[id].Selected = false;
               this.ArgumentsDataGridSelectItem(name);
            }
         }
         catch (Exception exc)
         {
            Log.TraceWarning(ObjectModelLog.Trace, exc, this);
         }
      }

      /// <summary>
      /// Mirrors the down move: capture the name, move, deselect the old index and select the
      /// argument at its new index.
      /// </summary>
      private void OnButtonUp_Activate(object sender, EventArgs e)
      {
         try
         {
            if (null != m_argumentHolder.ArgumentEngine.Arguments && m_dataGridView.SelectedRows.Count != 0)
            {
               m_dataGridView.EndEdit();
               string name = m_argumentHolder.ArgumentEngine.Arguments[m_dataGridView.SelectedRows[0].Index].Name;
               int id = m_argumentHolder.ArgumentEngine.Arguments.IndexByName(name);
               m_argumentHolder.ArgumentEngine.Arguments.MoveUp(m_dataGridView.SelectedRows[0].Index);
               m_dataGridView.Rows[id].Selected = false;
               this.ArgumentsDataGridSelectItem(name);
            }
         }
         catch (Exception exc)
         {
            Log.TraceWarning(ObjectModelLog.Trace, exc, this);
         }
      }

      /// <summary>
      /// The index from IndexByName is used directly as the grid row index, which relies on rows
      /// matching collection order one to one.
      /// </summary>
      void ArgumentsDataGridSelectItem(string name)
      {
         if (null != m_argumentHolder.ArgumentEngine.Arguments)
         {
            int id = m_argumentHolder.ArgumentEngine.Arguments.IndexByName(name);
            m_dataGridView.Rows[id].Selected = true;
         }
      }

      /// <summary>
      /// Index -1 comes from header clicks and is ignored. For an IArgumentHolder3 the dialog opens
      /// writable, since a read-only binder was already refused above; for other holders it follows
      /// IsReadOnly. Only an OK result rebuilds the argument with the dialog's binder and replaces
      /// it.
      /// </summary>
      void EditBinding(int index)
      {
         if (-1 == index)
            return;

         IArgumentHolder3 argumentHolder3 = m_argumentHolder as IArgumentHolder3;
         if (null != argumentHolder3 && argumentHolder3.IsObjectBinderReadOnly)
         {
            MessageBox.Show(Strings.CannotEditBindingInLibraryScript, HostConfiguration.Instance.Name,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
         }
         else
         {
            using (ObjectBinderEditorForm dialog = new ObjectBinderEditorForm())
            {
               if (DialogResult.OK == dialog.ShowDialog(m_argumentHolder.ArgumentEngine.Arguments[index].ObjectBinder,
                                                        m_argumentHolder.Context, null != argumentHolder3 ? false : m_argumentHolder.IsReadOnly))
               {
                  ArgumentBuilder argumentBuilder = new ArgumentBuilder(m_argumentHolder.ArgumentEngine.Arguments[index]);
                  argumentBuilder.ObjectBinder = dialog.Binder;
                  m_argumentHolder.ArgumentEngine.Arguments[index] = argumentBuilder.ToArgument();
                  m_dataGridView.Invalidate();
               }
            }
         }
      }

      /// <summary>
      /// The engine subscription is made only if an engine exists at this moment; UnAdvise checks
      /// the same way, so both must see the same holder and engine.
      /// </summary>
      void Advise()
      {
         if (null != m_argumentHolder)
         {
            m_argumentHolder.IsReadOnlyChanged += this.OnIsReadOnlyChanged;

            if (null != m_argumentHolder.ArgumentEngine)
               m_argumentHolder.ArgumentEngine.ArgumentsChanged += this.OnArgumentInfosChanged;
         }
      }

      void UnAdvise()
      {
         if (null != m_argumentHolder)
         {
            m_argumentHolder.IsReadOnlyChanged -= this.OnIsReadOnlyChanged;

            if (null != m_argumentHolder.ArgumentEngine)
               m_argumentHolder.ArgumentEngine.ArgumentsChanged -= this.OnArgumentInfosChanged;
         }
      }

      /// <summary>
      /// Without a holder or engine everything is treated as read-only; otherwise the ScriptModule
      /// property's read-only state decides, unless the holder is an IArgumentHolder3, whose own
      /// flags decide. Up is enabled when the selected row is not the first, down when it is not
      /// the last: with three rows and row 2 selected, up is on and down is off.
      /// </summary>
      void UpdateUI()
      {
         bool isHolderReadOnly = true;
         if (null != m_argumentHolder && null != m_argumentHolder.ArgumentEngine)
            isHolderReadOnly = m_argumentHolder.GetPropertyReadOnlyState("ScriptModule");

         IArgumentHolder3 argumentHolder3 = m_argumentHolder as IArgumentHolder3;
         if (null != argumentHolder3)
         {
            m_scriptNameColumn.ReadOnly = argumentHolder3.IsArgumentPropertiesReadOnly;
            m_nameColumn.ReadOnly = argumentHolder3.IsArgumentPropertiesReadOnly;
            m_typeColumn.ReadOnly = argumentHolder3.IsArgumentPropertiesReadOnly;
            m_startScriptColumn.ReadOnly = argumentHolder3.IsRunScriptReadOnly;
            m_addButton.Enabled = !argumentHolder3.IsArgumentPropertiesReadOnly;
            m_removeButton.Enabled = !argumentHolder3.IsArgumentPropertiesReadOnly;
         }
         else
         {
            m_scriptNameColumn.ReadOnly = isHolderReadOnly;
            m_nameColumn.ReadOnly = isHolderReadOnly;
            m_typeColumn.ReadOnly = isHolderReadOnly;
            m_startScriptColumn.ReadOnly = isHolderReadOnly;
            m_addButton.Enabled = !isHolderReadOnly;
            m_removeButton.Enabled = !isHolderReadOnly;
            m_toolBarButtonDown.Enabled = false;
            m_toolBarButtonUp.Enabled = false;
         }

         if (null != m_argumentHolder && null != m_argumentHolder.ArgumentEngine &&
             null != m_argumentHolder.ArgumentEngine.Arguments && m_argumentHolder.ArgumentEngine.Arguments.Count > 0)
         {
            if (0 != m_dataGridView.SelectedRows.Count && (null != argumentHolder3 || !isHolderReadOnly))
            {
               m_toolBarButtonUp.Enabled = (m_dataGridView.SelectedRows[0].Index > m_dataGridView.Rows[0].Index);
               m_toolBarButtonDown.Enabled = (m_dataGridView.SelectedRows[0].Index < m_dataGridView.Rows[m_dataGridView.Rows.Count - 1].Index);
            }
            else
            {
               m_toolBarButtonDown.Enabled = false;
               m_toolBarButtonUp.Enabled = false;
            }
         }
         else
         {
            m_toolBarButtonDown.Enabled = false;
            m_toolBarButtonUp.Enabled = false;
         }

         // Remove stays enabled only while a row is selected, on top of the read-only rules above.
         if (m_removeButton.Enabled)
            m_removeButton.Enabled = (m_dataGridView.SelectedRows.Count > 0);

         m_dataGridView.Invalidate();
      }

      /// <summary>
      /// A name that is not a valid identifier is converted first, then made unique among the
      /// current script names, so dropped objects always yield usable script names.
      /// </summary>
      string PrepareNameForScript(string name)
      {
         if (!StringUtilities.IsValidNameForIdentifier(name))
            name = StringUtilities.ConvertNameToIdentifier(name);

         name = ArrayUtilities.CreateUniqueName(m_argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts(), name);
         return name;
      }

      /// <summary>
      /// Copy is offered only for a writable holder with an engine, whose argument properties are
      /// not locked by IArgumentHolder3, and when at least one binder factory accepts the data.
      /// </summary>
      DragDropEffects QueryDragDropEffects(object data)
      {
         if (null != m_argumentHolder && !m_argumentHolder.IsReadOnly && null != m_argumentHolder.ArgumentEngine)
         {
            IArgumentHolder3 argumentHolder3 = m_argumentHolder as IArgumentHolder3;
            if (null != argumentHolder3 && argumentHolder3.IsArgumentPropertiesReadOnly)
               return DragDropEffects.None;

            if (0 < ObjectBinderFactory.GetFactories(data, m_argumentHolder.Context).Length)
               return DragDropEffects.Copy;
         }
         return DragDropEffects.None;
      }

      /// <summary>
      /// Clearing ArgumentHolder commits any pending edit and detaches the event handlers before
      /// the status bitmaps are disposed.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            this.ArgumentHolder = null;

            if (null != components)
               components.Dispose();

            m_noneImage.Dispose();
            m_invalidImage.Dispose();
            m_validImage.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.Binding.Settings;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Csv;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Point=System.Drawing.Point;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.AttributeManaging.Design
{
    /// <summary>
    /// Modal bulk editor. Nothing is written to the data access objects until ApplyChanges runs,
    /// but binder assignments reach the descriptors as soon as the user makes them.
    /// </summary>
    public class AttributesFillForm : Form
    {
        /// <summary>
        /// Background for cells that cannot be edited: rows whose descriptor lacks the column's
        /// attribute, and read-only attributes.
        /// </summary>
        private static readonly Color _defaultBackColor = SystemColors.Control;
        /// <summary>
        /// Background for a cell whose value is held in _changes and not yet written.
        /// </summary>
        private static readonly Color _changedBackColor = Color.LightGreen;
        /// <summary>
        /// Background for a cell whose text failed conversion and is held in _errors; such cells
        /// also get an error tooltip.
        /// </summary>
        private static readonly Color _errorBackColor = Color.LightCoral;

        /// <summary>
        /// Row order currently shown. Null means no sort is active; GetSortedControllers then
        /// rebuilds it as a copy of _tagDescriptorViewControllers in original order. Grid row index
        /// i always means element i of this array.
        /// </summary>
        private TagDescriptorViewController[] _sortedControllers;
        /// <summary>
        /// Row and column of the cell the drag pointer was last over, or -1 when no drag is being
        /// tracked; HasDragCellChanged uses them so the drag handlers recompute only when the
        /// pointer reaches a different cell.
        /// </summary>
        private int _enteredRowIndex = -1;
        private int _enteredColumnIndex = -1;
        /// <summary>
        /// True only while PasteValuesIntoSelectedCells is running; it makes CellValuePushed
        /// collect binding names that match no tag instead of dropping them silently.
        /// </summary>
        private bool _beginPaste;

        /// <summary>
        /// Controllers in the order they were passed in; one grid row each, so the grid's RowCount
        /// equals its Count.
        /// </summary>
        private readonly List<TagDescriptorViewController> _tagDescriptorViewControllers = new List<TagDescriptorViewController>();
        /// <summary>
        /// Pending edits per controller. Inner keys are attribute names (taken from column header
        /// text) or the binding column's Name; values are already converted attribute values, or a
        /// TagBinder or null for the binding entry.
        /// </summary>
        private readonly Dictionary<TagDescriptorViewController, Dictionary<string, object>> _changes = new Dictionary<TagDescriptorViewController, Dictionary<string, object>>();
        /// <summary>
        /// Text per controller and attribute that failed conversion, kept so the cell can show it
        /// in red; ApplyChanges never writes these.
        /// </summary>
        private readonly Dictionary<TagDescriptorViewController, Dictionary<string, object>> _errors = new Dictionary<TagDescriptorViewController, Dictionary<string, object>>();
        /// <summary>
        /// Binder each descriptor had when the form opened. UpdateTagBinder compares new binders
        /// against it to decide whether the binding counts as a change, and restores it when the
        /// setter rejects a binder.
        /// </summary>
        private readonly Dictionary<TagDescriptorViewController, TagBinder> _initialTagBinders = new Dictionary<TagDescriptorViewController, TagBinder>();
        /// <summary>
        /// Every TagDescriptor found in the project's Normal items, gathered once by the
        /// constructor and searched when binding text is typed or pasted.
        /// </summary>
        private readonly List<TagDescriptor> _projectTags = new List<TagDescriptor>();
        /// <summary>
        /// Binding names entered during one paste that matched no tag; reported together in one
        /// warning when the paste ends, then cleared.
        /// </summary>
        private readonly List<string> _missMatchedTags = new List<string>();

        /// <summary>
        /// Topic opened by the help button and wired into the help provider.
        /// </summary>
        private const string HELP_TOPIC_ID = "Attributes_Filling";
        /// <summary>
        /// Name of the section in the per-user configuration that stores window state.
        /// </summary>
        private const string STATE_SECTION_NAME = "AttributesFillingForm";
        /// <summary>
        /// Window state is loaded and saved only when the section's FormId equals this value.
        /// </summary>
        private readonly Guid FORM_ID = new Guid("{4E12729F-0677-4e48-B7F8-E5D788208FEF}");

        #region OnLoad, OnFormClosing, OnFormClosed code

        /// <summary>
        /// Builds the controls, applies texts and icons, and collects the project's tag
        /// descriptors. It does not add attribute columns or rows; the other constructor does that
        /// after filling the controller list.
        /// </summary>
        public AttributesFillForm()
        {
            InitializeComponent();
            Localize();

            HelpUtilities.InitHelpProvider(ref _helpProvider, this, HELP_TOPIC_ID);

            // A single search entry for TagDescriptor, so the helpers return tag descriptors only.
            var findTypeInfos = new List<FindTypeInfo> {new FindTypeInfo(typeof (TagDescriptor), typeof (TagDescriptor).Name)};
            var tagsToFind = findTypeInfos.Select(
                    fti => fti.Type).ToList();

            // One find helper per Normal project item; results from all items are appended to
            // _projectTags in item order.
            foreach (var helper in
                Project.Instance.ProjectItems.Where(pi => pi.ProjectItemType == ProjectItemType.Normal).Select(
                    projectItem => new CommonFindHelper(projectItem, findTypeInfos)))
            {
                _projectTags.AddRange(helper.FindObjects(new List<Type>(tagsToFind)).Cast<TagDescriptor>());
            }
        }

        /// <summary>
        /// A null sequence leaves an empty grid with only the three fixed columns, since
        /// InitializeGrid is then skipped and OnLoad sets RowCount to zero.
        /// </summary>
        public AttributesFillForm(IEnumerable<TagDescriptorViewController> tagDescriptorViewControllers) : this()
        {
            if (tagDescriptorViewControllers == null) return;

            // Starts the binder snapshot from an empty dictionary before the controllers are
            // recorded.
            _initialTagBinders = new Dictionary<TagDescriptorViewController, TagBinder>();
            _tagDescriptorViewControllers.AddRange(tagDescriptorViewControllers);            
            // A controller passed more than once appears as several rows but keeps only the first
            // binder snapshot, taken before any edit.
            foreach (TagDescriptorViewController controller in _tagDescriptorViewControllers)
                if (!_initialTagBinders.ContainsKey(controller))
                    _initialTagBinders.Add(controller, controller.TagDescriptor.TagBinder);

            // Must run after the controller list is filled, because the attribute columns are
            // derived from its descriptors.
            InitializeGrid();
        }        

        /// <summary>
        /// Runs the dialog inside an undo transaction. The transaction may be null, in which case
        /// nothing is committed. DialogResult becomes OK only in ApplyChanges, and only when there
        /// were pending changes, so a dialog closed without changes leaves the transaction
        /// uncommitted.
        /// </summary>
        public static void EditTagDescriptors(IEnumerable<TagDescriptorViewController> tagDescriptorViewControllers)
        {
            using (var transaction = TransactionSequence.Create(UndoPolicy.Current, Strings.AttributesGroupFilling))
            using (var form = new AttributesFillForm(tagDescriptorViewControllers))
            {
                bool commitTransaction = form.ShowDialog() == DialogResult.OK;
                if (commitTransaction && transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Runs after InitializeComponent and overrides the toolbar images and texts it loaded from
        /// resources. The icon column header is blanked, which also leaves that header empty in CSV
        /// exports.
        /// </summary>
        private void Localize()
        {
            // _dataGridView localize
            _Column_icon.HeaderText = string.Empty;
            // _toolStrip localize
            _toolStripButton_copy.Image = ((Bitmap)Ralvatix.ObjectModel.Resources.LR.GetIcon("Copy.ico").ToBitmap());
            _toolStripButton_copy.Text = Strings.Copy;
            _toolStripButton_paste.Image = ((Bitmap)Ralvatix.ObjectModel.Resources.LR.GetIcon("Paste.ico").ToBitmap());
            _toolStripButton_paste.Text = Strings.Paste;
            _toolStripButton_export.Image = ((Bitmap)Ralvatix.ObjectModel.Resources.LR.GetIcon("Excel.ico").ToBitmap());
            _toolStripButton_export.Text = Strings.ExportToCSV;
            _toolStripButton_clearbinders.Image = ((Bitmap)Ralvatix.ObjectModel.Resources.LR.GetIcon("RemoveBinder.ico").ToBitmap());
            _toolStripButton_clearbinders.Text = Strings.ClearBindersSelectedTags;
        }

        /// <summary>
        /// Adds one text column per distinct attribute name across all descriptors, both named and
        /// captioned with that name. The query is lazy, so the check for an existing column is made
        /// while the loop below is already adding columns; that is what removes duplicates. If two
        /// tags both have an attribute "Min", the first adds the column and the second finds it and
        /// is skipped.
        /// </summary>
        private void InitializeGrid()
        {            
            var columnsToAdd = from td in _tagDescriptorViewControllers.ConvertAll(controller => controller.TagDescriptor)
                               from attributeDescriptor in td.AttributeDescriptors.Cast<AttributeDescriptor>()
                               select new { tagDescriptor = td, attributeDescriptor = attributeDescriptor } into a
                               select new { a, column = _dataGridView.Columns[a.attributeDescriptor.Name] } into t
                               where t.column == null
                               select new DataGridViewTextBoxColumn
                               {
                                   Name = t.a.attributeDescriptor.Name,
                                   HeaderText = t.a.attributeDescriptor.Name,
                                   SortMode = DataGridViewColumnSortMode.Automatic,
                                   AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
                               };

            foreach (var newColumn in columnsToAdd)
                _dataGridView.Columns.Add(newColumn);
        }        

        /// <summary>
        /// Restores saved window geometry first. Setting RowCount then makes the virtual grid
        /// request cell values through CellValueNeeded for the visible rows.
        /// </summary>
        private void OnLoad( object sender, EventArgs e )
        {            
            LoadState(GetConfigurationSection(LoadConfiguration()));
            _dataGridView.RowCount = _tagDescriptorViewControllers.Count;
        }

        /// <summary>
        /// Every way of closing passes through here, including the Close calls from the save and
        /// cancel buttons. After a save, ApplyChanges has emptied _changes, so no prompt appears.
        /// Only _changes is checked, so a form holding nothing but conversion errors closes without
        /// asking. Yes applies the changes, Cancel keeps the form open, and No closes without
        /// writing.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (HasChanges)
            {
                DialogResult result = MessageBox.Show(
                    this,
                    Strings.SaveAttributeChanges, Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                switch (result)
                {
                    case DialogResult.Yes:
                        ApplyChanges();
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Window state is saved whether or not the changes were applied.
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            SaveConfiguration();
        }

        #endregion

        #region Grid related code (Events handlers, sort routines)

        /// <summary>
        /// Supplies each cell's value in virtual mode and sets its color, read-only flag and error
        /// text to match. For attribute cells the precedence is: attribute absent, then pending
        /// change, then conversion error, then the stored value (or the descriptor's default when
        /// there is no data access). Any exception is logged, and the cell is left without a value.
        /// </summary>
        private void OnDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                int rowIndex = e.RowIndex;
                int columnIndex = e.ColumnIndex;

                // Rows are looked up through the sorted view, so after a sort row 0 is the first
                // controller in sort order rather than in input order.
                TagDescriptorViewController[] controllers = GetSortedControllers();
                int count = controllers.Length;
                if( rowIndex < 0 || rowIndex >= count )
                    return;

                TagDescriptorViewController controller = controllers[rowIndex];
                TagDescriptor td = controller.TagDescriptor;
                if( columnIndex == _Column_icon.Index )
                {
                    e.Value = ViewController.SmallImageList.Images[ controller.SmallIconIndex ];
                    return;
                }

                if( columnIndex == _Column_full_name.Index )
                {
                    e.Value = td.FullName;
                    return;
                }

                // Shows the binder's saved hint path, or the localized "No" text when there is no
                // binder. That same text entered by the user clears the binding in
                // CellValuePushed. Green marks a binding that differs from the one the form opened
                // with.
                if (columnIndex == _Column_tag_binding.Index)
                {
                    TagBinder tb = td.TagBinder;

                    e.Value = tb == null ? Strings.No : td.TagBinder.Locator.SavedHintPath;

                    DataGridViewCell tagBinderCell = _dataGridView.Rows[rowIndex].Cells[columnIndex];
                    tagBinderCell.Style.BackColor = HasChangesOn(controller, _Column_tag_binding.Name) ? _changedBackColor : _dataGridView.BackgroundColor;

                    return;
                }

                // Attribute columns are named after their attribute, so the column name finds the
                // row's descriptor for it; a null result means this tag has no such attribute.
                DataGridViewColumn column = _dataGridView.Columns[columnIndex];

                // Get the AttributeDescriptor.
                AttributeDescriptor ad = td.AttributeDescriptors[ column.Name ];

                DataGridViewCell attributeCell = _dataGridView.Rows[ rowIndex ].Cells[ columnIndex ];
                
                if( ad == null )
                {
                    // Заполняем пустую ячейку
                    attributeCell.ReadOnly = true;
                    attributeCell.Style.BackColor = _defaultBackColor;
                    attributeCell.ErrorText = string.Empty;
                }
                else if( HasChangesOn( controller, column.HeaderText ) )
                {
                    e.Value = GetChangesOn( controller, column.HeaderText );
                    attributeCell.Style.BackColor = _changedBackColor;
                    attributeCell.ReadOnly = false;
                    attributeCell.ErrorText = string.Empty;
                }
                else if( HasErrorsOn( controller, column.HeaderText ) )
                {
                    // Only used to name the target type in the tooltip that explains why the
                    // stored text could not be converted.
                    Type valueType = AttributeValue.GetValueTypeAsType( ad.ValueType );
                    e.Value = GetErrorsOn( controller, column.HeaderText );
                    attributeCell.Style.BackColor = _errorBackColor;
                    attributeCell.ErrorText = string.Format( Strings.CannotCastValue, e.Value, valueType );
                }
                else
                {
                    // Reads the committed value from the owner's data access object; a descriptor
                    // without one shows the attribute's default.
                    ITaggedObjectDataAccess dataAccess = GetDataAccess( td );
                    if( dataAccess != null )
                    {
                        AttributeValue attributeValue = dataAccess.GetValue( td.Name, ad.Name );

                        e.Value = attributeValue.AsObject;
                    }
                    else
                        e.Value = ad.DefaultValue.AsObject;

                    if( ad.IsValueReadOnly )
                    {
                        attributeCell.Style.BackColor = _defaultBackColor;
                        attributeCell.ReadOnly = true;
                    }
                    else
                    {
                        attributeCell.Style.BackColor = _dataGridView.BackgroundColor;
                        attributeCell.ReadOnly = false;
                    }
                    attributeCell.ErrorText = string.Empty;
                }
            }
            catch (Exception exc)
            {
                Log.TraceException(ObjectModelLog.Trace, TraceEventType.Error, exc, null, false);
            }
        }        

        /// <summary>
        /// Receives values committed by editing, by assigning Cell.Value during paste, and by
        /// dropping. A null value is ignored, leaving any pending change or error as it was. The
        /// binding column resolves text to a tag and builds a binder from it; attribute columns
        /// convert the text and record it as a pending change or an error.
        /// </summary>
        private void OnDataGridView_CellValuePushed( object sender, DataGridViewCellValueEventArgs e )
        {
            if( e.Value == null )
                return;

            int colIndex = e.ColumnIndex;
            int rowIndex = e.RowIndex;
            object newValue = e.Value;

            // Locate the right TagDescriptor by selected row
            TagDescriptorViewController controller = GetSortedControllers()[ rowIndex ];
            TagDescriptor tagDescriptor = controller.TagDescriptor;

            DataGridViewColumn column = _dataGridView.Columns[ colIndex ];
            string columnName = column.HeaderText;

            // Binding text is matched first against project tags as "ProjectItem.FullName" or
            // "ProjectItem.OwnerFullName[TagName]", then against the plain Name of the descriptors
            // being edited.
            if( colIndex == _Column_tag_binding.Index )
            {
                var tagFullNameWithProjectItemName = (string)Convert.ChangeType(newValue, typeof (string));

                if (tagFullNameWithProjectItemName == Strings.No)
                {
                    UpdateTagBinder(controller, null);
                }
                else
                {
                    var foundTag = _projectTags.FirstOrDefault(
                        tag =>
                        tag.ProjectItem.Name + '.' + tag.FullName == tagFullNameWithProjectItemName ||
                        tag.Owner is INamed &&
                        tag.ProjectItem.Name + '.' + ((INamed) tag.Owner).FullName + "[" + tag.Name + "]" ==
                        tagFullNameWithProjectItemName);
                    if (foundTag == null)
                    {
                        foundTag =
                            _tagDescriptorViewControllers.Select(tdvc => tdvc.TagDescriptor).FirstOrDefault(
                                tag => tag.Name == tagFullNameWithProjectItemName);
                    }
                    TagDescriptor tag1 = foundTag;
                    if (tag1 != null)
                    {
                        var builderWrapper = TagBinderBuilderCustomTypeDescriptorWrapper.Create(tagDescriptor, tag1);
                        var builder = (TagBinderBuilder) builderWrapper.Unwrap;
                        // The locator is built relative to the edited descriptor's owner's owner,
                        // using the path type chosen by the builder wrapper.
                        builder.Locator = TagDescriptorLocator.Load(tag1, tagDescriptor.Owner.Owner, builderWrapper.PathType);
                        var tagBinder = (TagBinder) builder.Create();

                        UpdateTagBinder(controller, tagBinder);
                    }
                    else if (_beginPaste && !string.IsNullOrEmpty(tagFullNameWithProjectItemName) &&
                             !tagFullNameWithProjectItemName.Contains('.') &&
                             !_missMatchedTags.Contains(tagFullNameWithProjectItemName))
                    {
                        _missMatchedTags.Add(tagFullNameWithProjectItemName);
                    }
                    else
                        return;
                }                
            }
            else if( colIndex > _Column_tag_binding.Index )
            {
                // Determine the data type of the supplied column.
                TypeCode typeCode = tagDescriptor.AttributeDescriptors[ columnName ].ValueType;
                // Convert the supplied value to this type
                Type type = AttributeValue.GetValueTypeAsType(typeCode);

                try
                {
                    // Convert.ChangeType parses the text: "abc" for an Int32 attribute throws
                    // FormatException, while "300" for a Byte attribute throws OverflowException.
                    object convertedValue = Convert.ChangeType(newValue, type);
                    object attributeValue = GetAttributeValue(tagDescriptor, columnName);
                    if (convertedValue == null)
                    {
                        ResetChangesOn(controller, columnName);
                    }
                    else
                    {
                        // Typing back the committed value removes the pending change, so the cell
                        // turns from green back to normal. For example, if the stored value is 5,
                        // entering "5" records nothing.
                        if (convertedValue.Equals(attributeValue))
                            ResetChangesOn(controller, columnName);
                        else
                            SetChangesOn(controller, columnName, convertedValue);
                        // A successful conversion clears any earlier error on this cell.
                        ResetErrorsOn(controller, columnName);
                    }                    
                }
                catch (FormatException)
                {
                    // The raw text is kept so the cell can show it in red. The pending change is
                    // dropped, so ApplyChanges writes the committed value unchanged for this cell.
                    SetErrorsOn(controller, columnName, newValue);
                    ResetChangesOn(controller, columnName);                    
                }
                catch (OverflowException exc)
                {
                    // Overflow leaves _changes and _errors untouched, so after the message the
                    // cell shows its previous pending or committed value again.
                    Log.TraceError(ObjectModelLog.Trace, exc, null, false);
                    using (var dialog = new MessageDialog(string.Format(Strings.CannotCastValue, newValue, type))) dialog.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Ctrl+C and Ctrl+Insert copy, Ctrl+V and Shift+Insert paste. Delete removes the binders
        /// of every row that has a selected cell; it does not clear attribute values.
        /// </summary>
        private void OnDataGridView_KeyDown(object sender,KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C || e.Control && e.KeyCode == Keys.Insert)
            {
                Copy();
            }
            else if (e.Control && e.KeyCode == Keys.V || e.Shift && e.KeyCode == Keys.Insert)
            {
                Paste();
            }
            else if (e.KeyCode == Keys.Delete)
            {
                ClearBindersSelectedRows();                
            }
        }

        /// <summary>
        /// Cycles the clicked column through ascending, descending and unsorted, and clears the
        /// glyph on every other column. EndEdit runs first so an edit in progress is pushed against
        /// the current row order before the order changes.
        /// </summary>
        private void OnDataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            _dataGridView.EndEdit();
            int clickedColumnIndex = e.ColumnIndex;
            if (clickedColumnIndex < 0 || clickedColumnIndex >= _dataGridView.Columns.Count)
                return;

            DataGridViewColumn columnClicked = _dataGridView.Columns[clickedColumnIndex];
            if (columnClicked.SortMode == DataGridViewColumnSortMode.NotSortable)
                return;

            foreach (DataGridViewColumn column in _dataGridView.Columns)
                if (column != columnClicked)
                    column.HeaderCell.SortGlyphDirection = SortOrder.None;

            if (columnClicked == _Column_full_name)
            {
                switch (_Column_full_name.HeaderCell.SortGlyphDirection)
                {
                    case SortOrder.None:
                        _Column_full_name.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                        // Name sorts are rebuilt from the original list on each click, so
                        // descending here does not depend on the previous ascending array.
                        _sortedControllers = _tagDescriptorViewControllers.OrderBy(c => c.TagDescriptor.FullName).ToArray();
                        break;
                    case SortOrder.Ascending:
                        _Column_full_name.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                        _sortedControllers = _tagDescriptorViewControllers.OrderByDescending(c => c.TagDescriptor.FullName).ToArray();
                        break;
                    case SortOrder.Descending:
                        _Column_full_name.HeaderCell.SortGlyphDirection = SortOrder.None;
                        _sortedControllers = null;
                        break;
                }
                _dataGridView.Invalidate();
            }
            else if (columnClicked == _Column_tag_binding)
            {
                switch (_Column_tag_binding.HeaderCell.SortGlyphDirection)
                {
                    case SortOrder.None:
                        _Column_tag_binding.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                        // Unbound rows sort by an empty string, so they come first in ascending
                        // order and last in descending order.
                        _sortedControllers = _tagDescriptorViewControllers.OrderBy(c =>
                        {
                            TagBinder tb = c.TagDescriptor.TagBinder;

                            return tb != null? tb.Locator.SavedHintPath : string.Empty;
                        }).ToArray();
                        break;
                    case SortOrder.Ascending:
                        _Column_tag_binding.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                        _sortedControllers = _tagDescriptorViewControllers.OrderByDescending(c =>
                            {
                                TagBinder tb = c.TagDescriptor.TagBinder;

                                return tb != null ? tb.Locator.SavedHintPath : string.Empty;
                            }).ToArray();
                        break;
                    case SortOrder.Descending:
                        _Column_tag_binding.HeaderCell.SortGlyphDirection = SortOrder.None;
                        _sortedControllers = null;
                        break;
                }
                _dataGridView.Invalidate();
            }
            else
            {
                switch (columnClicked.HeaderCell.SortGlyphDirection)
                {
                    case SortOrder.None:
                        columnClicked.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                        // Rows are grouped by the attribute's value type, with TypeCode.Object for
                        // rows that lack the attribute, so only values of one type are compared
                        // with each other. Groups keep the order in which their type first
                        // appears, and rows inside each group are ordered by the pending value if
                        // there is one, otherwise the committed value, otherwise the default.
                        _sortedControllers =
                            _tagDescriptorViewControllers.GroupBy(c =>
                                                                      {
                                                                          if (!c.TagDescriptor.AttributeDescriptors.Any(
                                                                                      a => a.Name == columnClicked.HeaderText))
                                                                              return TypeCode.Object;
                                                                          return c.TagDescriptor.AttributeDescriptors[columnClicked.HeaderText].ValueType;
                                                                      }).SelectMany(g => g.OrderBy(c =>
                                                                                                       {
                                                                                                           TagDescriptor t = c.TagDescriptor;
                                                                                                           AttributeDescriptor ad = t.AttributeDescriptors[columnClicked.HeaderText];
                                                                                                           if (ad == null)
                                                                                                               return null;
                                                                                                           object value;
                                                                                                           Dictionary<string, object> columnChanges;
                                                                                                           if (!_changes.TryGetValue(c, out columnChanges) || !columnChanges.TryGetValue(columnClicked.HeaderText, out value))
                                                                                                           {
                                                                                                               ITaggedObjectDataAccess dataAccess= GetDataAccess(t);
                                                                                                               if (dataAccess == null)
                                                                                                                   return ad.DefaultValue;
                                                                                                               value = dataAccess.GetValue(t.Name, ad.Name).GetValue(AttributeValue.GetValueTypeAsType(ad.ValueType));
                                                                                                           }
                                                                                                           return value;
                                                                                                       })).ToArray();
                        break;
                    case SortOrder.Ascending:
                        columnClicked.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                        // Descending reverses the ascending array from the previous click in
                        // place, so it relies on that array still being current.
                        Array.Reverse(GetSortedControllers());
                        break;
                    case SortOrder.Descending:
                        columnClicked.HeaderCell.SortGlyphDirection = SortOrder.None;
                        _sortedControllers = null;
                        break;
                }
                _dataGridView.Refresh();
            }
        }

        /// <summary>
        /// Lazily creates the row-order array. With no sort active it is a copy of the original
        /// list, and it stays cached until a sort replaces it or resets it to null.
        /// </summary>
        private TagDescriptorViewController[] GetSortedControllers()
        {
            return _sortedControllers ?? (_sortedControllers = _tagDescriptorViewControllers.ToArray());
        }

        /// <summary>
        /// A click on a binding link opens the binder editor for that row's descriptor. On OK the
        /// binder is assigned, then UpdateTagBinder compares it with the opening binder to decide
        /// whether it counts as a pending change, and only this row is redrawn.
        /// </summary>
        private void OnDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;
            if (e.ColumnIndex == _Column_tag_binding.Index && rowIndex > -1 && rowIndex < _tagDescriptorViewControllers.Count)
            {
                TagDescriptor tagDescriptor = GetSortedControllers()[rowIndex].TagDescriptor;
                if (tagDescriptor == null)
                    return;
                using (var binderForm = new TagBinderEditorForm(tagDescriptor))
                {
                    if (binderForm.ShowDialog() == DialogResult.OK)
                    {
                        tagDescriptor.TagBinder = binderForm.TagBinder;
                        UpdateTagBinder(GetSortedControllers()[rowIndex], tagDescriptor.TagBinder);
                        _dataGridView.InvalidateRow(rowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the name and binding of the row holding the first selected cell. Reading
        /// Cell.Value on the virtual grid goes through CellValueNeeded, so the binding text shown
        /// here includes pending edits.
        /// </summary>
        private void OnDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (_dataGridView.SelectedCells.Count == 0)
            {
                _toolStripStatusLabel_currentSelection.Text = string.Empty;
                return;
            }
            
            DataGridViewRow row = _dataGridView.Rows[_dataGridView.SelectedCells[0].RowIndex];
            _toolStripStatusLabel_currentSelection.Text = string.Format("{0}: {1}", Strings.TagName, row.Cells[_Column_full_name.Index].Value);
            _toolStripStatusLabel_binding.Text = string.Format("{0}: {1}", Strings.BindingTitle, row.Cells[_Column_tag_binding.Index].Value);
        }

        /// <summary>
        /// Returns true and remembers the cell when the hit test lands on a different cell than
        /// last time, including positions outside the cells, where both indexes are -1; returns
        /// false otherwise.
        /// </summary>
        private bool HasDragCellChanged(DataGridView.HitTestInfo hitTest)
        {
            Constraints.ParameterNotNull(hitTest, "hitTest");
            
            if (hitTest.ColumnIndex == _enteredColumnIndex && hitTest.RowIndex == _enteredRowIndex)
                return false;
            _enteredColumnIndex = hitTest.ColumnIndex;
            _enteredRowIndex = hitTest.RowIndex;
            return true;
        }

        /// <summary>
        /// Callers check that the hit is on a cell before calling, because negative indexes from a
        /// hit outside the cells would throw here.
        /// </summary>
        public DataGridViewCell CellBy(DataGridView.HitTestInfo hitTest)
        {
            Constraints.ParameterNotNull(hitTest, "hitTest");
            return _dataGridView.Rows[hitTest.RowIndex].Cells[hitTest.ColumnIndex];
        }

        /// <summary>
        /// Drag coordinates are in screen space and are converted before hit testing. Copy is
        /// allowed only over an editable cell to the right of the full-name column, and only while
        /// the dragged data holds at least one CSV value.
        /// </summary>
        private void OnDataGridView_DragEnter(object sender, DragEventArgs e)
        {            
            Point point = _dataGridView.PointToClient(new Point(e.X, e.Y));
            DataGridView.HitTestInfo hitTest = _dataGridView.HitTest(point.X, point.Y);

            if (!HasDragCellChanged(hitTest))
                return;

            CsvClipboardHelper csv = CsvClipboardHelper.FromDataObjectCache(e.Data);
            e.Effect = hitTest.Type == DataGridViewHitTestType.Cell && csv.ValuesCount > 0 && hitTest.ColumnIndex > _Column_full_name.Index && !CellBy(hitTest).ReadOnly
                           ? DragDropEffects.Copy
                           : DragDropEffects.None;
        }

        /// <summary>
        /// Applies the same test as DragEnter and also previews the target: it selects the cells
        /// the CSV block would cover, starting at the hovered cell, clipped to the grid and
        /// skipping read-only cells. A 2-row by 3-column block over row 4, column 3 selects rows
        /// 4–5, columns 3–5. The selection matters because the drop pastes into it.
        /// </summary>
        private void OnDataGridView_DragOver(object sender, DragEventArgs e)
        {
            Point point = _dataGridView.PointToClient(new Point(e.X, e.Y));
            DataGridView.HitTestInfo hitTest = _dataGridView.HitTest(point.X, point.Y);

            if (!HasDragCellChanged(hitTest))
                return;

            CsvClipboardHelper csv = CsvClipboardHelper.FromDataObjectCache(e.Data);

            // Discern if a Copy operation is allowed.
            if (hitTest.Type == DataGridViewHitTestType.Cell && csv.ValuesCount > 0 && hitTest.ColumnIndex > _Column_full_name.Index && !CellBy(hitTest).ReadOnly)
            {
                e.Effect = DragDropEffects.Copy;

                // Show a selection of cells that will be affected.
                int numRows = csv.RowsCount;
                _dataGridView.ClearSelection();
                for (int i = 0; i < numRows; i++)
                {
                    List<string> row = csv.Rows[i];
                    for (int j = 0; j < row.Count; j++)
                    {
                        int cellRow = hitTest.RowIndex + i;
                        int cellColumn = hitTest.ColumnIndex + j;
                        if (cellColumn < _dataGridView.Columns.Count && cellRow < _dataGridView.RowCount)
                        {
                            DataGridViewCell cell = _dataGridView.Rows[cellRow].Cells[cellColumn];
                            if (!cell.ReadOnly)
                                cell.Selected = true;
                        }
                    }
                }
            }
            else
            {
                // Do not allow a copy operation here.
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Pastes into the selection left by DragOver rather than at the drop point, then resets
        /// the cached data and the tracked cell so the next drag starts afresh.
        /// </summary>
        private void OnDataGridView_DragDrop(object sender, DragEventArgs e)
        {
            CsvClipboardHelper csv = CsvClipboardHelper.FromDataObjectCache(e.Data);
            PasteValuesIntoSelectedCells(csv);
            CsvClipboardHelper.ResetClipboardCache();
            _enteredRowIndex = -1;
            _enteredColumnIndex = -1;
        }

        private void OnDataGridView_DragLeave(object sender, EventArgs e)
        {
            CsvClipboardHelper.ResetClipboardCache();
            _enteredRowIndex = -1;
            _enteredColumnIndex = -1;
        }

        private void OnToolStripButton_copy_Click(object sender, EventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// Keeps only the plain-text form of the grid's clipboard content; this text is built from
        /// the cell values, so it includes pending edits. Nothing is placed on the clipboard when
        /// that text is empty. Passing true to SetDataObject keeps the data on the clipboard after
        /// the application exits.
        /// </summary>
        private void Copy() 
        {
            DataObject dataObject = _dataGridView.GetClipboardContent();
            if( dataObject != null )
            {
                var data = new DataObject();
                string s = dataObject.GetText(TextDataFormat.Text);
                if (!string.IsNullOrEmpty(s))
                {
                    data.SetText(s, TextDataFormat.Text);
                    Clipboard.SetDataObject(data, true);
                }
            }
        }

        private void OnToolStripButton_paste_Click(object sender, EventArgs e)
        {
            Paste();
        }

        /// <summary>
        /// Does nothing unless the clipboard holds text, which is then parsed as CSV and pasted
        /// into the selection.
        /// </summary>
        private void Paste()
        {
            if (!Clipboard.ContainsText())
            {
                return;
            }
            CsvClipboardHelper csv = CsvClipboardHelper.CreateFromClipboard();
            PasteValuesIntoSelectedCells(csv);            
        }
        
        private void OnToolStripButton_clearbinders_Click(object sender, EventArgs e)
        {
            ClearBindersSelectedRows();
        }

        /// <summary>
        /// Several selected cells in one row clear that row's binder only once, because after the
        /// first call the binder is null. Each clearing goes through UpdateTagBinder, so it is
        /// marked as a change only when the row had a binder when the form opened.
        /// </summary>
        private void ClearBindersSelectedRows()
        {
            foreach (DataGridViewCell cell in _dataGridView.SelectedCells)
            {
                TagDescriptor td = GetSortedControllers()[cell.RowIndex].TagDescriptor;
                if (td.TagBinder != null)
                    UpdateTagBinder(GetSortedControllers()[cell.RowIndex], null);
            }
            _dataGridView.Invalidate();
        }


        /// <summary>
        /// Writes CSV text into the selection by assigning Cell.Value, which raises CellValuePushed
        /// for conversion and bookkeeping. The paste is refused if any selected cell lies in the
        /// icon or full-name column. It has three modes: a single CSV row fills every selected cell
        /// with its first value; a single selected cell receives the whole block from that cell on;
        /// otherwise values and cells are paired in reading order. Read-only cells are skipped in
        /// all modes.
        /// </summary>
        private void PasteValuesIntoSelectedCells(CsvClipboardHelper csv)
        {
            if (_dataGridView.SelectedCells.Count == 0)
                return;

            Constraints.ParameterNotNull(csv, "csv");

            DataGridViewCell[] selectedCells = _dataGridView.SelectedCells.Cast<DataGridViewCell>().ToArray();
            if (selectedCells.Length == 0)
                return;
            DataGridViewCell invalidPasteCell = Array.Find(selectedCells, cell => cell.ColumnIndex <= _Column_full_name.Index);
            if (invalidPasteCell != null)
            {
                MessageBox.Show(this, string.Format(Strings.InvalidColumn, _dataGridView.Columns[invalidPasteCell.ColumnIndex].HeaderText), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Used only in the single-cell mode, where the first selected cell is the only one.
            int startRow = selectedCells[0].RowIndex;
            int startColumn = selectedCells[0].ColumnIndex;
            // Set before any assignment so unmatched binding names are collected, and cleared
            // after the report.
            _beginPaste = true;
            _missMatchedTags.Clear();

            if (csv.RowsCount == 1)
            {
                // Checking of value-row, in 'csv' when such values will paste in multiple cells
                string value = csv.GetValues()[0];
                
                // Only the first CSV value is used, even when the row has several, and an empty
                // value is also written.
                for (int i = 0, n = selectedCells.Length; i<n; ++i)
                {
                    if (!selectedCells[i].ReadOnly)
                        selectedCells[i].Value = value;
                }                    
            }
            else if (selectedCells.Length == 1)
            {
                // A value by option: Copy/Paste - one cell to many cells
                int numRows = Math.Min(csv.RowsCount, _dataGridView.Rows.Count - startRow);
                for (int i = 0; i < numRows; i++)
                {
                    List<string> row = csv.Rows[i];
                    int numColumns = Math.Min(row.Count, _dataGridView.Columns.Count - startColumn);
                    for (int j = 0; j < numColumns; j++)
                    {
                        DataGridViewCell cell = _dataGridView.Rows[startRow + i].Cells[startColumn + j];
                        if (!cell.ReadOnly && !string.IsNullOrEmpty(row[j]))
                            cell.Value = row[j];
                    }
                }
            }                
            else
            {
                // A value by option: Copy/Paste - many cells to many cells
                string[] values = csv.GetValues();
                // Extra values or extra cells are ignored; three selected cells and four values
                // use the first three values.
                int numValues = Math.Min(values.Length, selectedCells.Length);
                
                // Make sure the cell selection is ascending, so we put the pasted data into the correct cells.
                Array.Sort(selectedCells, (cell1, cell2) =>
                {
                    if (cell1.RowIndex != cell2.RowIndex)
                        return cell1.RowIndex.CompareTo(cell2.RowIndex);
                    return cell1.ColumnIndex.CompareTo(cell2.ColumnIndex);
                });
                for (int i = 0; i < numValues; i++)
                    if (!string.IsNullOrEmpty(values[i]) && !selectedCells[i].ReadOnly)
                        selectedCells[i].Value = values[i];                
            }

            // The warning names the owner of the first controller, or nothing when that owner is
            // not INamed.
            if (_missMatchedTags.Count > 0 && _tagDescriptorViewControllers.Count > 0)
            {
                var namedObject = _tagDescriptorViewControllers[0].ModelItemOwner as INamed;
                var message = new StringBuilder();
                message.AppendLine(string.Format(Strings.ErrorTagsNotFoundInObject, namedObject == null ? string.Empty : namedObject.Name));
                _missMatchedTags.ForEach(missMatchTag=> message.AppendLine(missMatchTag));
                 MessageBox.Show(this, message.ToString(), Strings.PasteOperation,
                          MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            _missMatchedTags.Clear();
            _beginPaste = false;
        }

        #endregion        

        /// <summary>
        /// Writes every column header (the icon header is blank) and then every row in the current
        /// display order. Values come from FormattedValue, which goes through CellValueNeeded, so
        /// pending and errored text is exported. The icon column is left empty. Failures are
        /// logged, not shown to the user.
        /// </summary>
        private void OnToolStripButton_export_Click(object sender, EventArgs e)
        {
            using (var sfd = new SaveFileDialog())
            {
                sfd.Title = Strings.ExportToCSV;
                sfd.Filter = Strings.CsvFileNameEditor_Filter;
                if (sfd.ShowDialog(this) == DialogResult.OK)
                    try
                    {
                        // The text is encoded with the fixed code page passed to
                        // Encoding.GetEncoding, not with UTF-8.
                        using (var writer = new CsvWriter(sfd.FileName, false, Encoding.GetEncoding(1251)))
                        {
                            writer.WriteHeaderRecord(
                                _dataGridView.Columns.Cast<DataGridViewColumn>().Select(
                                    column => column.HeaderText));

                            foreach (DataGridViewRow row in _dataGridView.Rows)
                            {
                                var recordArray = new string[_dataGridView.Columns.Count];
                                for (int i = 0; i < recordArray.Length; i++)
                                {
                                    if (i != _Column_icon.Index)
                                    {
                                        object cell = row.Cells[i].FormattedValue;
                                        if (cell != null)
                                            recordArray[i] = cell.ToString();
                                    }
                                }
                                writer.WriteDataRecord(recordArray);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.TraceError(ObjectModelLog.Trace, exc, this);
                    }
            }
        }
        
        #region OnButton_help_Click, OnButton_save_Click, OnButton_cancel_Click code

        /// <summary>
        /// Opens the same topic that the help provider was given in the constructor.
        /// </summary>
        private void OnButton_help_Click( object sender, EventArgs e )
        {
            HelpUtilities.ShowTopic( this, HELP_TOPIC_ID );
        }
        
        /// <summary>
        /// When conversion errors exist the user chooses: Yes writes the valid pending changes
        /// (errored cells are not in _changes) and closes, No empties both maps and closes, and
        /// Cancel leaves the form open. Without errors the changes are written and the form closes.
        /// </summary>
        private void OnButton_save_Click( object sender, EventArgs e )
        {
            if (_errors.Sum(changes => changes.Value.Count) > 0)
            {
                DialogResult result = MessageBox.Show(this, Strings.SaveChangesQuestion, Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (result)
                {
                    case DialogResult.Yes:
                        ApplyChanges();
                        Close();
                        break;
                    case DialogResult.No:
                        _changes.Clear();
                        _errors.Clear();
                        Close();
                        break;
                }
            }
            else
            {
                ApplyChanges();
                Close();
            }
        }
        
        /// <summary>
        /// The Cancel button also has DialogResult.Cancel set; either way FormClosing asks about
        /// unsaved changes.
        /// </summary>
        private void OnButton_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }        

        /// <summary>
        /// Sets DialogResult to OK only when something is pending, then writes each attribute
        /// change by reading the current AttributeValue, setting the new value on it and storing it
        /// back. Binding entries assign the stored binder again. A descriptor without a data access
        /// object skips all its entries, binding ones included. Both maps are emptied afterwards,
        /// so conversion errors are discarded as well.
        /// </summary>
        private void ApplyChanges()
        {
            if (!HasChanges)
            {
                DialogResult = DialogResult.None;
                return;
            }

            DialogResult = DialogResult.OK;

            foreach (var changeSet in _changes)
            {
                TagDescriptorViewController viewController = changeSet.Key;
                Dictionary<string, object> fillSet = changeSet.Value;

                TagDescriptor td = viewController.TagDescriptor;
                if (td != null)
                {
                    ITaggedObjectDataAccess dataAccess = GetDataAccess(td);
                    if (dataAccess != null)
                        foreach (var fill in fillSet)
                        {
                            if (fill.Key == _Column_tag_binding.Name) // Binding property change!
                            {
                                if (fill.Value == null)
                                    td.TagBinder = null;
                                else if (fill.Value is TagBinder)
                                    td.TagBinder = fill.Value as TagBinder;
                            }
                            else
                            {
                                AttributeDescriptor descriptor = td.AttributeDescriptors[fill.Key];
                                if (descriptor != null)
                                {
                                    AttributeValue value = dataAccess.GetValue(td.Name, descriptor.Name);
                                    value.SetValue(fill.Value);
                                    dataAccess.SetValue(td.Name, descriptor.Name, value);
                                }
                            }
                        }                    
                }                
            }

            _changes.Clear();
            _errors.Clear();            
        }

        #endregion 

        #region Data reading/writing methods

        /// <summary>
        /// Data access is reached through two levels of owners: the tag's owner must be a
        /// TaggedObject, and that object's owner must be an ITaggedObjectTreeNode. Otherwise the
        /// result is null, and callers fall back to defaults or skip writing.
        /// </summary>
        private static ITaggedObjectDataAccess GetDataAccess(IProjectItemBoundObject tagDescriptor)
        {
            Constraints.ParameterNotNull(tagDescriptor, "tagDescriptor");

            var tagOwner = tagDescriptor.Owner as TaggedObject;
            if (tagOwner == null)
                return null;
            var owner = tagOwner.Owner as ITaggedObjectTreeNode;
            return owner != null ? owner.DataAccess : null;
        }

        /// <summary>
        /// Returns the committed value as an object, or null without data access; CellValuePushed
        /// compares edits against it to spot edits that change nothing.
        /// </summary>
        private static object GetAttributeValue(TagDescriptor tagDescriptor, string attributeName)
        {
            ITaggedObjectDataAccess dataAccess = GetDataAccess(tagDescriptor);
            return dataAccess != null ? dataAccess.GetValue(tagDescriptor.Name, attributeName).AsObject : null;
        }

        #endregion

        #region Configuration reading/writing methods

        /// <summary>
        /// Opens the per-user configuration under a named file lock that is released once the open
        /// returns. Loading and saving each open a fresh instance.
        /// </summary>
        private static Configuration LoadConfiguration()
        {

            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            return HostConfiguration.Instance.OpenAssemblyConfiguration( "Ralvatix.ObjectModel.BindingWindows",
                                                                         ConfigurationUserLevel.
                                                                             PerUserRoamingAndLocal );
            
        }

        /// <summary>
        /// A missing section is created and registered, so the later save has a section to write
        /// into.
        /// </summary>
        private static ObjectBindingFormConfigurationSection GetConfigurationSection( Configuration configuration )
        {
            Constraints.ParameterNotNull( configuration, "configuration" );

            var section = (ObjectBindingFormConfigurationSection)configuration.GetSection( STATE_SECTION_NAME );

            if( section == null )
            {
                section = new ObjectBindingFormConfigurationSection();

                configuration.Sections.Add( STATE_SECTION_NAME, section );
            }
            return section;
        }

        /// <summary>
        /// Applies saved state only when the section's FormId matches FORM_ID. The location is used
        /// only if the saved window's far corner lies right of and below the screen origin, and the
        /// size only if both dimensions are positive. For example, location (-500, 100) with width
        /// 400 gives -100, so the location is not used.
        /// </summary>
        private void LoadState( ObjectBindingFormConfigurationSection section )
        {
            if( section == null )
                return;

            if( section.FormId == FORM_ID )
            {
                Point location = section.WindowLocation;
                Size size = section.WindowSize;

                if( location.X + size.Width > 0 && location.Y + size.Height > 0 )
                    Location = section.WindowLocation;
                if( size.Height > 0 && size.Width > 0 )
                    Size = section.WindowSize;
            }
        }

        /// <summary>
        /// Writes state under the same FormId check as LoadState, so a section whose FormId differs
        /// is left unchanged.
        /// </summary>
        private void SaveState( ObjectBindingFormConfigurationSection section )
        {
            if( section == null )
                return;

            if( section.FormId == FORM_ID )
            {
                section.WindowLocation = Location;
                section.WindowSize = Size;
            }
        }

        #endregion
        #region Other methods
        /// <summary>
        /// Возвращает значение, показывающее, были ли внесены изменения в атрибуты
        /// </summary>
        public bool HasChanges
        {
            // Counts entries over all controllers. An inner map emptied by ResetChangesOn counts
            // as zero, and conversion errors are not included.
            get { return _changes.Sum(changes => changes.Value.Count) > 0; }
        }

        /// <summary>
        /// The key is an attribute name or the binding column's Name, matching the keys
        /// CellValuePushed and UpdateTagBinder write.
        /// </summary>
        private bool HasChangesOn( TagDescriptorViewController tagDVC, string changeName )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            return _changes.TryGetValue( tagDVC, out fillSet ) && fillSet.ContainsKey( changeName );
        }

        /// <summary>
        /// Returns null when the controller has no entry at all, but throws if the controller has
        /// entries and this key is not among them, so callers check HasChangesOn first.
        /// </summary>
        private object GetChangesOn( TagDescriptorViewController tagDVC, string changeName )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            if( !_changes.TryGetValue( tagDVC, out fillSet ) )
                return null;

            return fillSet[ changeName ];
        }

        /// <summary>
        /// Creates the controller's inner map on first use and overwrites any earlier value for the
        /// same key.
        /// </summary>
        private void SetChangesOn( TagDescriptorViewController tagDVC, string changeName, object value )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            if( !_changes.TryGetValue( tagDVC, out fillSet ) )
            {
                fillSet = new Dictionary<string, object>();
                _changes.Add( tagDVC, fillSet );
            }
            fillSet[ changeName ] = value;
        }

        /// <summary>
        /// Removes only the key; the controller's inner map stays, even when it becomes empty.
        /// </summary>
        private void ResetChangesOn( TagDescriptorViewController tagDVC, string changeName )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            if( _changes.TryGetValue( tagDVC, out fillSet ) )
                fillSet.Remove( changeName );
        }

        /// <summary>
        /// The error helpers below mirror the change helpers but work on _errors; CellValueNeeded
        /// consults them only when no pending change exists for the cell.
        /// </summary>
        private bool HasErrorsOn( TagDescriptorViewController tagDVC, string changeName )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            return _errors.TryGetValue( tagDVC, out fillSet ) && fillSet.ContainsKey( changeName );
        }

        /// <summary>
        /// Like GetChangesOn, this throws for a known controller with a missing key, so it follows
        /// HasErrorsOn.
        /// </summary>
        private object GetErrorsOn( TagDescriptorViewController tagDVC, string changeName )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            if( !_errors.TryGetValue( tagDVC, out fillSet ) )
                return null;

            return fillSet[ changeName ];
        }

        private void SetErrorsOn( TagDescriptorViewController tagDVC, string changeName, object value )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            if( !_errors.TryGetValue( tagDVC, out fillSet ) )
            {
                fillSet = new Dictionary<string, object>();
                _errors.Add( tagDVC, fillSet );
            }
            fillSet[ changeName ] = value;
        }

        private void ResetErrorsOn( TagDescriptorViewController tagDVC, string changeName )
        {
            Constraints.ParameterNotNull( tagDVC, "tagDVC" );

            Dictionary<string, object> fillSet;
            if( _errors.TryGetValue( tagDVC, out fillSet ) )
                fillSet.Remove( changeName );
        }
        
        /// <summary>
        /// Assigns the binder to the descriptor at once, then compares it with the binder the form
        /// opened with. Equal locators, or no binder at either point, remove the pending binding
        /// change; anything else records it. If the row opened bound to A and the user binds B and
        /// then A again, the change is recorded and then removed. When the setter throws
        /// ArgumentException, the opening binder is restored and the pending change is dropped.
        /// </summary>
        private void UpdateTagBinder(TagDescriptorViewController viewController, TagBinder tagBinder)
        {
            Constraints.ParameterNotNull(viewController, "viewController");

            TagDescriptor td = viewController.TagDescriptor;

            TagBinder oldTagBinder;
            _initialTagBinders.TryGetValue(viewController, out oldTagBinder);
            
            try
            {                
                td.TagBinder = tagBinder;
            }
            catch (ArgumentException)
            {
                td.TagBinder = oldTagBinder;
                ResetChangesOn(viewController, _Column_tag_binding.Name);
                return;
            }

            if (oldTagBinder != null && tagBinder != null && oldTagBinder.Locator != null && tagBinder.Locator != null && oldTagBinder.Locator.Equals(tagBinder.Locator) ||
                oldTagBinder == null && td.TagBinder == null)                
            {
                ResetChangesOn(viewController, _Column_tag_binding.Name);                
            }
            else
            {
                SetChangesOn(viewController, _Column_tag_binding.Name, tagBinder);
            }
        }

        /// <summary>
        /// Reopens the configuration instead of reusing the loaded instance, copies the window
        /// geometry into the section and saves it; a save failure is logged and the form still
        /// closes.
        /// </summary>
        public void SaveConfiguration()
        {
            Configuration configuration = LoadConfiguration();
            ObjectBindingFormConfigurationSection section = GetConfigurationSection( configuration );

            SaveState(section);

            try
            {
                configuration.Save();
            }
            catch (Exception exc)
            {                
                Log.TraceError(ObjectModelLog.Trace, exc, this);
            }
        }
        #endregion        

        #region Windows Form Designer generated code

        private IContainer components;
        private ToolStrip _toolStrip;
        private ToolStripButton _toolStripButton_copy;
        private ToolStripButton _toolStripButton_paste;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton _toolStripButton_export;
        private DataGridView _dataGridView;
        private Button _button_cancel;
        private Button _button_save;
        private Button _button_help;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private HelpProvider _helpProvider;
        private StatusStrip _statusStrip;
        private ToolStripStatusLabel _toolStripStatusLabel_currentSelection;
        private ToolStripStatusLabel _toolStripStatusLabel_binding;
        private DataGridViewImageColumn _Column_icon;
        private DataGridViewTextBoxColumn _Column_full_name;
        private DataGridViewLinkColumn _Column_tag_binding;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton _toolStripButton_clearbinders;

        /// <summary>
        /// Disposes the components container before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and wires every control. The grid runs in virtual mode with the fixed columns in
        /// the order icon, full name, binding; the paste, drag and sort code depends on attribute
        /// columns coming after them. The save button has no DialogResult, so its handler decides
        /// the outcome, and the cancel button also serves as the form's CancelButton, so Esc
        /// triggers it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AttributesFillForm));
            this._toolStrip = new ToolStrip();
            this._toolStripButton_copy = new ToolStripButton();
            this._toolStripButton_paste = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this._toolStripButton_export = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this._toolStripButton_clearbinders = new ToolStripButton();
            this._dataGridView = new DataGridView();
            this._Column_icon = new DataGridViewImageColumn();
            this._Column_full_name = new DataGridViewTextBoxColumn();
            this._Column_tag_binding = new DataGridViewLinkColumn();
            this._button_cancel = new Button();
            this._button_save = new Button();
            this._button_help = new Button();
            this._helpProvider = new HelpProvider();
            this._statusStrip = new StatusStrip();
            this._toolStripStatusLabel_currentSelection = new ToolStripStatusLabel();
            this._toolStripStatusLabel_binding = new ToolStripStatusLabel();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this._toolStrip.SuspendLayout();
            ((ISupportInitialize)(this._dataGridView)).BeginInit();
            this._statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.AccessibleDescription = null;
            this._toolStrip.AccessibleName = null;
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.BackgroundImage = null;
            this._toolStrip.Font = null;
            this._toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this._helpProvider.SetHelpKeyword(this._toolStrip, null);
            this._helpProvider.SetHelpNavigator(this._toolStrip, ((HelpNavigator)(resources.GetObject("_toolStrip.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._toolStrip, null);
            this._toolStrip.Items.AddRange(new ToolStripItem[] {
                this._toolStripButton_copy,
                this._toolStripButton_paste,
                this.toolStripSeparator1,
                this._toolStripButton_export,
                this.toolStripSeparator2,
                this._toolStripButton_clearbinders});
            this._toolStrip.Name = "_toolStrip";
            this._helpProvider.SetShowHelp(this._toolStrip, ((bool)(resources.GetObject("_toolStrip.ShowHelp"))));
            // 
            // _toolStripButton_copy
            // 
            this._toolStripButton_copy.AccessibleDescription = null;
            this._toolStripButton_copy.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_copy, "_toolStripButton_copy");
            this._toolStripButton_copy.BackgroundImage = null;
            this._toolStripButton_copy.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._toolStripButton_copy.Name = "_toolStripButton_copy";
            this._toolStripButton_copy.Click += new EventHandler(this.OnToolStripButton_copy_Click);
            // 
            // _toolStripButton_paste
            // 
            this._toolStripButton_paste.AccessibleDescription = null;
            this._toolStripButton_paste.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_paste, "_toolStripButton_paste");
            this._toolStripButton_paste.BackgroundImage = null;
            this._toolStripButton_paste.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._toolStripButton_paste.Name = "_toolStripButton_paste";
            this._toolStripButton_paste.Click += new EventHandler(this.OnToolStripButton_paste_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // _toolStripButton_export
            // 
            this._toolStripButton_export.AccessibleDescription = null;
            this._toolStripButton_export.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_export, "_toolStripButton_export");
            this._toolStripButton_export.BackgroundImage = null;
            this._toolStripButton_export.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._toolStripButton_export.Name = "_toolStripButton_export";
            this._toolStripButton_export.Click += new EventHandler(this.OnToolStripButton_export_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // _toolStripButton_clearbinders
            // 
            this._toolStripButton_clearbinders.AccessibleDescription = null;
            this._toolStripButton_clearbinders.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_clearbinders, "_toolStripButton_clearbinders");
            this._toolStripButton_clearbinders.BackgroundImage = null;
            this._toolStripButton_clearbinders.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._toolStripButton_clearbinders.Name = "_toolStripButton_clearbinders";
            this._toolStripButton_clearbinders.Click += new EventHandler(this.OnToolStripButton_clearbinders_Click);
            // 
            // _dataGridView
            // 
            this._dataGridView.AccessibleDescription = null;
            this._dataGridView.AccessibleName = null;
            this._dataGridView.AllowDrop = true;
            this._dataGridView.AllowUserToAddRows = false;
            this._dataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this._dataGridView, "_dataGridView");
            this._dataGridView.BackgroundColor = SystemColors.Window;
            this._dataGridView.BackgroundImage = null;
            this._dataGridView.BorderStyle = BorderStyle.Fixed3D;
            this._dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this._Column_icon,
                this._Column_full_name,
                this._Column_tag_binding});
            this._dataGridView.Font = null;
            this._helpProvider.SetHelpKeyword(this._dataGridView, null);
            this._helpProvider.SetHelpNavigator(this._dataGridView, ((HelpNavigator)(resources.GetObject("_dataGridView.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._dataGridView, null);
            this._dataGridView.Name = "_dataGridView";
            this._dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._helpProvider.SetShowHelp(this._dataGridView, ((bool)(resources.GetObject("_dataGridView.ShowHelp"))));
            this._dataGridView.VirtualMode = true;
            this._dataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.OnDataGridView_ColumnHeaderMouseClick);
            this._dataGridView.CellValueNeeded += new DataGridViewCellValueEventHandler(this.OnDataGridView_CellValueNeeded);
            this._dataGridView.DragOver += new DragEventHandler(this.OnDataGridView_DragOver);
            this._dataGridView.DragEnter += new DragEventHandler(this.OnDataGridView_DragEnter);
            this._dataGridView.CellValuePushed += new DataGridViewCellValueEventHandler(this.OnDataGridView_CellValuePushed);
            this._dataGridView.KeyDown += new KeyEventHandler(this.OnDataGridView_KeyDown);
            this._dataGridView.DragLeave += new EventHandler(this.OnDataGridView_DragLeave);
            this._dataGridView.SelectionChanged += new EventHandler(this.OnDataGridView_SelectionChanged);
            this._dataGridView.DragDrop += new DragEventHandler(this.OnDataGridView_DragDrop);
            this._dataGridView.CellContentClick += new DataGridViewCellEventHandler(this.OnDataGridView_CellContentClick);
            // 
            // _Column_icon
            // 
            this._Column_icon.FillWeight = 30F;
            resources.ApplyResources(this._Column_icon, "_Column_icon");
            this._Column_icon.Name = "_Column_icon";
            this._Column_icon.ReadOnly = true;
            this._Column_icon.Resizable = DataGridViewTriState.False;
            // 
            // _Column_full_name
            // 
            this._Column_full_name.FillWeight = 200F;
            resources.ApplyResources(this._Column_full_name, "_Column_full_name");
            this._Column_full_name.Name = "_Column_full_name";
            this._Column_full_name.ReadOnly = true;
            // 
            // _Column_tag_binding
            // 
            this._Column_tag_binding.ActiveLinkColor = Color.Black;
            this._Column_tag_binding.FillWeight = 150F;
            resources.ApplyResources(this._Column_tag_binding, "_Column_tag_binding");
            this._Column_tag_binding.LinkColor = Color.Black;
            this._Column_tag_binding.Name = "_Column_tag_binding";
            this._Column_tag_binding.SortMode = DataGridViewColumnSortMode.Automatic;
            this._Column_tag_binding.VisitedLinkColor = Color.Black;
            // 
            // _button_cancel
            // 
            this._button_cancel.AccessibleDescription = null;
            this._button_cancel.AccessibleName = null;
            resources.ApplyResources(this._button_cancel, "_button_cancel");
            this._button_cancel.BackgroundImage = null;
            this._button_cancel.DialogResult = DialogResult.Cancel;
            this._button_cancel.Font = null;
            this._helpProvider.SetHelpKeyword(this._button_cancel, null);
            this._helpProvider.SetHelpNavigator(this._button_cancel, ((HelpNavigator)(resources.GetObject("_button_cancel.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._button_cancel, null);
            this._button_cancel.Name = "_button_cancel";
            this._helpProvider.SetShowHelp(this._button_cancel, ((bool)(resources.GetObject("_button_cancel.ShowHelp"))));
            this._button_cancel.UseVisualStyleBackColor = true;
            this._button_cancel.Click += new EventHandler(this.OnButton_cancel_Click);
            // 
            // _button_save
            // 
            this._button_save.AccessibleDescription = null;
            this._button_save.AccessibleName = null;
            resources.ApplyResources(this._button_save, "_button_save");
            this._button_save.BackgroundImage = null;
            this._button_save.DialogResult = DialogResult.None;
            this._button_save.Font = null;
            this._helpProvider.SetHelpKeyword(this._button_save, null);
            this._helpProvider.SetHelpNavigator(this._button_save, ((HelpNavigator)(resources.GetObject("_button_save.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._button_save, null);
            this._button_save.Name = "_button_save";
            this._helpProvider.SetShowHelp(this._button_save, ((bool)(resources.GetObject("_button_save.ShowHelp"))));
            this._button_save.UseVisualStyleBackColor = true;
            this._button_save.Click += new EventHandler(this.OnButton_save_Click);
            // 
            // _button_help
            // 
            this._button_help.AccessibleDescription = null;
            this._button_help.AccessibleName = null;
            resources.ApplyResources(this._button_help, "_button_help");
            this._button_help.BackgroundImage = null;
            this._button_help.Font = null;
            this._helpProvider.SetHelpKeyword(this._button_help, null);
            this._helpProvider.SetHelpNavigator(this._button_help, ((HelpNavigator)(resources.GetObject("_button_help.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._button_help, null);
            this._button_help.Name = "_button_help";
            this._helpProvider.SetShowHelp(this._button_help, ((bool)(resources.GetObject("_button_help.ShowHelp"))));
            this._button_help.UseVisualStyleBackColor = true;
            this._button_help.Click += new EventHandler(this.OnButton_help_Click);
            // 
            // _helpProvider
            // 
            this._helpProvider.HelpNamespace = null;
            // 
            // _statusStrip
            // 
            this._statusStrip.AccessibleDescription = null;
            this._statusStrip.AccessibleName = null;
            resources.ApplyResources(this._statusStrip, "_statusStrip");
            this._statusStrip.BackgroundImage = null;
            this._statusStrip.Font = null;
            this._helpProvider.SetHelpKeyword(this._statusStrip, null);
            this._helpProvider.SetHelpNavigator(this._statusStrip, ((HelpNavigator)(resources.GetObject("_statusStrip.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._statusStrip, null);
            this._statusStrip.Items.AddRange(new ToolStripItem[] {
                this._toolStripStatusLabel_currentSelection,
                this._toolStripStatusLabel_binding});
            this._statusStrip.Name = "_statusStrip";
            this._helpProvider.SetShowHelp(this._statusStrip, ((bool)(resources.GetObject("_statusStrip.ShowHelp"))));
            // 
            // _toolStripStatusLabel_currentSelection
            // 
            this._toolStripStatusLabel_currentSelection.AccessibleDescription = null;
            this._toolStripStatusLabel_currentSelection.AccessibleName = null;
            resources.ApplyResources(this._toolStripStatusLabel_currentSelection, "_toolStripStatusLabel_currentSelection");
            this._toolStripStatusLabel_currentSelection.BackgroundImage = null;
            this._toolStripStatusLabel_currentSelection.Name = "_toolStripStatusLabel_currentSelection";
            this._toolStripStatusLabel_currentSelection.Spring = true;
            // 
            // _toolStripStatusLabel_binding
            // 
            this._toolStripStatusLabel_binding.AccessibleDescription = null;
            this._toolStripStatusLabel_binding.AccessibleName = null;
            resources.ApplyResources(this._toolStripStatusLabel_binding, "_toolStripStatusLabel_binding");
            this._toolStripStatusLabel_binding.BackgroundImage = null;
            this._toolStripStatusLabel_binding.Name = "_toolStripStatusLabel_binding";
            this._toolStripStatusLabel_binding.Spring = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.FillWeight = 200F;
            this.dataGridViewTextBoxColumn1.Frozen = true;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // AttributesFillForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this._button_cancel;
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._button_help);
            this.Controls.Add(this._button_save);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._dataGridView);
            this.Controls.Add(this._toolStrip);
            this.DoubleBuffered = true;
            this.Font = null;
            this._helpProvider.SetHelpKeyword(this, null);
            this._helpProvider.SetHelpNavigator(this, ((HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this._helpProvider.SetHelpString(this, null);
            this.Name = "AttributesFillForm";
            this._helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.OnLoad);
            this.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            ((ISupportInitialize)(this._dataGridView)).EndInit();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

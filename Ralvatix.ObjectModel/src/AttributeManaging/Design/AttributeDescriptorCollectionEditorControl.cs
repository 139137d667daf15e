using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Views;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.AttributeManaging.Design
{
    #region AttributeDescriptorCollectionEditorControl
    /// <summary>
    /// Represents an editor of an <see cref="AttributeDescriptorCollection"/>.
    /// </summary>
    /// <seealso cref="ITaggedObjectDescriptor"/>
    public class AttributeDescriptorCollectionEditorControl : UserControl,
        InterfaceProvider.IEditor, IAttributeChangedCallback
    {
        #region Private columns identifiers.
        /// <summary>
        /// These indices must follow the order of the columns passed to Columns.AddRange in
        /// InitializeComponent. The cell handlers switch on these indices, not on the column
        /// objects.
        /// </summary>
        private const Int32 NumberColumn = 0;
        private const Int32 NameColumn = 1;
        private const Int32 UserNameColumn = 2;
        private const Int32 TypeColumn = 3;
        private const Int32 SizeColumn = 4;
        private const Int32 IsReadOnlyColumn = 5;
        private const Int32 ValueColumn = 6;
        #endregion

        #region Private data.
        // Base object.
        private TagDescriptor m_tagDescriptor;

        // Importent to be here!!! See OnNameChanged.
        private TagDescriptorType m_tagDescriptorType;

        // IEditor special requirement.
        private Boolean m_addingNewItem = false;

        /// <summary>
        /// Set while UpdateUI sets the grid's RowCount: Mono raises SelectionChanged as each row is
        /// removed, and a RowCount set again from its handlers breaks the removal under way. Set too
        /// while an edit pushed from the new-entry row adds its attribute (OnCellValuePushed).
        /// </summary>
        private Boolean m_settingRowCount;
        #endregion

        #region Constructors.
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AttributeDescriptorCollectionEditorControl"/> class.
        /// </summary>
        public AttributeDescriptorCollectionEditorControl()
        {
            // The grid and the columns must exist before the tool tips and the type combo items
            // are set below.
            this.InitializeComponent();

            // Initialize tool tip.
            this.InitializeToolTip();

            // Enum type.
            this.m_typeColumn.Items.AddRange(TypeUtilities.GetEnumDisplayNames(typeof(TypeCode)));

            // Cut the DataGridView -> Windows.Forms.Clipboard link on which Microsoft Jet-
            // driver hungs during copying clipboard data in/out of Jet DataBase.
            this.m_dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        }
        #endregion

        #region Public properties.
        /// <summary>
        /// Gets or sets the <see cref="TagManaging.TagDescriptor"/> of the editor.
        /// </summary>
        /// <value>
        /// Default value is null.
        /// </value>
        public TagDescriptor TagDescriptor
        {
            // Only one of TagDescriptor and TagDescriptorType is the source of the grid. When
            // m_tagDescriptor is set, Collection and IsReadOnly use it first.
            get
            {
                return m_tagDescriptor;
            }
            set
            {
                if (m_tagDescriptor == value)
                {
                    return;
                }

                // Unsubscribing has to happen before the field is replaced. UnadviseFromDataAccess
                // reads m_tagDescriptor.Name and Collection from the old descriptor.
                if (m_tagDescriptor != null)
                {
                    this.UnadviseFromDataAccess();

                    if (m_tagDescriptor.ProjectItem != null)
                    {
                        m_tagDescriptor.ProjectItem.DesignModeChanged -= new PropertyChangedEventHandler(this.OnDesignModeChanged);
                    }

                    // The collection-changed event of a tag descriptor is taken from its type, so
                    // the grid also refreshes when the type's attributes change.
                    m_tagDescriptor.TagDescriptorType.AttributeDescriptorsChanged -= new CollectionChangeEventHandler(this.OnAttributeDescriptorsChanged);

                    if (m_tagDescriptor.Owner != null && m_tagDescriptor.Owner.Owner != null)
                    {
                        // The owner's owner is unsubscribed because its name is part of the window
                        // text (see UpdateWindowText).
                        ((ObjectTreeNode)m_tagDescriptor.Owner.Owner).NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);
                    }

                    m_tagDescriptor.NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);

                    m_tagDescriptor.TagBinderChanged -= new PropertyChangedEventHandler(m_tagDescriptor_TagBinderChanged);
                }

                m_tagDescriptor = value;

                if (m_tagDescriptor != null)
                {
                    // Advising runs after the assignment, so the subscriptions use the new
                    // descriptor's name and attributes.
                    this.AdviseToDataAccess();

                    if (m_tagDescriptor.ProjectItem != null)
                    {
                        m_tagDescriptor.ProjectItem.DesignModeChanged += new PropertyChangedEventHandler(this.OnDesignModeChanged);
                    }

                    m_tagDescriptor.TagDescriptorType.AttributeDescriptorsChanged += new CollectionChangeEventHandler(this.OnAttributeDescriptorsChanged);
                    m_tagDescriptor.NameChanged += new PropertyChangedEventHandler(this.OnNameChanged);

                    if (m_tagDescriptor.Owner != null && m_tagDescriptor.Owner.Owner != null)
                    {
                        ((ObjectTreeNode)m_tagDescriptor.Owner.Owner).NameChanged += new PropertyChangedEventHandler(this.OnNameChanged);
                    }

                    m_tagDescriptor.TagBinderChanged += new PropertyChangedEventHandler(m_tagDescriptor_TagBinderChanged);
                }

                // A descriptor set here clears the type source, so Collection and IsReadOnly no
                // longer see a type that was set earlier.
                if (m_tagDescriptor != null)
                {
                    this.TagDescriptorType = null;
                }

                // Passing true also resets row adding, row deleting and column read-only flags,
                // because the read-only state depends on which source is set.
                this.UpdateUI(true);
                this.UpdateWindowText();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="TagManaging.TagDescriptorType"/> of the editor.
        /// </summary>
        /// <value>
        /// Default value is null.
        /// </value>
        public TagDescriptorType TagDescriptorType
        {
            get
            {
                return m_tagDescriptorType;
            }
            set
            {
                if (m_tagDescriptorType == value)
                {
                    return;
                }

                if (m_tagDescriptorType != null)
                {
                    m_tagDescriptorType.IsReadOnlyChanged -= new PropertyChangedEventHandler(this.OnIsReadOnlyChanged);
                    m_tagDescriptorType.AttributeDescriptorsChanged -= new CollectionChangeEventHandler(this.OnAttributeDescriptorsChanged);

                    if (m_tagDescriptorType.Owner != null)
                    {
                        ((ObjectTreeNode)m_tagDescriptorType.Owner).NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);
                    }
                }

                m_tagDescriptorType = value;

                if (m_tagDescriptorType != null)
                {
                    m_tagDescriptorType.IsReadOnlyChanged += new PropertyChangedEventHandler(this.OnIsReadOnlyChanged);
                    m_tagDescriptorType.AttributeDescriptorsChanged += new CollectionChangeEventHandler(this.OnAttributeDescriptorsChanged);

                    if (m_tagDescriptorType.Owner != null)
                    {
                        ((ObjectTreeNode)m_tagDescriptorType.Owner).NameChanged += new PropertyChangedEventHandler(this.OnNameChanged);
                    }
                }

                // A type set here clears the instance source, so Collection falls back to this
                // type's attributes.
                if (m_tagDescriptorType != null)
                {
                    this.TagDescriptor = null;
                }

                this.UpdateUI(true);
                this.UpdateWindowText();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the editor is read-only.
        /// </summary>
        /// <value>
        /// <b>True</b> if if the editor is read-only; otherwise, <b>false</b>. Default value is <b>true</b>.
        /// </value>
        private Boolean IsReadOnly
        {
            get
            {
                // When a tag instance is shown, the attribute definitions are never editable. Only
                // the value column stays writable, because UpdateUI never marks it read-only.
                if (m_tagDescriptor != null)
                {
                    return true;
                }
                else if (m_tagDescriptorType != null && m_tagDescriptorType.IsReadOnly)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="m_tagDescriptor.ProjectItem"/> is in the DesignMode.
        /// </summary>
        /// <value>
        /// Default value is <b>false</b>.
        /// </value>
        private Boolean IsDesignMode
        {
            get
            {
                // With no tag descriptor the editor counts as being in design mode. Values then
                // come only from the attribute defaults.
                if (m_tagDescriptor != null && !m_tagDescriptor.IsDesignMode)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="AttributeDescriptor"/> objects.
        /// </summary>
        /// <returns>
        /// The collection of <see cref="AttributeDescriptor"/> objects.
        /// </returns>
        /// <seealso cref="AttributeDescriptor"/>
        private AttributeDescriptorCollection Collection
        {
            get
            {
                if (m_tagDescriptor != null)
                {
                    return m_tagDescriptor.AttributeDescriptors;
                }
                else if (m_tagDescriptorType != null)
                {
                    return m_tagDescriptorType.AttributeDescriptors;
                }

                return null;
            }
        }
        #endregion

        #region Public methods.
        /// <summary>
        /// Gets the special undo policy for this editor.
        /// </summary>
        /// <value>
        /// The special undo policy for this editor.
        /// </value>
        public UndoPolicy SpecialUndoPolicy
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Saves any data the editor might be caching.
        /// </summary>
        /// <remarks>
        /// Because the editor is destroyed after closing
        /// the form, all pending edits that were not
        /// committed to the database for reasons such
        /// as not being in a data entry mode need to be
        /// committed.
        /// </remarks>
        public void Save()
        {
            // EndEdit commits the current cell through CellValidating and CellValuePushed. Without
            // it, an edit still open when the editor is closed would be lost.
            this.m_dataGridView.EndEdit();
        }

        /// <summary>
        /// Gets the selected items edited by the editor.
        /// </summary>
        /// <returns>
        /// An array of <see cref="ComplexObject"/> objects
        /// that represents the selected items edited by the editor.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Because XML serialization in Visual Studio .NET does
        /// not support multiple roots, the <see cref="ComplexObject"/>
        /// is used to exchange metadata (information about
        /// items) instead of items itself.
        /// </para>
        /// </remarks>
        /// <seealso cref="ComplexObject"/>
        public ComplexObject[] GetSelectedItems(Object context)
        {
            List<ComplexObject> selectedItems = new List<ComplexObject>();

            // If the collection is empty.
            if (this.Collection == null || this.Collection.Count == 0)
            {
                return selectedItems.ToArray();
            }

            foreach (DataGridViewRow selectedRow in this.m_dataGridView.SelectedRows)
            {
                // The trailing new row has no attribute behind it, so it is skipped.
                if (!selectedRow.IsNewRow
                    && this.m_dataGridView.SelectedRows.Count > 0
                    && this.m_dataGridView.SelectedRows[0].Index < this.Collection.Count
                    && this.Collection[this.m_dataGridView.SelectedRows[0].Index] != null)
                {
                    selectedItems.Add(new ComplexObject(new ArrayList() {
                        new AttributeDescriptorWrapper(this, selectedRow.Index)}));
                }
            }

            return selectedItems.ToArray();
        }

        /// <summary>
        /// Gets the <see cref="AttributeDescriptor"/> item
        /// of the editor.
        /// </summary>
        /// <returns>
        /// The <see cref="AttributeDescriptor"/> item
        /// of the editor.
        /// </returns>
        /// <seealso cref="AttributeDescriptor"/>
        public Object GetSelectedItem(Object context)
        {
            // If the collection is empty.
            if (this.Collection == null || this.Collection.Count == 0)
            {
                return null;
            }

            // The arguments view takes the whole tag descriptor, not a single attribute row.
            if (context is ArgumentsViewContext)
            {
                return m_tagDescriptor;
            }

            // The selected row may be the trailing new row, whose index equals Collection.Count.
            // That row gives null.
            if (this.m_dataGridView.SelectedRows.Count > 0
                && this.m_dataGridView.SelectedRows[0].Index < this.Collection.Count
                && this.Collection[this.m_dataGridView.SelectedRows[0].Index] != null)
            {
                return new AttributeDescriptorWrapper(this, this.m_dataGridView.SelectedRows[0].Index);
            }

            return null;
        }
        #endregion

        #region Public events.
        /// <summary>
        /// Occurs when the selected item changing.
        /// </summary>
        /// <seealso cref="SelectedItemChanged"/>
        public event EventHandler SelectedItemChanging;

        /// <summary>
        /// Occurs when the selected item has been changed.
        /// </summary>
        /// <seealso cref="SelectedItemChanging"/>
        public event EventHandler SelectedItemChanged;
        #endregion

        #region Private implementation.
        #region Implementation of 'IAttributeChangedCallback'.
        /// <summary>
        /// Called when the attribute of tagged object has been changed.
        /// </summary>
        /// <param name="sender">
        /// The object that implements the <see
        /// cref="ITaggedObjectDataAccess"/> interface
        /// that sends the value changed notification.
        /// </param>
        /// <param name="tag">
        /// The name of the tag.
        /// </param>
        /// <param name="attribute">
        /// The attribute identifier.
        /// </param>
        /// <seealso cref="ITaggedObjectDataAccess"/>
        public void OnAttributeChanged(ITaggedObjectDataAccess sender, String tag,
            String attribute)
        {
            // Data access can raise this callback on another thread. The repaint is marshalled to
            // the UI thread, and it redraws all cells so OnCellValueNeeded fetches fresh values.
            UIUtilities.InvokeIfRequed(this, new SimpleAction(delegate()
            {
                this.m_dataGridView.Invalidate();
            }));
        }
        #endregion

        #region Events handling.
        /// <summary>
        /// Occurs when a cell needss validation.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="DataGridViewCellValidatingEventArgs"/> object 
        /// that contains the event data.
        /// </param>
        /// <seealso cref="OnCellValuePushed"/>
        private void OnCellValidating(Object sender, DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                // A builder is a copy of the row's descriptor with the edited column applied. The
                // collection itself is not touched here.
                AttributeDescriptorBuilder builder = this.GetBuilderBasedOnNewValues(e.RowIndex,
                    e.ColumnIndex, e.FormattedValue);

                if (builder != null)
                {
                    // A non-empty size is accepted only for String attributes. For other types the
                    // size cell must stay empty.
                    if (e.FormattedValue.ToString().Length != 0 && e.ColumnIndex == SizeColumn)
                    {
                        if (builder.ValueType != TypeCode.String)
                        {
                            throw new ObjectModelException(Resources.Strings.ErrorWhenSetSizeToNonString);
                        }
                    }

                    // Check, is the attribute's name unique in this collection or not?
                    Constraints.CheckNameNotExist(builder.Name, this.Collection, e.RowIndex, "Name");
                }
            }
            catch (Exception exception)
            {
                // Cancelling keeps the user in the cell with the rejected text. The exception is
                // only traced, so no message is shown.
                e.Cancel = true;

                Log.TraceException(ObjectModelLog.Trace,
                    TraceEventType.Verbose, exception, this);
            }
        }

        /// <summary>
        /// Occurs when the new value of a cell must be stored in the
        /// underlying data store.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="DataGridViewCellValueEventArgs"/> object
        /// that contains the event data.
        /// </param>
        /// <seealso cref="OnCellValidating"/>
        private void OnCellValuePushed(Object sender, DataGridViewCellValueEventArgs e)
        {
            // Mono raises UserAddedRow whenever the current cell enters the new-entry row (the page's
            // showing too), and adds the row itself when an edit in it ends: the attribute is added
            // as that edit is pushed, and keeps its own values when none was typed.
            Boolean isNewRow = this.Collection != null && e.RowIndex == this.Collection.Count;
            this.m_settingRowCount = isNewRow;
            try
            {
                if (isNewRow)
                {
                    this.OnUserAddedRow(sender, null);
                    if (String.IsNullOrEmpty(Convert.ToString(e.Value)))
                    {
                        return;
                    }
                }

                AttributeDescriptorBuilder builder = this.GetBuilderBasedOnNewValues(e.RowIndex,
                    e.ColumnIndex, e.Value);

                if (builder != null)
                {
                    // For a tag instance, editing the value column writes a live value through
                    // data access. It does not change the descriptor's default value.
                    if (m_tagDescriptor != null && e.ColumnIndex == ValueColumn)
                    {
                        ITaggedObjectDataAccess dataAccess = this.QueryDataAccess();

                        if (dataAccess != null)
                        {
                            dataAccess.SetValue(m_tagDescriptor.Name, builder.Name,
                                builder.DefaultValue);
                        }
                    }
                    else
                    {
                        // Descriptors are replaced as a whole. The assignment makes the collection
                        // raise its change event, which repaints the grid.
                        Collection[e.RowIndex] = builder.ToAttributeDescriptor();
                    }
                }
            }
            catch (Exception exception)
            {
                Log.TraceException(ObjectModelLog.Trace,
                    TraceEventType.Verbose, exception, this);
            }
            finally
            {
                this.m_settingRowCount = false;
            }
        }

        /// <summary>
        /// Occurs when a row is added by the end-user to a data-bound <see
        /// cref="DataGridView"/> control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="DataGridViewRowEventArgs"/> object that contains
        /// the event data.
        /// </param>
        /// <seealso cref="OnUserDeletingRow"/>
        private void OnUserAddedRow(Object sender, DataGridViewRowEventArgs e)
        {
            AttributeDescriptorCollection uniqueCollection = this.Collection;

            if (uniqueCollection != null)
            {
                // Indicates to 'OnAttributeDescriptorsChanged'
                // that we are already updated UI.
                m_addingNewItem = true;

                // A new attribute gets a unique name built from the Attribute resource string, and
                // the type Int32.
                uniqueCollection.Add(new AttributeDescriptor(ArrayUtilities.CreateUniqueName(uniqueCollection, Resources.Strings.Attribute), TypeCode.Int32));
            }

            // Recomputing RowCount adds a fresh trailing new row below the one just committed.
            this.UpdateUI(false);
        }
        
        /// <summary>
        /// Ooccurs when the user has deleted a row from a data-bound <see
        /// cref="DataGridView"/> control but the row has not been removed from
        /// the underlying data source yet.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="DataGridViewRowCancelEventArgs"/> object that contains
        /// the event data.
        /// </param>
        /// <seealso cref="OnUserAddedRow"/>
        private void OnUserDeletingRow(Object sender, DataGridViewRowCancelEventArgs e)
        {
            AttributeDescriptorCollection uniqueCollection = this.Collection;

            // The new row and stale indices have no descriptor, so they are ignored. The grid then
            // removes the row itself.
            if (uniqueCollection == null || e.Row.Index < 0 || e.Row.Index >= uniqueCollection.Count)
            {
                return;
            }

            uniqueCollection.RemoveAt(e.Row.Index);
        }

        /// <summary>
        /// Occurs when the underlying data store needs to supply the value of
        /// a cell.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="DataGridViewCellValueEventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnCellValueNeeded(Object sender, DataGridViewCellValueEventArgs e)
        {
            AttributeDescriptorCollection uniqueCollection = Collection;

            // Requests for the trailing new row, whose index equals Count, are left empty.
            if (uniqueCollection == null || e.RowIndex < 0 || e.RowIndex >= uniqueCollection.Count)
            {
                return;
            }

            AttributeDescriptor attributeDescriptor = uniqueCollection[e.RowIndex];

            switch (e.ColumnIndex)
            {
                case NumberColumn:
                    // Numbering is 1-based: row 0 shows 1.
                    e.Value = e.RowIndex + 1;
                    break;
                case NameColumn:
                    e.Value = attributeDescriptor.Name;
                    break;
                case UserNameColumn:
                    e.Value = attributeDescriptor.UserName;
                    break;
                case TypeColumn:
                    e.Value = TypeUtilities.GetEnumValueDisplayName(attributeDescriptor.ValueType, typeof(TypeCode));
                    break;
                case SizeColumn:
                    // Size has meaning only for String attributes. Other types show an empty cell,
                    // which matches the check in OnCellValidating.
                    e.Value = attributeDescriptor.ValueType == TypeCode.String
                        ? e.Value = attributeDescriptor.Size : e.Value = String.Empty;
                    break;
                case IsReadOnlyColumn:
                    e.Value = attributeDescriptor.IsValueReadOnly;
                    break;
                case ValueColumn:
                    // The default value is what is shown when there is no live source: for a type,
                    // with no data access, or with no matching binding.
                    AttributeValue defaultValue = attributeDescriptor.DefaultValue;

                    if (m_tagDescriptor != null)
                    {
                        TagBinder tagBinder = m_tagDescriptor.TagBinder;

                        if (tagBinder != null && m_tagDescriptor.IsDesignMode)
                        {
                            StringPair[] attributeList = tagBinder.GetAttributePairs();

                            // A binder pair maps the attribute name (First) to the attribute name
                            // on the bound operator's descriptor (Second). Second is used to read
                            // the value further down.
                            Int32 index = Array.FindIndex<StringPair>(attributeList,
                                delegate(StringPair strPair)
                            {
                                return String.Equals(strPair.First, attributeDescriptor.Name);
                            });

                            // When the tag name bond to operator, we should read value 
                            // from operator instance (For example, we use FarTransformOperator
                            // instance as TagBinder), instead of taking data from DataAccess.
                            if (index > -1)
                            {
                                // The chain follows the same path as QueryDataAccess: descriptor,
                                // then owning tagged object, then the tree node that owns the data
                                // access.
                                TagDescriptor externalOperatorDescriptor = 
                                    (TagDescriptor)tagBinder.Locator.Find(m_tagDescriptor);

                                if (externalOperatorDescriptor != null)
                                {
                                    ITaggedObject externalOperatorInstance =
                                        (ITaggedObject)externalOperatorDescriptor.Owner;

                                    if (externalOperatorInstance != null)
                                    {
                                        ITaggedObjectTreeNode hostComposite =
                                          (ITaggedObjectTreeNode)externalOperatorInstance.Owner;

                                        if (hostComposite != null)
                                        {
                                            ITaggedObjectDataAccess dataAccess = hostComposite.DataAccess;

                                            if (dataAccess != null)
                                            {
                                                defaultValue =
                                                    dataAccess.GetValue(externalOperatorDescriptor.Name,
                                                    attributeList[index].Second);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ITaggedObjectDataAccess dataAccess = QueryDataAccess();

                                if (dataAccess != null)
                                {
                                    defaultValue =
                                        dataAccess.GetValue(m_tagDescriptor.Name, attributeDescriptor.Name);
                                }
                            }
                        }
                        else
                        {
                            ITaggedObjectDataAccess dataAccess = QueryDataAccess();

                            if (dataAccess != null)
                            {
                                defaultValue =
                                    dataAccess.GetValue(m_tagDescriptor.Name, attributeDescriptor.Name);
                            }
                        }
                    }

                    // The value is formatted in the current locale, so editing it back goes
                    // through DefaultValueAsString with the same text.
                    e.Value = defaultValue.AsStringCurrentLocale;
                    break;
                default:
                    break;
            }
        }

        private void OnDefaultValuesNeeded(Object sender, DataGridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Occurs when an unhandled exception is thrown by the <see
        /// cref="DataGridView"/>.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="DataGridViewDataErrorEventArgs"/> object
        /// that contains the event data.
        /// </param>
        private void OnDataError(Object sender, DataGridViewDataErrorEventArgs e)
        {
            Log.TraceException(ObjectModelLog.Trace,
                TraceEventType.Verbose, e.Exception, this);
        }

        /// <summary>
        /// Occurs when the <see cref="DataGridView.SelectedRows"/> collection changes.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnSelectionChanged(Object sender, EventArgs e)
        {
            this.UpdateUI(false);

            // Notification for property grid, argument view.
            if (this.SelectedItemChanged != null)
            {
                this.SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when design mode of the <see cref="TagDescriptorType.ProjectItem"/>
        /// property is changed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="PropertyChangedEventArgs"/> object
        /// that contains the event data.
        /// </param>
        private void OnDesignModeChanged(Object sender, PropertyChangedEventArgs e)
        {
            // A pending edit is discarded rather than committed, because it was made for the
            // previous mode.
            this.m_dataGridView.CancelEdit();

            // Outside design mode the editor subscribes to live values. In design mode it drops
            // those subscriptions.
            if (!this.IsDesignMode)
            {
                this.AdviseToDataAccess();
            }
            else
            {
                this.UnadviseFromDataAccess();
            }

            this.m_dataGridView.Invalidate();
            this.UpdateUI(true);
        }

        /// <summary>
        /// Occurs when the IsReadOnly state of the tag type is changed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="PropertyChangedEventArgs"/> object
        /// that contains the event data.
        /// </param>
        private void OnIsReadOnlyChanged(Object sender, PropertyChangedEventArgs e)
        {
            try
            {
                this.m_dataGridView.CancelEdit();
            }
            catch (ArgumentException)
            {
                // Mono's CancelEdit of a new row in edit removes the row, then fails to deselect
                // it (with no attribute, UpdateUI sets a RowCount of 0 meanwhile, refused while
                // rows may be added); the edit is cancelled all the same.
            }
            this.UpdateUI(true);
        }

        /// <summary>
        /// Occurs when the collection of attribute descriptors has been changed.
        /// </summary>
        /// <param name="sender">
        /// The object of type <see cref="AttributeDescriptorCollection"/> that sends
        /// the collection changed notification.
        /// </param>
        /// <param name="e">
        /// A <see cref="CollectionChangeEventArgs"/> that contains the data.
        /// </param>
        private void OnAttributeDescriptorsChanged(Object sender, CollectionChangeEventArgs e)
        {
            // A change that this control started in OnUserAddedRow is skipped once. Any other
            // change discards the open edit, because row indices may have shifted.
            if (!this.m_addingNewItem)
            {
                this.m_dataGridView.CancelEdit();
                this.m_dataGridView.Invalidate();
                this.UpdateUI(false);
            }
            else
            {
                m_addingNewItem = false;
            }
        }

        /// <summary>
        /// Occurs when the user clicks the add button.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnAddButton(Object sender, EventArgs e)
        {
            AttributeDescriptorCollection uniqueCollection = this.Collection;
            // The open edit is cancelled so a half-typed value is not pushed into a row whose
            // index is about to change.
            this.m_dataGridView.CancelEdit();

            if (uniqueCollection != null)
            {
                uniqueCollection.Add(new AttributeDescriptor(ArrayUtilities.CreateUniqueName(uniqueCollection, Resources.Strings.Attribute), TypeCode.Int32));
            }
        }

        /// <summary>
        /// Occurs when the user clicks the remove button.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnRemoveButton(Object sender, EventArgs e)
        {
            this.m_dataGridView.CancelEdit();

            if (MessageBox.Show(Resources.Strings.DeleteAttributesQuestion,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
            {
                // All removals are grouped into one transaction, so undo restores them in one
                // step.
                using (TransactionSequence transaction =
                    TransactionSequence.Create(UndoPolicy.Current, Resources.Strings.DeleteAttributes))
                {
                    AttributeDescriptorCollection uniqueCollection = this.Collection;
                    // Descriptors are collected before any removal. Removing by index while
                    // iterating would shift the later selected rows onto the wrong attributes.
                    AttributeDescriptor[] attributes = new AttributeDescriptor[this.m_dataGridView.SelectedRows.Count];

                    for (Int32 i = 0; i < attributes.Length; i++)
                    {
                        // The trailing new row can be selected. Its index equals Count, so its
                        // slot stays null and is skipped below.
                        if (this.m_dataGridView.SelectedRows[i].Index < uniqueCollection.Count)
                        {
                            attributes[i] = uniqueCollection[this.m_dataGridView.SelectedRows[i].Index];
                        }
                    }

                    foreach (AttributeDescriptor attribute in attributes)
                    {
                        if (attribute != null)
                        {
                            uniqueCollection.Remove(attribute);
                        }
                    }

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the user clicks the up button.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnUpButton(Object sender, EventArgs e)
        {
            // The open edit is committed first, so it is pushed to the current index before the
            // rows move.
            this.m_dataGridView.EndEdit();

            Int32 index = -1;

            if (m_dataGridView.SelectedRows.Count > 0)
            {
                index = m_dataGridView.SelectedRows[0].Index;
            }

            // Index 0 cannot move up. The upper bound leaves out the trailing new row.
            if (index >= 1 && index < Collection.Count)
            {
                Collection.MoveUp(index);

                this.m_dataGridView.ClearSelection();
                // The selection follows the moved attribute, so repeated clicks keep moving the
                // same one.
                this.m_dataGridView.Rows[index - 1].Selected = true;
            }

            this.UpdateUI(false);
        }

        /// <summary>
        /// Occurs when the user clicks the down button.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnDownButton(Object sender, EventArgs e)
        {
            this.m_dataGridView.EndEdit();

            Int32 index = -1;

            if (this.m_dataGridView.SelectedRows.Count > 0)
            {
                index = this.m_dataGridView.SelectedRows[0].Index;
            }

            // The last attribute (index Count - 1) cannot move down, and the new row cannot move
            // at all.
            if (index >= 0 && index < this.Collection.Count - 1)
            {
                this.Collection.MoveDown(index);

                this.m_dataGridView.ClearSelection();
                this.m_dataGridView.Rows[index + 1].Selected = true;
            }

            this.UpdateUI(false);
        }

        /// <summary>
        /// Occurs when the user clicks the export button.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnExportButton(Object sender, EventArgs e)
        {
            m_dataGridView.CancelEdit();

            FileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = Resources.Strings.CsvFileNameEditor_Filter;

            DialogResult result = fileDialog.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                StringBuilder stringBuilder = new StringBuilder(200);

                AttributeDescriptorCollection attributeCollection = this.Collection;

                // Each line holds the number, name, user name and type display name, each followed
                // by the list separator, so every line ends with a separator. Size, read-only flag
                // and value are not exported.
                for (Int32 i = 0; i < attributeCollection.Count; i++)
                {
                    AttributeDescriptor attribute = attributeCollection[i];

                    stringBuilder.Append(i + 1);
                    // The separator comes from the current UI culture, so the file opens as
                    // columns in spreadsheets set to that culture. In many cultures it is ';'
                    // rather than ','. Fields are written unquoted.
                    stringBuilder.Append(CultureInfo.CurrentUICulture.TextInfo.ListSeparator);

                    stringBuilder.Append(attribute.Name);
                    stringBuilder.Append(CultureInfo.CurrentUICulture.TextInfo.ListSeparator);

                    stringBuilder.Append(attribute.UserName);
                    stringBuilder.Append(CultureInfo.CurrentUICulture.TextInfo.ListSeparator);

                    stringBuilder.Append(TypeUtilities.GetEnumValueDisplayName(attribute.ValueType, typeof(TypeCode)));
                    stringBuilder.Append(CultureInfo.CurrentUICulture.TextInfo.ListSeparator);

                    stringBuilder.Append(Environment.NewLine);
                }

                try
                {
                    using (FileStream fileStream = new FileStream(fileDialog.FileName, 
                        FileMode.Create, FileAccess.Write))
                    {
                        // AutoFlush pushes the text to the FileStream on Write. The writer itself
                        // is never disposed, so without it the buffered text would not reach the
                        // file before the stream closes.
                        StreamWriter streamWriter = new StreamWriter(fileStream, Encoding.GetEncoding(1251)) { 
                            AutoFlush = true };

                        streamWriter.Write(stringBuilder.ToString());
                    }
                }
                catch (IOException)
                {
                    // Only Win32 error 32 is reported, using the "file used by another program"
                    // message. Any other IOException ends the export silently.
                    Int32 lastError = Marshal.GetLastWin32Error();

                    if (lastError == 32)
                    {
                        String format = String.Format(Resources.Strings.FileIsUsedByAnotherProgram, fileDialog.FileName);

                        MessageBox.Show(String.Format("{0}.\n\n{1}.", format, Resources.Strings.CloseFileAndTryAgain),
                            Resources.Strings.CouldnotGetAccessToTheFile,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }
            }
            fileDialog.Dispose();
        }

        /// <summary>
        /// Occurs when the current cell has been leaved.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="DataGridViewDataErrorEventArgs"/> object
        /// that contains the event data.
        /// </param>
        private void OnCellLeave(Object sender, DataGridViewCellEventArgs e)
        {
            // Leaving a cell notifies the property grid and argument view, so they reread the row
            // after an edit.
            if (this.SelectedItemChanged != null)
            {
                this.SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when name is changed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="PropertyChangedEventArgs"/> object that contains
        /// the event data.
        /// </param>
        private void OnNameChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Both the descriptor's name and its owners' names are part of the window text, so all
            // of them route here.
            this.UpdateWindowText();
        }
        #endregion

        private void m_tagDescriptor_TagBinderChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Rebinding changes which value cells are bound and greyed, so only that column is
            // repainted.
            this.m_dataGridView.InvalidateColumn(ValueColumn);
        }
        #endregion

        /// <summary>
        /// Occurs each time a cell is formatted so that format cell style can be set by attribute user.
        /// </summary>
        /// <param name="sender">
        /// The owner dataGridView.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void m_dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            AttributeDescriptorCollection uniqueCollection = this.Collection;

            // Formatting of the trailing new row is left at the defaults.
            if (uniqueCollection == null || e.RowIndex < 0 || e.RowIndex >= uniqueCollection.Count)
                return;

            // Default value strategy.
            if (e.ColumnIndex == ValueColumn)
            {
                AttributeDescriptor attributeDescriptor = uniqueCollection[e.RowIndex];

                TagBinder tagBinder = this.m_tagDescriptor == null
                    ? null : this.m_tagDescriptor.TagBinder;

                // A value bound through the tag binder is shown greyed and locked. Only unbound
                // values can be typed over.
                if (tagBinder == null || Array.FindIndex(tagBinder.GetAttributePairs(), delegate(StringPair strPair)
                {
                    return String.Equals(strPair.First, attributeDescriptor.Name);
                }) == -1)
                {
                    e.CellStyle.ForeColor = SystemColors.WindowText;
                    // Read-only is set per cell on each format pass, because bindings can change
                    // at any time.
                    this.m_dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly = false;
                }
                else
                {
                    e.CellStyle.ForeColor = SystemColors.GrayText;
                    this.m_dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly = true;
                }
            }
        }

        #region Private methods.
        /// <summary>
        /// Initializes tool tip.
        /// </summary>
        private void InitializeToolTip()
        {
            // Initialize tool tip.
            this.m_addButton.ToolTipText = Resources.Strings.AddNewItem;
            this.m_removeButton.ToolTipText = Resources.Strings.DeleteItem;
            this.m_upButton.ToolTipText = Resources.Strings.MoveUp;
            this.m_downButton.ToolTipText = Resources.Strings.MoveDown;
            this.m_exportButton.ToolTipText = Resources.Strings.ExportToCSV;
        }

        /// <summary>
        /// Query the DataAccess of instance and start following change events.
        /// </summary>
        private void AdviseToDataAccess()
        {
            ITaggedObjectDataAccess dataAccess = QueryDataAccess(); 

            if (dataAccess != null && this.Collection != null)
            {
                foreach (AttributeDescriptor attributeDescriptor in this.Collection)
                {
                    // One subscription is made per attribute name. Attributes added after this
                    // call are only covered after the editor subscribes again, for example on a
                    // mode change.
                    dataAccess.Advise(m_tagDescriptor.Name, attributeDescriptor.Name, this);
                }
            }
        }

        /// <summary>
        /// Query the DataAccess of instance and stop following change events.
        /// </summary>
        private void UnadviseFromDataAccess()
        {
            ITaggedObjectDataAccess dataAccess = QueryDataAccess();

            if (dataAccess != null && this.Collection != null)
            {
                foreach (AttributeDescriptor attributeDescriptor in this.Collection)
                {
                    dataAccess.Unadvise(m_tagDescriptor.Name, attributeDescriptor.Name, this);
                }
            }
        }

        /// <summary>
        /// Updates UI.
        /// </summary>
        private void UpdateUI(Boolean isWorkWithColumns)
        {
            AttributeDescriptorCollection uniqueCollection = this.Collection;

            Boolean isEditable = !this.IsReadOnly;

            if (isWorkWithColumns)
            {
                // Column-level flags are applied only when asked, because they change only with
                // the source or the read-only state.
                this.m_dataGridView.AllowUserToAddRows = isEditable;
                this.m_dataGridView.AllowUserToDeleteRows = isEditable;

                this.m_nameColumn.ReadOnly = !isEditable;
                this.m_userNameColumn.ReadOnly = !isEditable;
                this.m_typeColumn.ReadOnly = !isEditable;
                this.m_sizeColumn.ReadOnly = !isEditable;
                this.m_isReadOnlyColumn.ReadOnly = !isEditable;
            }

            // An editable grid shows one extra trailing row for adding.
            Int32 shift = isEditable ? 1 : 0;

            // For example, 3 attributes in an editable grid give RowCount 4, and the same
            // attributes read-only give RowCount 3. Setting RowCount makes the virtual grid ask
            // for cells again.
            if (!this.m_settingRowCount)
            {
                this.m_settingRowCount = true;
                try
                {
                    this.m_dataGridView.RowCount = uniqueCollection != null ? uniqueCollection.Count + shift : shift;
                }
                finally
                {
                    this.m_settingRowCount = false;
                }
            }
            
            this.m_addButton.Enabled = !this.IsReadOnly;
            this.m_upButton.Enabled = !this.IsReadOnly;
            this.m_downButton.Enabled = !this.IsReadOnly;

            this.m_exportButton.Enabled = uniqueCollection != null && uniqueCollection.Count > 0;

            // Move and remove apply only when a real attribute row is selected, not the new row.
            if (uniqueCollection != null && this.m_dataGridView.SelectedRows.Count > 0 &&
                this.m_dataGridView.SelectedRows[0].Index < uniqueCollection.Count)
            {
                if (this.m_dataGridView.SelectedRows[0].Index == 0)
                {
                    this.m_upButton.Enabled = false;
                }

                // With the trailing new row present, RowCount - 2 is the last attribute. For
                // example, 4 rows means index 2.
                if (this.m_dataGridView.SelectedRows[0].Index == this.m_dataGridView.RowCount - 2)
                {
                    this.m_downButton.Enabled = false;
                }

                this.m_removeButton.Enabled = !this.IsReadOnly;
            }
            else
            {
                this.m_upButton.Enabled = false;
                this.m_downButton.Enabled = false;
                this.m_removeButton.Enabled = false;
            }
        }

        /// <summary>
        /// Query the tagged object DataAccess.
        /// </summary>
        private ITaggedObjectDataAccess QueryDataAccess()
        {
            if (m_tagDescriptor != null)
            {
                // The path is descriptor, then owning tagged object, then the tree node that
                // provides data access. A type has no such path, so it returns null.
                ITaggedObject taggedObject = (ITaggedObject)m_tagDescriptor.Owner;

                if (taggedObject != null)
                {
                    ITaggedObjectTreeNode compositeHost = (ITaggedObjectTreeNode)taggedObject.Owner;

                    if (compositeHost != null)
                    {
                        return compositeHost.DataAccess;
                    }
                }
            }

            return null;
        }
        
        private AttributeDescriptorBuilder GetBuilderBasedOnNewValues(Int32 rowIndex, Int32 columnIndex, Object value)
        {
            AttributeDescriptorCollection uniqueCollection = this.Collection;

            // A value typed into the new-entry row is checked on the attribute that its push adds
            // (OnCellValuePushed); an empty one adds nothing to check.
            if (uniqueCollection == null || rowIndex < 0 || rowIndex > uniqueCollection.Count ||
                (rowIndex == uniqueCollection.Count && String.IsNullOrEmpty(Convert.ToString(value))))
            {
                return null;
            }

            AttributeDescriptorBuilder builder = new AttributeDescriptorBuilder(rowIndex < uniqueCollection.Count ? uniqueCollection[rowIndex] :
                new AttributeDescriptor(ArrayUtilities.CreateUniqueName(uniqueCollection, Resources.Strings.Attribute), TypeCode.Int32));

            switch (columnIndex)
            {
                case NameColumn:
                    // Due to for now we do not have access to dataTable where component variables are saved, and therefore are unable to check whether a column with values "OldValue", "NewValue", "Client" exits, i.e. is Struct, 
                    // then we need to trick the dataTable that this is an alone column and not a part of the struct, i.e need to conver these words to something e.g "_Client" to let dataTable know that 
                    // we are not columns of a struct.
                    if (value is String) {
                        // For example, "Client" becomes "_Client" before the name is checked for
                        // uniqueness and stored.
                        if (  value.Equals("OldValue") 
                            ||value.Equals("NewValue") 
                            || value.Equals("Client")) {

                            value = "_"+value;
                        }
                    }
                    builder.Name = value != null ? value.ToString() : String.Empty;
                    break;
                case UserNameColumn:
                    // An empty or missing user name falls back to the attribute's Name, so the
                    // display name is never blank.
                    builder.UserName = value != null ? String.IsNullOrEmpty(value.ToString()) 
                        ? builder.Name : value.ToString() : builder.Name;
                    break;
                case TypeColumn: 
                    // A value that cannot be converted leaves the type unchanged.
                    Object enumObject = new LEnumTypeConverter(typeof(TypeCode)).ConvertFrom(
                        null, CultureInfo.CurrentUICulture, value != null ? value : string.Empty);

                    if (enumObject != null)
                    {
                        builder.ValueType = (TypeCode)enumObject;
                    }
                    break;
                case SizeColumn:
                    Int32 attrTypeSize;

                    if (!Int32.TryParse(value != null ? value.ToString() : string.Empty,
                        NumberStyles.Integer, CultureInfo.CurrentUICulture, out attrTypeSize))
                    {
                        // Text that cannot be parsed, including an empty cell, becomes a size of
                        // 256.
                        attrTypeSize = 256;
                    }

                    // Non-string attributes always store a size of 256, whatever was typed.
                    builder.Size = builder.ValueType == TypeCode.String ? attrTypeSize : 256;
                    break;
                case IsReadOnlyColumn:
                    if (value != null)
                    {
                        // The check-box column pushes a Boolean, so the cast relies on that column
                        // type.
                        builder.IsValueReadOnly = (Boolean)value;
                    }
                    break;
                case ValueColumn:
                    builder.DefaultValueAsString = value != null ? value.ToString() : String.Empty;
                    break;
                default:
                    break;
            }

            return builder;
        }

        /// <summary>
        /// Updates window text.
        /// </summary>
        private void UpdateWindowText()
        {
            if (m_tagDescriptor != null && m_tagDescriptor.Owner != null)
            {
                // For example, owner "Pump1" and tag "Speed" give the text "Pump1.Speed".
                this.Text = String.Concat(((INamed)m_tagDescriptor.Owner).Name, '.', m_tagDescriptor.Name);
            }
            else if (m_tagDescriptorType != null && m_tagDescriptorType.Owner != null)
            {
                this.Text = ((INamed)m_tagDescriptorType.Owner).Name;
            }
            else
            {
                this.Text = String.Empty;
            }
        }
        #endregion

        #region Protected methods.
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="System.Windows.Forms.UserControl"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <b>True</b> to release both managed and unmanaged resources;
        /// <b>false</b> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Every handler attached in the two property setters is detached here, so the
                // descriptor and its type do not keep this control alive after disposal.
                if (m_tagDescriptor != null)
                {
                    if (m_tagDescriptor.Owner != null && m_tagDescriptor.Owner.Owner != null)
                    {
                        ((ObjectTreeNode)m_tagDescriptor.Owner.Owner).NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);
                    }

                    if (m_tagDescriptor.ProjectItem != null)
                    {
                        m_tagDescriptor.ProjectItem.DesignModeChanged -= new PropertyChangedEventHandler(this.OnDesignModeChanged);
                    }

                    if (m_tagDescriptor.TagDescriptorType != null)
                    {
                        m_tagDescriptor.TagDescriptorType.AttributeDescriptorsChanged -= new CollectionChangeEventHandler(this.OnAttributeDescriptorsChanged);
                    }

                    m_tagDescriptor.NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);

                    m_tagDescriptor.TagBinderChanged -= new PropertyChangedEventHandler(m_tagDescriptor_TagBinderChanged);
                }

                if (m_tagDescriptorType != null)
                {
                    m_tagDescriptorType.IsReadOnlyChanged -= new PropertyChangedEventHandler(this.OnIsReadOnlyChanged);
                    m_tagDescriptorType.AttributeDescriptorsChanged -= new CollectionChangeEventHandler(this.OnAttributeDescriptorsChanged);

                    if (m_tagDescriptorType.Owner != null)
                    {
                        ((ObjectTreeNode)m_tagDescriptorType.Owner).NameChanged -= new PropertyChangedEventHandler(this.OnNameChanged);
                    }
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Component Designer generated code.
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private TD.SandBar.ToolBar m_toolBar;
        private DataGridView m_dataGridView;
        private TD.SandBar.ButtonItem m_addButton;
        private TD.SandBar.ButtonItem m_removeButton;
        private TD.SandBar.ButtonItem m_upButton;
        private TD.SandBar.ButtonItem m_downButton;
        private TD.SandBar.ButtonItem m_exportButton;
        private ImageList m_toolBarImages;
        private DataGridViewTextBoxColumn m_numberColumn;
        private DataGridViewTextBoxColumn m_nameColumn;
        private DataGridViewTextBoxColumn m_userNameColumn;
        private DataGridViewComboBoxColumn m_typeColumn;
        private DataGridViewTextBoxColumn m_sizeColumn;
        private DataGridViewCheckBoxColumn m_isReadOnlyColumn;
        private DataGridViewTextBoxColumn m_valueColumn;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeDescriptorCollectionEditorControl));
            this.m_toolBar = new TD.SandBar.ToolBar();
            this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
            this.m_addButton = new TD.SandBar.ButtonItem();
            this.m_removeButton = new TD.SandBar.ButtonItem();
            this.m_upButton = new TD.SandBar.ButtonItem();
            this.m_downButton = new TD.SandBar.ButtonItem();
            this.m_exportButton = new TD.SandBar.ButtonItem();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_numberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_userNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_typeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_sizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_isReadOnlyColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_toolBar
            // 
            this.m_toolBar.Guid = new System.Guid("d32c671b-a512-451a-9d4c-8ce553a16913");
            this.m_toolBar.ImageList = this.m_toolBarImages;
            this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_addButton,
            this.m_removeButton,
            this.m_upButton,
            this.m_downButton,
            this.m_exportButton});
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // m_toolBarImages
            // 
            this.m_toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolBarImages.ImageStream")));
            this.m_toolBarImages.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolBarImages.Images.SetKeyName(0, "NewItem.ico");
            this.m_toolBarImages.Images.SetKeyName(1, "DeleteItem.ico");
            this.m_toolBarImages.Images.SetKeyName(2, "UpArrow.ico");
            this.m_toolBarImages.Images.SetKeyName(3, "DownArrow.ico");
            this.m_toolBarImages.Images.SetKeyName(4, "Excel.ico");
            // 
            // m_addButton
            // 
            this.m_addButton.ImageIndex = 0;
            this.m_addButton.Activate += new System.EventHandler(this.OnAddButton);
            // 
            // m_removeButton
            // 
            this.m_removeButton.ImageIndex = 1;
            this.m_removeButton.Activate += new System.EventHandler(this.OnRemoveButton);
            // 
            // m_upButton
            // 
            this.m_upButton.BeginGroup = true;
            this.m_upButton.ImageIndex = 2;
            this.m_upButton.Activate += new System.EventHandler(this.OnUpButton);
            // 
            // m_downButton
            // 
            this.m_downButton.ImageIndex = 3;
            this.m_downButton.Activate += new System.EventHandler(this.OnDownButton);
            // 
            // m_exportButton
            // 
            this.m_exportButton.BeginGroup = true;
            this.m_exportButton.ImageIndex = 4;
            this.m_exportButton.Activate += new System.EventHandler(this.OnExportButton);
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToResizeRows = false;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_numberColumn,
            this.m_nameColumn,
            this.m_userNameColumn,
            this.m_typeColumn,
            this.m_sizeColumn,
            this.m_isReadOnlyColumn,
            this.m_valueColumn});
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.VirtualMode = true;
            this.m_dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnUserDeletingRow);
            this.m_dataGridView.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellLeave);
            this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValueNeeded);
            this.m_dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.m_dataGridView_CellFormatting);
            this.m_dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnCellValidating);
            this.m_dataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnDefaultValuesNeeded);
            this.m_dataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValuePushed);
            this.m_dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataError);
            this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // m_numberColumn
            // 
            resources.ApplyResources(this.m_numberColumn, "m_numberColumn");
            this.m_numberColumn.Name = "m_numberColumn";
            this.m_numberColumn.ReadOnly = true;
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            // 
            // m_userNameColumn
            // 
            resources.ApplyResources(this.m_userNameColumn, "m_userNameColumn");
            this.m_userNameColumn.Name = "m_userNameColumn";
            // 
            // m_typeColumn
            // 
            resources.ApplyResources(this.m_typeColumn, "m_typeColumn");
            this.m_typeColumn.Name = "m_typeColumn";
            // 
            // m_sizeColumn
            // 
            resources.ApplyResources(this.m_sizeColumn, "m_sizeColumn");
            this.m_sizeColumn.Name = "m_sizeColumn";
            // 
            // m_isReadOnlyColumn
            // 
            resources.ApplyResources(this.m_isReadOnlyColumn, "m_isReadOnlyColumn");
            this.m_isReadOnlyColumn.Name = "m_isReadOnlyColumn";
            // 
            // m_valueColumn
            // 
            resources.ApplyResources(this.m_valueColumn, "m_valueColumn");
            this.m_valueColumn.Name = "m_valueColumn";
            // 
            // AttributeDescriptorCollectionEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.m_toolBar);
            this.Name = "AttributeDescriptorCollectionEditorControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region Wrapper class to provide data for property grid.
        /// <summary>
        /// This wraps a copy of one row's descriptor for the property grid. Edits are written back
        /// to the collection by index, so the wrapper goes stale if rows move.
        /// </summary>
        private class AttributeDescriptorWrapper : CustomTypeDescriptorWrapper
        {
            public AttributeDescriptorWrapper(AttributeDescriptorCollectionEditorControl owner, Int32 index)
                : base(new AttributeDescriptorBuilder(owner.Collection[index]), owner.IsReadOnly,
                new InternalPropertiesStrategy(owner, index))
            {
                // Size is removed for non-string types, the same rule the grid applies to its size
                // column.
                if (owner.Collection[index].ValueType != TypeCode.String)
                {
                    PropertyDescriptorCollection prp = ((MutablePropertiesStrategy)base.PropertiesStrategy).Properties;
                    PropertyDescriptor sizePropertyDescriptor = prp["Size"];

                    if (sizePropertyDescriptor != null)
                    {
                        prp.Remove(sizePropertyDescriptor);
                    }
                }
            }

            #region InternalClasses.
            private class InternalPropertiesStrategy : MutablePropertiesStrategy
            {
                #region Private data.
                private readonly AttributeDescriptorCollectionEditorControl m_control;
                private readonly Int32 m_index;
                #endregion

                public InternalPropertiesStrategy(AttributeDescriptorCollectionEditorControl control, Int32 index)
                {
                    m_control = control;
                    m_index = index;
                }

                public override PropertyDescriptorWrapper CreatePropertyDescriptorWrapper(PropertyDescriptor property,
                    Object owner, Boolean isReadOnly, Attribute[] attributes)
                {
                    return new InternalPropertyDescriptorWrapper(m_control, m_index, property, owner, isReadOnly, attributes);
                }
            }

            private class InternalPropertyDescriptorWrapper : PropertyDescriptorWrapper
            {
                #region Private data.
                private readonly AttributeDescriptorCollectionEditorControl m_control;
                private readonly Int32 m_index;
                #endregion

                public InternalPropertyDescriptorWrapper(AttributeDescriptorCollectionEditorControl control,
                    Int32 index, PropertyDescriptor property, Object owner, Boolean isReadOnly, Attribute[] attributes)
                    : base(property, owner, isReadOnly, attributes)
                {
                    m_control = control;
                    m_index = index;
                }

                public override void SetValue(Object component, Object value)
                {
                    Object oldValue = this.GetValue(component);

                    // Unchanged values return early, so the collection is not replaced and no
                    // change event or undo step is raised.
                    if (Object.Equals(oldValue, value))
                    {
                        return;
                    }

                    if (this.Name.Equals("Name"))
                    {
                        // A new name must be unique among the other rows, the same rule the grid
                        // enforces in OnCellValidating.
                        Constraints.CheckNameNotExist((String)value, m_control.Collection, m_index, "Name");
                    }

                    base.SetValue(component, value);

                    // Every property edit rebuilds the whole descriptor from the builder and
                    // stores it at m_index.
                    m_control.Collection[m_index] = ((AttributeDescriptorBuilder)base.Owner).ToAttributeDescriptor();

                    // A type change adds or removes the Size property. Raising SelectedItemChanged
                    // makes the grid request a new wrapper.
                    if (this.Name.Equals("ValueType"))
                    {
                        // Notification for property grid, argument view.
                        if (m_control.SelectedItemChanged != null)
                        {
                            m_control.SelectedItemChanged(m_control, EventArgs.Empty);
                        }
                    }
                }
            }
            #endregion
        }
        #endregion
    }
    #endregion
}

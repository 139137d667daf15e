/*
 * Shows the file export settings held by an AlarmManager as a two-column list and lets the user
 * add, view, edit and delete entries through FileExportSettingsForm. The constructor copies each
 * stored entry into a ListViewItem whose Tag holds the options object. The toolbar and
 * double-click handlers then change the items and set the dirty flag. ApplyChanges rebuilds a
 * fresh settings dictionary from the items and writes it back to the same manager. The manager's
 * IsDesignMode is read on each use: it enables the buttons, guards add and delete, and decides
 * whether an edit is kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Design
{
    /// <summary>
    /// Property sheet that lists file export settings by name. Adding and deleting need design
    /// mode, while viewing and opening an entry are always possible.
    /// </summary>
    internal class FileExportSettingsEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// Cutoff in characters for the Description column text built by GetShortDescription.
        /// </summary>
        private const int MaxDescriptionLength = 60;

        /// <summary>
        /// Seed name for new entries. ArrayUtilities.CreateUniqueName varies it against the names
        /// already listed.
        /// </summary>
        private static readonly string BaseName = Strings.FileExportBaseName;

        /// <summary>
        /// Set by add, edit and delete, cleared only by ApplyChanges, and read or overwritten
        /// through IsDirty.
        /// </summary>
        private bool m_isDirty;
        /// <summary>
        /// Source of the loaded settings and of the design-mode flag, and target of ApplyChanges.
        /// </summary>
        private readonly AlarmManager m_manager;

        /// <summary>
        /// Designer container that owns imageList1; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolStrip toolBar;
        private ListView listView1;
        private ColumnHeader columnName;
        private ColumnHeader columnDescription;
        private ToolStripButton toolStripButtonAdd;
        private ImageList imageList1;
        private GroupBox groupBox1;
        private ToolStripButton toolStripButtonEdit;
        private ToolStripButton toolStripButtonDelete;
        private TextBox textBox1;

        /// <summary>
        /// Builds the controls and toolbar images but leaves m_manager unset, so members that read
        /// IsDesignMode need the manager constructor.
        /// </summary>
        public FileExportSettingsEditor()
        {
            InitializeComponent();
            // Fills whatever container the property sheet is placed in.
            Dock = DockStyle.Fill;

            toolStripButtonAdd.Image = imageList1.Images[0];
            toolStripButtonEdit.Image = imageList1.Images[1];
            // Indices follow the SetKeyName order in InitializeComponent: 0 is NewItem, 1 is
            // property and 4 is Delete.
            toolStripButtonDelete.Image = imageList1.Images[4];
        }

        /// <summary>
        /// The manager must not be null. With no stored settings the list stays empty.
        /// </summary>
        public FileExportSettingsEditor(AlarmManager manager)
            : this()
        {
            m_manager = manager;
            // With a null collection the constructor returns before UpdateUIItems, so the buttons
            // keep their designer state until the selection first changes.
            if (m_manager.EventsFileExportSettings == null)
            {
                return;
            }
            // Column 0 holds the name, column 1 the shortened description, and Tag the full
            // options object that later handlers cast back.
            foreach (var name in m_manager.EventsFileExportSettings.Names())
            {
                IEventsProtocolFileExportOptions options = m_manager.EventsFileExportSettings.GetSettings(name);
                var item = new ListViewItem(new[]{name, GetShortDescription(options.Description)}) {Tag = options};
                listView1.Items.Add(item);
            }

            // Selecting the first item raises SelectedIndexChanged, which fills the description
            // box.
            UpdateUIItems();
            SelectFirstItem();
        }

        #region Implementation of IPropertySheet

        /// <summary>
        /// Performs no checks, so it always succeeds with an empty message.
        /// </summary>
        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }

        public void ApplyChanges()
        {
            // Replaces the manager's whole dictionary with the current list contents, then hands
            // the dirty state over to the manager.
            m_manager.EventsFileExportSettings = new EventsFileExportSettingsDictionary(GetEventsFileExportSettings());
            m_manager.IsDirty = true;
            m_isDirty = false;
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        #endregion

        #region Implementation of IHelpAvailable

        public bool IsHelpAvailable
        {
            get { return true;}
        }

        public void ShowHelp()
        {
            // Opens the help topic by its key, with this control as the owner.
            HelpUtilities.ShowTopic(this, "AlarmServices_FileExportSettings");
        }

        #endregion

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            // Guards against a click when the button state is out of date, because the button is
            // also disabled outside design mode.
            if (!IsDesignMode)
            {
                return;
            }
            // The new entry starts with BaseName made unique against the names already listed.
            using (var editForm = new FileExportSettingsForm(new EventsProtocolFileExportOptions {Name = ArrayUtilities.CreateUniqueName(Names(), BaseName)}, IsUniqueName))
            if (editForm.ShowDialog() == DialogResult.OK)
            {
                // The dialog's options object becomes the item's Tag, so ApplyChanges writes this
                // exact instance.
                string name = editForm.FileExportOptions.Name;
                var item = new ListViewItem(new[]{name, GetShortDescription(editForm.FileExportOptions.Description)}) {Tag = editForm.FileExportOptions};
                textBox1.Text = editForm.FileExportOptions.Description;
                listView1.Items.Add(item);
                // Clearing first leaves the new entry as the only selection. That raises
                // SelectedIndexChanged, which refreshes the buttons.
                listView1.SelectedItems.Clear();
                item.Selected = true;
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Shared by the Edit button and the list's double-click. IsUniqueName is passed so the
        /// dialog can reject a name already used by another entry.
        /// </summary>
        private void OnEditFileExportSettings(object sender, EventArgs e)
        {
            if (!HasSelection)
            {
                return;
            }
            ListViewItem item = FirstSelectedItem;
            // A Tag of any other type gives null here, and then no dialog opens.
            var options = item.Tag as EventsProtocolFileExportOptions;
            if (options != null)
            {
                using(var editForm = new FileExportSettingsForm(options, IsUniqueName))
                {
                    // The dialog starts in the manager's mode. The result is applied only if the
                    // dialog still reports design mode after it closes.
                    editForm.IsDesignMode = m_manager.IsDesignMode;
                    if (editForm.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        // Outside design mode the dialog is only for viewing, and OK leaves the
                        // entry unchanged.
                        if (editForm.IsDesignMode)
                        {
                            // Replaces the Tag and refreshes both columns. Column 0 is also the
                            // key that ApplyChanges uses.
                            options = editForm.FileExportOptions;
                            item.Tag = options;
                            item.SubItems[0].Text = options.Name;
                            item.SubItems[1].Text = GetShortDescription(options.Description);
                            textBox1.Text = options.Description;
                            m_isDirty = true;
                        }
                    }
                }
            
            }
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // The handler ignores its arguments, so passing nulls is enough.
            OnEditFileExportSettings(null, null);
        }

        /// <summary>
        /// Runs on every selection change, including a cleared selection. With nothing selected,
        /// the description box keeps its last text and only the buttons update.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (HasSelection)
            {
                // Tag must hold an EventsProtocolFileExportOptions, or the cast throws.
                var fileExportSettingItem = (EventsProtocolFileExportOptions) FirstSelectedItem.Tag;
                textBox1.Text = GetFileExportOptionDescription(fileExportSettingItem);
            }
            UpdateUIItems();
        }

        private void OnDeleteStripButton_Click(object sender, EventArgs e)
        {
            if (!IsDesignMode)
            {
                return;
            }

            // The message box options come from UIUtilities for this control, and Yes is the
            // default button.
            if (MessageBox.Show(Strings.RemoveSelectedFileExportSettingsQuestion, Strings.FileExportSettingsEditor, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
            {
                // Walks the selection from the end so that each removal shrinks SelectedItems from
                // the back and index n stays valid for the next pass.
                for (int n = listView1.SelectedIndices.Count - 1; n >= 0; n--)
                {
                    listView1.Items.RemoveAt(listView1.SelectedItems[n].Index);
                    m_isDirty = true;
                }

            }
        }

        /// <summary>
        /// Does nothing on an empty list.
        /// </summary>
        private void SelectFirstItem()
        {
            if (listView1.Items.Count > 0)
            {
                listView1.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Builds the dictionary that ApplyChanges wraps in EventsFileExportSettingsDictionary. It
        /// is keyed by column 0 in list order and presized to the item count.
        /// </summary>
        private Dictionary<string, EventsProtocolFileExportOptions> GetEventsFileExportSettings()
        {
            var settings = new Dictionary<string, EventsProtocolFileExportOptions>(listView1.Items.Count);
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                ListViewItem item = listView1.Items[i];
                // Dictionary.Add throws on a duplicate key, so the list must never hold two
                // entries with the same name; IsUniqueName in the edit dialog enforces that.
                settings.Add(item.SubItems[0].Text, (EventsProtocolFileExportOptions)item.Tag);
            }
            return settings;
        }

        /// <summary>
        /// item.Text is the same string as SubItems[0].Text, so these names match the dictionary
        /// keys. The add handler passes them to CreateUniqueName.
        /// </summary>
        private string[] Names()
        {
            string[] names = new string[listView1.Items.Count];
            for (int i=0; i < listView1.Items.Count; i++)
            {
                names[i] = listView1.Items[i].Text;
            }
            return names;
        }

        private static string GetShortDescription(string description)
        {
            string returnString;
            // Description must not be null. Text over 60 characters is cut and marked, so a
            // 75-character text shows as its first 60 characters plus " ...", 64 in all.
            if (description.Length > MaxDescriptionLength)
            {
                returnString = description.Substring(0, MaxDescriptionLength) + " ...";
            }
            else
            {
                returnString = description;
            }
            return returnString;
        }

        /// <summary>
        /// Used as the validation callback of FileExportSettingsForm. For a new entry the options
        /// object is in no Tag, so every listed name counts. The string comparison is exact and
        /// case-sensitive. Example: with entries "Export" and "Daily", editing "Export" and keeping
        /// the name returns null, while renaming "Daily" to "Export" returns NameNotUnique, and
        /// "export" passes.
        /// </summary>
        internal string IsUniqueName(string name, EventsProtocolFileExportOptions options)
        {
            foreach (ListViewItem item in listView1.Items)
            {
                // The Equals check skips the entry being edited, so keeping its own name is not
                // reported as a clash. Returns null when the name is free, otherwise the message
                // to show.
                if (!options.Equals(item.Tag) && item.Text == name)
                {
                    return Strings.NameNotUnique;
                }
            }
            return null;
        }

        /// <summary>
        /// Called after loading and after each selection change. Delete needs both design mode and
        /// a selection, while Add needs only design mode.
        /// </summary>
        private void UpdateUIItems()
        {
            bool isDesignMode = IsDesignMode;
            bool hasSelection = HasSelection;

            toolStripButtonAdd.Enabled = isDesignMode;
            toolStripButtonDelete.Enabled = isDesignMode  && hasSelection;
            // Edit stays enabled outside design mode so that entries can still be viewed.
            toolStripButtonEdit.Enabled = hasSelection;
        }

        /// <summary>
        /// A null options object gives an empty description instead of throwing.
        /// </summary>
        private string GetFileExportOptionDescription(EventsProtocolFileExportOptions fileExportOptions)
        {
            
            if (fileExportOptions != null)
            {
                return fileExportOptions.Description;
            }
            return string.Empty;
        }

        private bool HasSelection
        {
            get { return listView1.SelectedItems.Count > 0; }
        }

        /// <summary>
        /// Read from the manager each time, so a mode change shows at the next UpdateUIItems call
        /// or the next click.
        /// </summary>
        private bool IsDesignMode
        {
            get { return m_manager.IsDesignMode; }
        }

        /// <summary>
        /// Returns the first item in the selection collection, which is the one whose description
        /// and Tag the handlers use.
        /// </summary>
        private ListViewItem FirstSelectedItem
        {
            // Callers must check HasSelection first, because an empty selection throws here.
            get { return listView1.SelectedItems[0]; }
        }

        /// <summary>
        /// Disposes the designer container and with it imageList1. The child controls are released
        /// by base.Dispose.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout. The resource manager supplies localized text, sizes and positions, the
        /// event handlers are wired here, and the constructor relies on the image list order. Only
        /// images 0, 1 and 4 are assigned to buttons.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FileExportSettingsEditor));
            toolBar = new ToolStrip();
            toolStripButtonAdd = new ToolStripButton();
            toolStripButtonEdit = new ToolStripButton();
            toolStripButtonDelete = new ToolStripButton();
            listView1 = new ListView();
            columnName = new ColumnHeader();
            columnDescription = new ColumnHeader();
            imageList1 = new ImageList(components);
            groupBox1 = new GroupBox();
            textBox1 = new TextBox();
            toolBar.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // toolBar
            // 
            toolBar.AccessibleDescription = null;
            toolBar.AccessibleName = null;
            resources.ApplyResources(toolBar, "toolBar");
            toolBar.BackgroundImage = null;
            toolBar.Font = null;
            toolBar.GripStyle = ToolStripGripStyle.Hidden;
            toolBar.Items.AddRange(new ToolStripItem[] {
            toolStripButtonAdd,
            toolStripButtonEdit,
            toolStripButtonDelete});
            toolBar.Name = "toolBar";
            toolBar.RenderMode = ToolStripRenderMode.System;
            // 
            // toolStripButtonAdd
            // 
            toolStripButtonAdd.AccessibleDescription = null;
            toolStripButtonAdd.AccessibleName = null;
            resources.ApplyResources(toolStripButtonAdd, "toolStripButtonAdd");
            toolStripButtonAdd.BackgroundImage = null;
            toolStripButtonAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonAdd.Name = "toolStripButtonAdd";
            toolStripButtonAdd.Click += new EventHandler(toolStripButtonAdd_Click);
            // 
            // toolStripButtonEdit
            // 
            toolStripButtonEdit.AccessibleDescription = null;
            toolStripButtonEdit.AccessibleName = null;
            resources.ApplyResources(toolStripButtonEdit, "toolStripButtonEdit");
            toolStripButtonEdit.BackgroundImage = null;
            toolStripButtonEdit.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonEdit.Name = "toolStripButtonEdit";
            toolStripButtonEdit.Click += new EventHandler(OnEditFileExportSettings);
            // 
            // toolStripButtonDelete
            // 
            toolStripButtonDelete.AccessibleDescription = null;
            toolStripButtonDelete.AccessibleName = null;
            resources.ApplyResources(toolStripButtonDelete, "toolStripButtonDelete");
            toolStripButtonDelete.BackgroundImage = null;
            toolStripButtonDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonDelete.Name = "toolStripButtonDelete";
            toolStripButtonDelete.Click += new EventHandler(OnDeleteStripButton_Click);
            // 
            // listView1
            // 
            listView1.AccessibleDescription = null;
            listView1.AccessibleName = null;
            resources.ApplyResources(listView1, "listView1");
            listView1.BackgroundImage = null;
            listView1.Columns.AddRange(new ColumnHeader[] {
            columnName,
            columnDescription});
            listView1.Font = null;
            listView1.FullRowSelect = true;
            listView1.GridLines = true;
            listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listView1.HideSelection = false;
            listView1.Name = "listView1";
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = View.Details;
            listView1.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
            listView1.DoubleClick += new EventHandler(listView1_DoubleClick);
            // 
            // columnName
            // 
            resources.ApplyResources(columnName, "columnName");
            // 
            // columnDescription
            // 
            resources.ApplyResources(columnDescription, "columnDescription");
            // 
            // imageList1
            // 
            imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            imageList1.Images.SetKeyName(0, "NewItem.ico");
            imageList1.Images.SetKeyName(1, "property.ico");
            imageList1.Images.SetKeyName(2, "UpArrow.ico");
            imageList1.Images.SetKeyName(3, "DownArrow.ico");
            imageList1.Images.SetKeyName(4, "Delete.ico");
            // 
            // groupBox1
            // 
            groupBox1.AccessibleDescription = null;
            groupBox1.AccessibleName = null;
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.BackgroundImage = null;
            groupBox1.Controls.Add(textBox1);
            groupBox1.Font = null;
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // textBox1
            // 
            textBox1.AccessibleDescription = null;
            textBox1.AccessibleName = null;
            resources.ApplyResources(textBox1, "textBox1");
            textBox1.BackgroundImage = null;
            textBox1.BorderStyle = BorderStyle.None;
            textBox1.Font = null;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            // 
            // FileExportSettingsEditor
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(groupBox1);
            Controls.Add(listView1);
            Controls.Add(toolBar);
            Font = null;
            Name = "FileExportSettingsEditor";
            toolBar.ResumeLayout(false);
            toolBar.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
        
    }
}

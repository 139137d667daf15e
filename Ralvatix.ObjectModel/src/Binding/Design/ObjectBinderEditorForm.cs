namespace Ralvatix.ObjectModel.Binding.Design 
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Ralvatix.ObjectModel.Binding.Settings;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Synchronization;
    using Ralvatix.Tools.Utilities;

    using Configuration = System.Configuration.Configuration;
    using ConfigurationUserLevel = System.Configuration.ConfigurationUserLevel;

    /// <summary>
    /// Represents the form for creating links.
    /// </summary>
    public class ObjectBinderEditorForm : Form
    {
        /// <summary>
        /// Represents the configuration section name.
        /// </summary>
        public const string SectionName = "ObjectBindingEditorForm";

        #region Fields

        private System.ComponentModel.Container components = null;

        private Panel m_bottomPanel;
        private Label m_bottomLabel;
        private Button m_OKButton;
        private Button m_cancelButton;
        private Button m_helpButton;
        private Button m_deleteButton;
        private PictureBox m_pictureBox;
        private TabControl m_tabControl;
        private HelpProvider helpProvider1;
        private TextBox m_hintPath;

        private string m_hintPathText = string.Empty;
        private readonly Dictionary<TabPage, IObjectBinderEditor> m_editors;
        private ObjectBinder m_binder;

        #endregion

        /// <summary>
        /// Represents the help topic id.
        /// </summary>
        private const string HelpTopicId = "selectLinkDlg";

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectBinderEditorForm"/> class.
        /// </summary>
        public ObjectBinderEditorForm()
        {
            this.InitializeComponent();
            HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, HelpTopicId);

            this.m_editors = new Dictionary<TabPage, IObjectBinderEditor>();
            // Pages are built for every editor but not added to the tab control here. ShowDialog
            // adds only those that fit the binder and context.
            foreach (IObjectBinderEditor editor in ObjectBinderEditors.GetEditors())
            {
                TabPage page = new TabPage(editor.Control.Text);
                editor.Control.Dock = DockStyle.Fill;
                page.Controls.Add(editor.Control);
                editor.HintPathChanged += this.OnHintPathChanged;
                this.m_editors.Add(page, editor);
            }

            // This editor does not come from ObjectBinderEditors.GetEditors(), so it is registered
            // separately. It joins the same dictionary, and SortTabPages places it by its sort
            // index like the others.
            AttributeBinderWithEmptyContextEditorControl emptyContextEditor =
                new AttributeBinderWithEmptyContextEditorControl();
            emptyContextEditor.HintPathChanged += this.OnHintPathChanged;
            TabPage emptyContextPage = new TabPage(emptyContextEditor.Text);
            emptyContextPage.Controls.Add(emptyContextEditor);
            this.m_editors.Add(emptyContextPage, emptyContextEditor);
        }

        #region Properties

        private static Guid FormId
            => new Guid("{682F2D08-DACE-420e-9844-3584DCF2538E}");

        /// <summary>
        /// Gets the configuration file.
        /// </summary>
        /// <returns>The configuration file.</returns>
        public static Configuration LoadConfiguration()
        {
            Configuration configuration;

            // The file lock covers only the opening of the configuration. Saving happens later,
            // outside it.
            using (FileSync fileSync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                configuration = HostConfiguration.Instance.OpenAssemblyConfiguration(
                    "Ralvatix.ObjectModel.BindingWindows",
                    ConfigurationUserLevel.PerUserRoamingAndLocal);
            }

            return configuration;
        }

        /// <summary>
        /// Saves user section data.
        /// </summary>
        public void SaveState()
        {
            Configuration configuration = LoadConfiguration();
            // create is true so that the section is added on the first save when the file has none
            // yet.
            ObjectBindingFormConfigurationSection section = GetConfigurationSection(configuration, true);
            this.SaveState(section);
            SaveConfiguration(configuration, this);
        }

        /// <summary>
        /// Saves the configuration file saving exception message box.
        /// </summary>
        /// <param name="configuration">The configuration file.</param>
        /// <param name="window">Represent object which determines where a dialog should be shown.</param>
        public static void SaveConfiguration(Configuration configuration, IWin32Window window)
        {
            // A failed save is logged with this window as owner and not rethrown, so closing the
            // form still completes.
            try
            {
                configuration.Save();
            }
            catch (Exception ex)
            {
                Log.TraceError(ObjectModelLog.Trace, ex, window);
            }
        }

        /// <summary>
        /// Gets the default section name, which is used in the configuration file.
        /// </summary>
        /// <returns>The section name.</returns>
        public static string GetDefaultSectionName() => SectionName;

        /// <summary>
        /// Gets the binding editor section from the configuration file.
        /// </summary>
        /// <param name="configuration">The configuration file.</param>
        /// <param name="create">Value indicating whether section should be created if it does not exist.</param>
        /// <param name="sectionName">Name of the section that should be retrieved.</param>
        /// <returns>The section from the configuration file.</returns>
        public static ObjectBindingFormConfigurationSection GetConfigurationSection(Configuration configuration,
            bool create, string sectionName)
        {
            // The cast throws if a section of another type is registered under this name. A
            // missing section gives null.
            ObjectBindingFormConfigurationSection section =
                (ObjectBindingFormConfigurationSection)configuration.GetSection(sectionName);
            if (section == null && create)
            {
                section = new ObjectBindingFormConfigurationSection();
                // Adding the section to Sections is what makes a later Save write it.
                configuration.Sections.Add(sectionName, section);
            }

            return section;
        }

        /// <summary>
        /// Gets the binding editor section from the configuration file.
        /// </summary>
        /// <param name="configuration">The configuration file.</param>
        /// <param name="create">Value indicating whether section should be created if it does not exist.</param>
        /// <returns>The section from the configuration file.</returns>
        public static ObjectBindingFormConfigurationSection GetConfigurationSection(Configuration configuration,
            bool create) => GetConfigurationSection(configuration, create, GetDefaultSectionName());

        /// <summary>
        /// Saves the state of the window.
        /// </summary>
        /// <param name="section">The section where to save the state.</param>
        public void SaveState(ObjectBindingFormConfigurationSection section)
        {
            // Controls are saved first. The window bounds, state, active tab and the fixed FormId
            // follow in the same section.
            this.SaveControlsState(section);

            section.WindowLocation = this.Location;
            section.WindowSize = this.Size;
            section.WindowState = this.WindowState;
            section.ActiveTabId = this.GetCurrentActiveTabId();
            section.FormId = FormId;
        }

        /// <summary>
        /// Gets configuration element id of the object binding control.
        /// </summary>
        /// <returns>The configuration element id.</returns>
        private Guid GetCurrentActiveTabId()
        {
            // Guid.Empty is stored when the selected page's first control is not an editor.
            Guid retVal = Guid.Empty;
            TabPage activeTab = this.m_tabControl.SelectedTab;
            // Needs a selected tab; SelectedTab is read without a null check.
            if (activeTab.Controls[0] != null &&
                activeTab.Controls[0] is IObjectBinderEditor)
            {
                IObjectBinderEditor editor = (IObjectBinderEditor)activeTab.Controls[0];
                retVal = editor.Id;
            }

            return retVal;
        }

        /// <summary>
        /// Loads the state of the window.
        /// </summary>
        /// <param name="section">The window state.</param>
        public void LoadState(ObjectBindingFormConfigurationSection section)
        {
            if (section != null)
            {
                // Location and size are applied before WindowState, so a saved Maximized state is
                // applied last.
                this.Location = section.WindowLocation;
                this.Size = section.WindowSize;
                this.WindowState = section.WindowState;
                this.LoadControlsState(section);
            }
        }

        /// <summary>
        /// Loads the state of the object binding controls.
        /// </summary>
        /// <param name="section">The configuration file.</param>
        private void LoadControlsState(ObjectBindingFormConfigurationSection section)
        {
            // Runs from Load, after ShowDialog added pages, so only editors shown in this session
            // restore their state.
            foreach (TabPage tab in this.m_tabControl.TabPages)
            {
                IObjectBinderEditor editor = tab.Controls[0] as IObjectBinderEditor;
                if (editor != null)
                {
                    ObjectBindingControlConfigurationElement elem = (ObjectBindingControlConfigurationElement)section.Controls[editor.Id.ToString()];
                    if (elem != null)
                    {
                        editor.LoadConfigurationElement(elem);
                    }
                    else
                    {
                        // With no stored element, the editor's current element is added to the
                        // section. It is written to disk only if that configuration object is
                        // saved.
                        elem = (ObjectBindingControlConfigurationElement)editor.GetConfigurationElement();
                        if (elem != null)
                        {
                            section.Controls.Add(elem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the state of the object binding controls.
        /// </summary>
        /// <param name="section">The configuration section.</param>
        private void SaveControlsState(ObjectBindingFormConfigurationSection section)
        {
            foreach (TabPage tab in this.m_tabControl.TabPages)
            {
                IObjectBinderEditor editor = tab.Controls[0] as IObjectBinderEditor;
                if (editor != null)
                {
                    ObjectBindingControlConfigurationElement elem = (ObjectBindingControlConfigurationElement)section.Controls[editor.Id.ToString()];
                    if (elem == null)
                    {
                        elem = (ObjectBindingControlConfigurationElement)editor.GetConfigurationElement();
                        if (elem != null)
                        {
                            section.Controls.Add(elem);
                        }
                    }
                    else
                    {
                        // Only the splitter distances are copied into the stored element. Its
                        // other values are kept as they were.
                        ObjectBindingControlConfigurationElement element =
                            (ObjectBindingControlConfigurationElement)editor.GetConfigurationElement();

                        elem.MainSplitterDistance = element.MainSplitterDistance;
                        elem.SecondarySplitterDistance = element.SecondarySplitterDistance;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the link target path.
        /// </summary>
        public string HintPath => this.m_hintPathText;

        /// <summary>
        /// Gets the link.
        /// </summary>
        public ObjectBinder Binder => this.m_binder;

        /// <summary>
        /// Gets the current editor.
        /// </summary>
        private IObjectBinderEditor CurrentEditor =>
            this.m_tabControl.SelectedTab == null
                ? null
                : this.m_editors[this.m_tabControl.SelectedTab];
        #endregion

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="context">The context.</param>
        /// <param name="isReadOnly">Readonly.</param>
        /// <returns>Represent dialog result.</returns>
        public DialogResult ShowDialog(ObjectBinder binder, object context, bool isReadOnly)
        {
            // Sorted so that tabs appear in the editors' sort-index order.
            TabPage[] pages = this.SortTabPages();

            if (isReadOnly)
            {
                this.Text += Strings.DialogIsReadOnly;
            }

            foreach (TabPage page in pages)
            {
                IObjectBinderEditor editor = this.m_editors[page];
                editor.IsReadOnly = isReadOnly;

                // First case: an editor with a binder type whose locator context fits. It is
                // shown, and selected only if it can hold the given binder. When several match,
                // the last one added stays selected.
                if (editor.ObjectBinderType != null && Locator.AdjustContext(editor.ValidLocatorContextType, context) != null)
                {
                    this.m_tabControl.TabPages.Add(page);
                    editor.Context = context;

                    if (binder != null && editor.ObjectBinderType.IsAssignableFrom(binder.GetType()))
                    {
                        editor.Binder = binder;
                        this.m_tabControl.SelectedTab = page;
                    }
                }
                else if (context == null && binder != null && editor.ObjectBinderType == null)
                {
                    this.m_tabControl.TabPages.Add(page);
                    editor.Binder = binder;
                    this.m_tabControl.SelectedTab = page;
                }
                else if (context != null && binder == null && editor.ObjectBinderType != null)
                {
                    this.m_tabControl.TabPages.Add(page);
                    editor.Binder = binder;
                    this.m_tabControl.SelectedTab = page;
                    editor.Context = context;
                }
            }

            // With no usable tab the form is never shown, so Load, FormClosing and Closed do not
            // run and nothing is saved.
            if (this.m_tabControl.TabPages.Count == 0)
            {
                MessageBox.Show(
                    Strings.NoBindersInLibrary,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                return DialogResult.Cancel;
            }

            // The remembered tab is restored only when no binder was passed, so the tab matching
            // an existing binder wins.
            if (binder == null)
            {
                TabPage tab = this.GetActiveTabFromConfiguration();
                if (tab != null)
                {
                    this.m_tabControl.SelectedTab = tab;
                }
            }

            // UpdateUI recomputes this during Load once a tab is current.
            this.m_OKButton.Enabled = isReadOnly;
            DialogResult retVal = this.ShowDialog();
            return retVal;
        }

        #region Public ShowDialog method

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="binder">The binder.</param>
        /// <param name="context">The context.</param>
        /// <param name="isReadOnly">Readonly.</param>
        /// <param name="visibleEditorsTypes">Types of editors that must be dispayed.</param>
        /// <returns>Represent dialog result.</returns>
        public DialogResult ShowDialog(ObjectBinder binder, object context, bool isReadOnly, params Type[] visibleEditorsTypes)
        {
            TabPage[] pages = this.SortTabPages();

            if (isReadOnly)
            {
                this.Text += Strings.DialogIsReadOnly;
            }

            // The query is lazy and runs again on each Any call. Matching uses the exact runtime
            // type, so derived editor types do not match.
            IEnumerable<KeyValuePair<TabPage, IObjectBinderEditor>> visibleEditors
                = this.m_editors.Where(
                    e => visibleEditorsTypes.Any(
                        ed => ed == e.Value.GetType()));
            if (!visibleEditors.Any())
            {
                // Thrown before any page is added, so the form stays empty and is not shown.
                throw new ArgumentException("Visible editors types are not found");
            }

            // Disable ConditionProperiesSelector in alarm condition binder editor
            KeyValuePair<TabPage, IObjectBinderEditor> alarmConditionEditor
                = visibleEditors.FirstOrDefault(
                    t => t.Value.GetType() == typeof(AlarmConditionBinderEditorControl));
            if (alarmConditionEditor.Value is AlarmConditionBinderEditorControl)
            {
                (alarmConditionEditor.Value as AlarmConditionBinderEditorControl).DisableConditionPropertiesSelectorControl();
            }

            foreach (TabPage tabPage in pages)
            {
                // Pages whose editor type is not listed are left out entirely.
                if (visibleEditors.Any(t => t.Key == tabPage))
                {
                    IObjectBinderEditor editor = this.m_editors[tabPage];
                    editor.IsReadOnly = isReadOnly;

                    if (editor.ObjectBinderType != null &&
                        Locator.AdjustContext(editor.ValidLocatorContextType, context) != null)
                    {
                        this.m_tabControl.TabPages.Add(tabPage);
                        editor.Context = context;

                        if (binder != null && editor.ObjectBinderType.IsAssignableFrom(binder.GetType()))
                        {
                            editor.Binder = binder;
                            this.m_tabControl.SelectedTab = tabPage;
                        }
                    }
                    else if (context == null && binder != null && editor.ObjectBinderType == null)
                    {
                        this.m_tabControl.TabPages.Add(tabPage);
                        editor.Binder = binder;
                        this.m_tabControl.SelectedTab = tabPage;
                    }
                    else if (context != null && binder == null && editor.ObjectBinderType != null)
                    {
                        this.m_tabControl.TabPages.Add(tabPage);
                        editor.Binder = binder;
                        this.m_tabControl.SelectedTab = tabPage;
                        editor.Context = context;
                    }
                }
            }

            if (this.m_tabControl.TabPages.Count == 0)
            {
                MessageBox.Show(
                    Strings.NoBindersInLibrary,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                return DialogResult.Cancel;
            }

            if (binder == null)
            {
                TabPage tab = this.GetActiveTabFromConfiguration();
                if (tab != null)
                {
                    this.m_tabControl.SelectedTab = tab;
                }
            }

            this.m_OKButton.Enabled = isReadOnly;
            DialogResult retVal = this.ShowDialog();
            return retVal;
        }

        #endregion

        /// <summary>
        /// Gets the active tab from configuration.
        /// </summary>
        /// <returns>The tab if found otherwise null.</returns>
        private TabPage GetActiveTabFromConfiguration()
        {
            // create is false, so reading never adds a section. A missing section means no
            // remembered tab.
            ObjectBindingFormConfigurationSection section = GetConfigurationSection(LoadConfiguration(), false);
            if (section != null)
            {
                // Activate previous selected tab if it's available in current context
                Guid objectId = section.ActiveTabId;
                foreach (TabPage tabPage in this.m_tabControl.TabPages)
                {
                    // Assumes the first control of every shown page is an editor; any other
                    // control throws here.
                    if (((IObjectBinderEditor)tabPage.Controls[0]).Id.Equals(objectId))
                    {
                        return tabPage;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // Unsubscribes from all editors, including those never shown.
                foreach (TabPage editorTabPage in this.m_editors.Keys)
                {
                    this.m_editors[editorTabPage].HintPathChanged -= this.OnHintPathChanged;
                }

                this.m_tabControl.SelectedIndexChanged -= this.OnTabControlSelectedIndexChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when hint path changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> 
        /// instance containing the event data.</param>
        private void OnHintPathChanged(object sender, PropertyChangedEventArgs e) => this.UpdateUI();

        /// <summary>
        /// Load the state.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the data.</param>
        private void OnLoad(object sender, EventArgs e)
        {
            // Subscribed in Load rather than the constructor, so tab selections made by ShowDialog
            // before showing do not call UpdateUI.
            this.m_tabControl.SelectedIndexChanged += this.OnTabControlSelectedIndexChanged;
            this.LoadState(GetConfigurationSection(LoadConfiguration(), false));
            this.UpdateUI();
        }

        /// <summary>
        /// Saves the state when the form is closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the data.</param>
        private void ObjectBinderEditorForm_FormClosing(object sender, FormClosingEventArgs e) => this.SaveState();

        /// <summary>
        /// Closes the form.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the data.</param>
        private void OnClosed(object sender, EventArgs e)
        {
            // Detached before the pages are cleared below, so clearing does not call UpdateUI on
            // disposed editors.
            this.m_tabControl.SelectedIndexChanged -= this.OnTabControlSelectedIndexChanged;
            if (this.DialogResult == DialogResult.OK)
            {
                // The result is read before the editors are disposed further down.
                this.m_binder = this.CurrentEditor.Binder;
                this.m_hintPathText = this.CurrentEditor.HintPath;
            }

            foreach (KeyValuePair<TabPage, IObjectBinderEditor> editorPair in this.m_editors)
            {
                // Every editor, shown or not, saves its state, drops its context and is disposed.
                // The form cannot be shown again afterwards.
                editorPair.Value.SaveState();
                editorPair.Value.Context = null;

                IDisposable disposable = editorPair.Value as IDisposable;
                disposable?.Dispose();
            }

            this.m_tabControl.TabPages.Clear();
        }

        /// <summary>
        /// Called when selected tab has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the data.</param>
        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e) => this.UpdateUI();

        /// <summary>
        /// Called when clear button has been clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> 
        /// instance containing the event data.</param>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            if (
                MessageBox.Show(
                    Strings.Delete_link_question,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this))
                == DialogResult.Yes)
            {
                this.CurrentEditor.Binder = null;
                this.UpdateUI();
                // Deleting closes with OK, so OnClosed reads the now null binder into Binder.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Called when the "OK" button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> 
        /// instance containing the event data.</param>
        private void OnOKButton(object sender, EventArgs e) 
            => this.DialogResult = this.CurrentEditor.CreateBinder();

        /// <summary>
        /// Called when the "Cancel" button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> 
        /// instance containing the event data.</param>
        private void OnCancelButton(object sender, EventArgs e)
            => this.DialogResult = DialogResult.Cancel;

        /// <summary>
        /// Called when "Help" button has been clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> 
        /// instance containing the event data.</param>
        private void HelpButton_Click(object sender, EventArgs e) 
            => HelpUtilities.ShowTopic(this, HelpTopicId);

        /// <summary>
        /// Updates the UI.
        /// </summary>
        private void UpdateUI()
        {
            if (this.CurrentEditor == null)
            {
                return;
            }

            this.m_hintPath.Text = this.CurrentEditor.HintPath;
            this.m_pictureBox.Image = this.CurrentEditor.BinderIcon;

            // OK needs a non-empty hint path and a writable editor. HintPath must not be null.
            this.m_OKButton.Enabled = this.CurrentEditor.HintPath.Length != 0
                                      && !this.CurrentEditor.IsReadOnly;

            // Delete is offered only when the current editor has a context.
            this.m_deleteButton.Enabled = this.CurrentEditor.Context != null
                                          && !this.CurrentEditor.IsReadOnly;
        }

        /// <summary>
        /// Sorts tab pages.
        /// </summary>
        /// <returns>Sorted array.</returns>
        private TabPage[] SortTabPages()
        {
            List<TabPage> retVal = new List<TabPage>();
            List<IObjectBinderEditor> editors =
                new List<IObjectBinderEditor>(this.m_editors.Values);

            // Orders by the editors' sort index, not by dictionary order.
            editors.Sort(new EditorSortIndexComparer<IObjectBinderEditor>());

            foreach (IObjectBinderEditor editor in editors)
            {
                retVal.Add(this.GetTab(editor));
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Gets the tab.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <returns>The tab.</returns>
        private TabPage GetTab(IObjectBinderEditor editor)
        {
            // Reverse lookup by reference. Null is returned if the editor is not a dictionary
            // value.
            foreach (TabPage page in this.m_editors.Keys)
            {
                if (this.m_editors[page] == editor)
                {
                    return page;
                }
            }

            return null;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ObjectBinderEditorForm));
            this.m_bottomPanel = new Panel();
            this.m_pictureBox = new PictureBox();
            this.m_deleteButton = new Button();
            this.m_hintPath = new TextBox();
            this.m_helpButton = new Button();
            this.m_cancelButton = new Button();
            this.m_OKButton = new Button();
            this.m_bottomLabel = new Label();
            this.m_tabControl = new TabControl();
            this.helpProvider1 = new HelpProvider();
            this.m_bottomPanel.SuspendLayout();
            ((ISupportInitialize)(this.m_pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_bottomPanel
            // 
            this.m_bottomPanel.BackColor = Color.Transparent;
            this.m_bottomPanel.Controls.Add(this.m_pictureBox);
            this.m_bottomPanel.Controls.Add(this.m_deleteButton);
            this.m_bottomPanel.Controls.Add(this.m_hintPath);
            this.m_bottomPanel.Controls.Add(this.m_helpButton);
            this.m_bottomPanel.Controls.Add(this.m_cancelButton);
            this.m_bottomPanel.Controls.Add(this.m_OKButton);
            this.m_bottomPanel.Controls.Add(this.m_bottomLabel);
            resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
            this.m_bottomPanel.Name = "m_bottomPanel";
            // 
            // m_pictureBox
            // 
            resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
            this.m_pictureBox.Name = "m_pictureBox";
            this.m_pictureBox.TabStop = false;
            // 
            // m_deleteButton
            // 
            resources.ApplyResources(this.m_deleteButton, "m_deleteButton");
            this.m_deleteButton.Name = "m_deleteButton";
            this.m_deleteButton.Click += this.ClearButton_Click;
            // 
            // m_hintPath
            // 
            resources.ApplyResources(this.m_hintPath, "m_hintPath");
            this.m_hintPath.BorderStyle = BorderStyle.None;
            this.m_hintPath.Name = "m_hintPath";
            this.m_hintPath.ReadOnly = true;
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Click += this.HelpButton_Click;
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Click += this.OnCancelButton;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Click += this.OnOKButton;
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            // 
            // ObjectBinderEditorForm
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_bottomPanel);
            this.helpProvider1.SetHelpNavigator(this, (HelpNavigator)resources.GetObject("$this.HelpNavigator"));
            this.MinimizeBox = false;
            this.Name = "ObjectBinderEditorForm";
            this.helpProvider1.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.Load += this.OnLoad;
            this.Closed += this.OnClosed;
            this.FormClosing += this.ObjectBinderEditorForm_FormClosing;
            this.m_bottomPanel.ResumeLayout(false);
            this.m_bottomPanel.PerformLayout();
            ((ISupportInitialize)(this.m_pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

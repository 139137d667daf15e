/*
 * Lets the user pick a library item in a project browser tree, name the new object, and optionally
 * switch to a quantity-and-name template. Selecting a tree node has ItemCallback build a wizard
 * for it. That wizard replaces and disposes the previous one, and caps the template quantity when
 * it supports templates. UpdateUI recomputes the name box from the template, the typed text or the
 * selection, and changes are reported through Changed so a host can re-run Check. ItemCallback
 * must be assigned before any selection or text edit, since those handlers call it without a null
 * test.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.Wizards
{
    public class NewLibraryObjectControlTemplate : UserControl
    {
        /// <summary>
        /// Key under which the tree's expand state is kept; OnLoad restores and SaveState writes
        /// under this same key, so both must keep using it.
        /// </summary>
        private const string LibrariesViewerControlStateKey = " Ralvatix.ObjectModel.Wizards.AddNewItemForm";

        /// <summary>
        /// Text the box held when template mode was switched on; it is written back on switch-off
        /// only if the user had typed (IsIgnoreTextChanged), then cleared.
        /// </summary>
        private string
            m_oldName;

        /// <summary>
        /// Tree node object currently selected; compared by reference so reselecting the same node
        /// does not rebuild the wizard.
        /// </summary>
        private object
            m_selectedNewObject;

        /// <summary>
        /// Wizard built for m_selectedNewObject and owned here: it is disposed when a new selection
        /// replaces it, and may be null when the callback returns none, which makes Check fail.
        /// </summary>
        private WizardBase
            m_selectedNewObjectWizard;

        private System.ComponentModel.IContainer
            components;

        private SplitContainer
            m_splitContainer;

        private QuantityAndNameTemplateControl
            m_quantityAndNameTemplate;

        private TextBox
            m_objectNameTextBox;

        private Label
            m_objectNameLabel;

        private ProjectBrowserControl
            m_librariesViewerControl;

        private ErrorProvider
            m_errorProvider;

        public event EventHandler Changed;
        public event EventHandler SelectedLibraryObjectChanged;

        /// <summary>
        /// Subscriptions go straight to the browser tree, so handlers fire only for double-clicks
        /// on the tree and receive the tree as sender.
        /// </summary>
        public event EventHandler DoubleClick
        {
            add
            {
                m_librariesViewerControl.DoubleClick += value;
            }

            remove
            {
                m_librariesViewerControl.DoubleClick -= value;
            }
        }


        /// <summary>
        /// Settings made after InitializeComponent override the designer's values, e.g. MultiSelect
        /// false replaces the designer's true, so only one library node can be selected; the
        /// template checkbox is shown while the scene and tag options start hidden and unchecked.
        /// </summary>
        public NewLibraryObjectControlTemplate()
        {
            InitializeComponent();

            m_librariesViewerControl.ProjectItemType = ObjectModel.ProjectManaging.ProjectItemType.Library;
            m_librariesViewerControl.MultiSelect = false;
            m_librariesViewerControl.SelectedItemChanged += OnLibrariesSelectedItemChanged;

            m_objectNameTextBox.ReadOnly = false;
            m_objectNameTextBox.Text = string.Empty;
            m_objectNameTextBox.KeyPress += OnObjectNameTextBoxKeyPress;
            m_objectNameTextBox.TextChanged += OnObjectNameTextBoxTextChanged;

            m_errorProvider.SetIconAlignment(m_objectNameTextBox, ErrorIconAlignment.TopLeft);

            EnableTemplate = true;
            EnableOptionsTemplate = false;

            m_quantityAndNameTemplate.TemplateChangeCheck += OnTemplateCheckChange;
            m_quantityAndNameTemplate.TemplateChanged += OnTemplateChanged;
        }

        /// <summary>
        /// Tree state is restored before the browser loads its own state, and UpdateUI then fills
        /// the name box for any node already selected.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            TreeViewState.GetState(LibrariesViewerControlStateKey).Update(m_librariesViewerControl.TreeBuilder.TreeView);
            m_librariesViewerControl.LoadState();
            UpdateUI();
        }

        /// <summary>
        /// Detaches exactly the handlers hooked in the constructor before the designer components
        /// are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_quantityAndNameTemplate.TemplateChanged -= OnTemplateChanged;
                m_quantityAndNameTemplate.TemplateChangeCheck -= OnTemplateCheckChange;

                m_objectNameTextBox.TextChanged -= OnObjectNameTextBoxTextChanged;
                m_objectNameTextBox.KeyPress -= OnObjectNameTextBoxKeyPress;

                m_librariesViewerControl.SelectedItemChanged -= OnLibrariesSelectedItemChanged;
                
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        [System.ComponentModel.Browsable(false)]
        public IAddNewItemDialogCallback ItemCallback { get; set; }

        [System.ComponentModel.Browsable(false)]
        public INamedItemCollection CollectionUniqueNames { get; set; }

        /// <summary>
        /// Write-only: shows or hides the template checkbox itself.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool EnableTemplate { set { m_quantityAndNameTemplate.SetShowCheckerState(value); } }

        /// <summary>
        /// One flag both shows and checks the scene and tag options, so enabling them also turns
        /// them on.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool EnableOptionsTemplate 
        {
            set 
            {
                m_quantityAndNameTemplate.SceneCheckerShow = value;
                m_quantityAndNameTemplate.SceneCheckerState = value;
                m_quantityAndNameTemplate.BindTagsCheckerShow = value;
                m_quantityAndNameTemplate.BindTagsCheckerState = value;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public WizardBase SelectedNewObjectWizard { get { return m_selectedNewObjectWizard; } }
        [System.ComponentModel.Browsable(false)]
        public string NewObjectName { get { return m_objectNameTextBox.Text; } }
        /// <summary>
        /// Set once the user types into a non-empty box; while true GetObjectName keeps the typed
        /// text instead of deriving a name, and UpdateUI clears it whenever the box is empty.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsIgnoreTextChanged { get; set; }
        [System.ComponentModel.Browsable(false)]
        public bool IsTemplateChecked { get { return m_quantityAndNameTemplate.CheckerState; } }
        [System.ComponentModel.Browsable(false)]
        public bool IsCreateSceneTemplate { get { return m_quantityAndNameTemplate.SceneCheckerState; } }
        [System.ComponentModel.Browsable(false)]
        public bool IsBindTagsTemplate { get { return m_quantityAndNameTemplate.BindTagsCheckerState; } }

        public void SetShowTypes(params Type[] objtypes)
        {
            m_librariesViewerControl.SetShowTypes(objtypes);
        }

        /// <summary>
        /// Mirror of OnLoad: saves tree state under the same key, then the browser's own state; the
        /// host must call it for the state to persist.
        /// </summary>
        public void SaveState()
        {
            TreeViewState.GetState(LibrariesViewerControlStateKey).Save(m_librariesViewerControl.TreeBuilder.TreeView);
            m_librariesViewerControl.SaveState();
        }

        /// <summary>
        /// Zero whenever template mode is off, so callers need not test IsTemplateChecked first.
        /// </summary>
        public int GetQuantityOfElements()
        {
            return (IsTemplateChecked) ? m_quantityAndNameTemplate.GetQuantityOfElements() : 0;
        }

        /// <summary>
        /// Null whenever template mode is off.
        /// </summary>
        public Template GetNameTemplate()
        {
            return (IsTemplateChecked) ? m_quantityAndNameTemplate.GetNameTemplate() : null;
        }

        /// <summary>
        /// False while nothing is selected or no wizard was built. In template mode the box holds
        /// the template string, so it only needs to be non-empty; otherwise the callback must
        /// accept the typed name. In both modes the callback must accept the selected library item.
        /// </summary>
        public bool Check()
        {
            if (m_selectedNewObject != null && m_selectedNewObjectWizard != null)
            {
                return (((IsTemplateChecked) ? !string.IsNullOrEmpty(m_objectNameTextBox.Text) : ItemCallback.IsNameValid(m_objectNameTextBox.Text)) && ItemCallback.IsLibraryItemValid(m_selectedNewObject));
            }

            return false;
        }

        /// <summary>
        /// Precedence: the template string when template mode is on, then the user's typed text,
        /// then a name derived from the selection. With no selection the result is empty, which
        /// clears the box.
        /// </summary>
        private string GetObjectName()
        {
            string result = m_objectNameTextBox.Text;
            if (IsTemplateChecked)
            {
                Template template = m_quantityAndNameTemplate.GetNameTemplate();
                result = (template != null ? template.TemplateString : string.Empty);
                return result;
            }
            if (IsIgnoreTextChanged)
            {
                return result;
            }

            string name = string.Empty;
            bool errorFlag = false;
            bool isNameNeeded = false;

            if (m_selectedNewObject != null)
            {
                // A valid item that implements INamed supplies its own name; any other case falls
                // back to the selected tree node's controller name below.
                if (ItemCallback.IsLibraryItemValid(m_selectedNewObject))
                {
                    isNameNeeded = true;
                    INamed namedObject = m_selectedNewObject as INamed;
                    if (namedObject != null)
                    {
                        name = namedObject.Name;
                    }
                    else
                    {
                        errorFlag = true;
                    }
                }
                else
                {
                    errorFlag = true;
                }
            }

            // Only the valid-item path sets isNameNeeded, so a name taken from the tree tag for an
            // invalid item is used as-is without the uniqueness step.
            if (errorFlag)
            {
                TreeNodeViewControllerTag tag = m_librariesViewerControl.SelectedItemAsTag;
                if (tag != null)
                {
                    name = tag.Controller.Name;
                }
            }

            if (isNameNeeded)
            {
                // Uniqueness against CollectionUniqueNames is skipped when no collection is set or
                // the name is empty, so an empty name stays empty.
                name = (CollectionUniqueNames != null && !StringUtilities.IsEmpty(name)) ? ArrayUtilities.CreateUniqueName(CollectionUniqueNames, name) : name;
            }
            
            result = name;
            return result;
        }

        /// <summary>
        /// Clearing the flag on an empty box lets a user who erased their text get automatic names
        /// again; the box is disabled while it shows the template string.
        /// </summary>
        private void UpdateUI()
        {
            if (m_objectNameTextBox.TextLength == 0)
            {
                IsIgnoreTextChanged = false;
            }

            m_objectNameTextBox.Enabled = !IsTemplateChecked;
            // Assigning Text raises TextChanged when the value differs, which re-validates the
            // name and raises Changed.
            m_objectNameTextBox.Text = GetObjectName();
        }

        private void NotifyChanged()
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the test and the call.
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void NotifySelectedLibraryObjectChanged()
        {
            EventHandler handler = SelectedLibraryObjectChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnObjectNameTextBoxTextChanged(object sender, EventArgs e)
        {
            // An empty error string clears the icon; otherwise the icon shows beside the box, at
            // the top-left as set in the constructor.
            m_errorProvider.SetError(m_objectNameTextBox, (ItemCallback.IsNameValid(m_objectNameTextBox.Text) ? string.Empty : Strings.NameHasInvalidSymbolsOrPresent));
            NotifyChanged();
        }

        private void OnObjectNameTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the character is inserted, so TextLength is the length before
            // this key. Typing "ab" into an empty box: 'a' sees 0 and leaves the flag false, 'b'
            // sees 1 and sets it.
            IsIgnoreTextChanged = m_objectNameTextBox.TextLength > 0;
        }

        /// <summary>
        /// Reacts only in template mode, where the name box mirrors the template string.
        /// </summary>
        private void OnTemplateChanged(object sender, EventArgs e)
        {
            if (IsTemplateChecked)
            {
                UpdateUI();
                NotifyChanged();
            }
        }

        /// <summary>
        /// Switching on saves the current text; switching off restores it only if the user had
        /// typed, and UpdateUI then keeps it (flag set) or derives a name from the selection.
        /// </summary>
        private void OnTemplateCheckChange(object sender, IsTemplateEventArgs e)
        {
            if (e.State)
            {
                m_oldName = m_objectNameTextBox.Text;
            }
            else
            {
                if (IsIgnoreTextChanged)
                {
                    m_objectNameTextBox.Text = m_oldName;
                }

                m_oldName = string.Empty;
            }

            UpdateUI();
            NotifyChanged();
        }

        /// <summary>
        /// A new wizard is built only when the node reference changes, but UpdateUI runs every
        /// time. The events are raised after UpdateUI, so handlers see the refreshed name.
        /// </summary>
        private void OnLibrariesSelectedItemChanged(object sender, EventArgs e)
        {
            bool isChanged = false;
            object newSelectedObject = m_librariesViewerControl.SelectedNode;
            if (m_selectedNewObject != newSelectedObject)
            {
                m_selectedNewObject = newSelectedObject;
                WizardBase newWizard = ItemCallback.CreateLibraryWizard(newSelectedObject);
                if (newWizard != null)
                {
                    ITemplateSupportWizard wizard = newWizard as ITemplateSupportWizard;
                    if (wizard != null)
                    {
                        // Caps the template quantity at the wizard's limit, e.g. 10 for
                        // notification wizards, whose base constructor sets MaxQuantity to 10.
                        m_quantityAndNameTemplate.SetQuantityMax(wizard.MaxQuantity);
                    }
                }

                // The old wizard is disposed only after its replacement is built, and the new one
                // is stored even when null.
                if (m_selectedNewObjectWizard != null)
                {
                    m_selectedNewObjectWizard.Dispose();
                }
                m_selectedNewObjectWizard = newWizard;
                isChanged = true;
            }

            UpdateUI();

            if (isChanged)
            {
                NotifySelectedLibraryObjectChanged();
                NotifyChanged();
            }
        }

        /// <summary>
        /// Puts the tree, name box and label in Panel1, and the template control in Panel2, which
        /// FixedPanel keeps at its size when the control is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewLibraryObjectControlTemplate));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_quantityAndNameTemplate = new Ralvatix.Tools.NameTemplates.QuantityAndNameTemplateControl();
            this.m_librariesViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_objectNameTextBox = new System.Windows.Forms.TextBox();
            this.m_objectNameLabel = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_librariesViewerControl);
            this.m_splitContainer.Panel1.Controls.Add(this.m_objectNameTextBox);
            this.m_splitContainer.Panel1.Controls.Add(this.m_objectNameLabel);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_quantityAndNameTemplate);
            // 
            // m_librariesViewerControl
            // 
            resources.ApplyResources(this.m_librariesViewerControl, "m_librariesViewerControl");
            this.m_librariesViewerControl.FirstChildObjectNoSelected = false;
            this.m_librariesViewerControl.HideList = false;
            this.m_librariesViewerControl.MultiSelect = true;
            this.m_librariesViewerControl.Name = "m_librariesViewerControl";
            this.m_librariesViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_librariesViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Library;
            this.m_librariesViewerControl.SelectedNode = null;
            // 
            // m_objectNameTextBox
            // 
            resources.ApplyResources(this.m_objectNameTextBox, "m_objectNameTextBox");
            this.m_objectNameTextBox.Name = "m_objectNameTextBox";
            // 
            // m_objectNameLabel
            // 
            resources.ApplyResources(this.m_objectNameLabel, "m_objectNameLabel");
            this.m_objectNameLabel.Name = "m_objectNameLabel";
            // 
            // m_quantityAndNameTemplate
            // 
            this.m_quantityAndNameTemplate.BackColor = System.Drawing.Color.Transparent;
            this.m_quantityAndNameTemplate.BindTagsCheckerShow = false;
            this.m_quantityAndNameTemplate.BindTagsCheckerState = false;
            resources.ApplyResources(this.m_quantityAndNameTemplate, "m_quantityAndNameTemplate");
            this.m_quantityAndNameTemplate.Name = "m_quantityAndNameTemplate";
            this.m_quantityAndNameTemplate.SceneCheckerShow = false;
            this.m_quantityAndNameTemplate.SceneCheckerState = false;
            this.m_quantityAndNameTemplate.ShowChecker = false;
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // NewLibraryObjectControlTemplate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitContainer);
            this.Name = "NewLibraryObjectControlTemplate";
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel1.PerformLayout();
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
    }
}

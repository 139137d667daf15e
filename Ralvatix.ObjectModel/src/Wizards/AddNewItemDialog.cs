using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.NameTemplates;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// AddNewItemDialog form with the functionality for adding launches, algorithms, reports
    /// </summary>
    public partial class AddNewItemDialog : Form
    {
        /// <summary>
        /// Constructor with parameters comparison style between open work and library and a set of wizards, 
        /// the collection of names of the project and the type of library objects
        /// </summary>
        /// <param name="callback">class with whom the user exchanges data</param>
        /// <param name="peekStyle">comparison style: project, library, any</param>
        /// <param name="wizards">sets of wizards</param>
        /// <param name="namesToProbe">names to probe if grade is open project</param>
        /// <param name="typeToShowInLibrary">types which show in library</param>
        /// <param name="helpTopic">help topic file name</param>
        public AddNewItemDialog(IAddNewItemDialogCallback callback, PeekStyle peekStyle, IEnumerable<WizardBase> wizards, INamedItemCollection namesToProbe, Type typeToShowInLibrary, string helpTopic) :
            this(callback, peekStyle, wizards, namesToProbe, typeToShowInLibrary, helpTopic, false)
        { }

        /// <summary>
        /// Constructor with parameters comparison style between open work and library and a set of wizards, the collection of names of the project
        /// and the type of library objects and showing only library node
        /// </summary>
        /// <param name="callback">class with whom the user exchanges data</param>
        /// <param name="peekStyle">comparison style: project, library, any</param>
        /// <param name="wizards">sets of wizards</param>
        /// <param name="namesToProbe">names to probe if grade is open project</param>
        /// <param name="typeToShowInLibrary">types which show in library</param>
        /// <param name="helpTopic">help topic file name</param>
        /// <param name="isShowLibrary">Is only show library node</param>
        public AddNewItemDialog(IAddNewItemDialogCallback callback, PeekStyle peekStyle, IEnumerable<WizardBase> wizards, INamedItemCollection namesToProbe, Type typeToShowInLibrary, string helpTopic, bool isShowLibrary)
        {
            Constraints.CheckNotNull(callback, "callback");
            Constraints.CheckNotNull(wizards, "wizards");

            // This must be assigned before InitializeTabControl, which reads it to decide which
            // pages stay.
            m_style = peekStyle;
            m_helpTopic = helpTopic;

            // Must run first, because the help provider, tab control and both item controls used
            // below are created here.
            InitializeComponent();

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, m_helpTopic);

            // initialize tab control
            InitializeTabControl();
            m_newObjectControl.ItemCallback = callback;
            m_newObjectControl.CollectionToProbeName = namesToProbe;
            foreach (WizardBase wizard in wizards)
            {
                // One tree node is added per wizard, in enumeration order.
                m_newObjectControl.AddTreeNodeObject(wizard.Category, wizard.Description, wizard.Icon, wizard, wizard.IsDefault, wizard.HelpTopic, wizard.DefaultName);
            }

            m_newLibraryControl.ItemCallback = callback;
            // namesToProbe is not checked for null and is passed unchanged to both controls.
            m_newLibraryControl.CollectionUniqueNames = namesToProbe;
            m_newLibraryControl.SetShowTypes(new[] { typeToShowInLibrary });
            m_newLibraryControl.EnableTemplate = true;

			// whether template enabled
			m_newLibraryControl.EnableOptionsTemplate = false;

            if (isShowLibrary)
            {
                // Selecting a tab raises SelectedIndexChanged, which calls UpdateUI.
                m_tabControl.SelectTab(m_libraryItemTabPage);
            }
        }

        /// <summary>
        /// Initialize the tab control
        /// </summary>
        private void InitializeTabControl()
        {
            switch (m_style)
            {
                case PeekStyle.PeekFromProject:
                    // Tab pages are removed rather than hidden, because hiding a TabPage leaves
                    // its tab header shown. The Contains checks make each step safe to repeat.
                    if (m_tabControl.TabPages.Contains(m_libraryItemTabPage))
                    {
                        m_tabControl.TabPages.Remove(m_libraryItemTabPage);
                    }

                    if (!m_tabControl.TabPages.Contains(m_newItemTabPage))
                    {
                        m_tabControl.TabPages.Add(m_newItemTabPage);
                    }
                    break;

                case PeekStyle.PeekFromLibrary:
                    if (m_tabControl.TabPages.Contains(m_newItemTabPage))
                    {
                        m_tabControl.TabPages.Remove(m_newItemTabPage);
                    }

                    if (!m_tabControl.TabPages.Contains(m_libraryItemTabPage))
                    {
                        m_tabControl.TabPages.Add(m_libraryItemTabPage);
                    }
                    break;

                default:
                    // Clearing and re-adding keeps the order fixed as new-item page first, then
                    // library page, whenever either one is missing.
                    if (!m_tabControl.TabPages.Contains(m_newItemTabPage) ||
                        !m_tabControl.TabPages.Contains(m_libraryItemTabPage))
                    {
                        m_tabControl.TabPages.Clear();
                        m_tabControl.TabPages.Add(m_newItemTabPage);
                        m_tabControl.TabPages.Add(m_libraryItemTabPage);
                    }
                    break;
            }
        }

        #region Properties

        /// <summary>
        /// Selected wizzard
        /// </summary>
        public WizardBase SelectedWizard
        {
            get
            {
                // Null until OK is accepted with a wizard selected.
                return m_selectedWizard;
            }
        }

        /// <summary>
        /// New object name
        /// </summary>
        public string NewObjectName
        {
            get
            {
                // Empty until OK is accepted.
                return m_newName;
            }
        }

        /// <summary>
        /// Gets whether need create scene (it is library only)
        /// </summary>
        public bool IsCreateScene
        {
            get
            {
                // This reads the library control's current state rather than a value captured at
                // OK, so it reflects the library tab even if the new-item tab was accepted.
                return m_newLibraryControl.IsCreateSceneTemplate;
            }
        }

        /// <summary>
        /// Gets whether need bind tags (it is library only)
        /// </summary>
        public bool IsBindTags
        {
            get
            {
                return m_newLibraryControl.IsBindTagsTemplate;
            }
        }

        /// <summary>
        /// Sets whether need show check box for template apply in library tab page
        /// </summary>
        public bool EnableLibraryOptionsTemplate
        {
            set
            {
                m_newLibraryControl.EnableOptionsTemplate = value;
            }
        }

        #endregion

        #region Event handling

        /// <summary>
        /// OnLoad handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs on every close, whether the user pressed OK, Cancel or neither.
            m_newLibraryControl.SaveState();
        }

        /// <summary>
        /// returns counter value
        /// </summary>
        /// <returns>Value that is specified</returns>
        public int GetQuantityOfElements()
        {
            // Captured only when OK is accepted. Until then it is 0.
            return m_quantity;
        }

        /// <summary>
        /// Captured only when OK is accepted. Until then it is null.
        /// </summary>
        public Template GetNameTemplate()
        {
            return m_nameTemplate;
        }

        /// <summary>
        /// "OK" button handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOKButton(object sender, EventArgs e)
        {
            // Double-clicking either control is also routed here, bypassing the button. This guard
            // stops a double-click from accepting a selection that UpdateUI has marked invalid.
            if (!m_OKButton.Enabled)
            {
                return;
            }

            // Only the selected tab page reports Visible, so this tells which tab the user
            // accepted from. The result fields are read from that tab's control alone.
            if (m_newItemTabPage.Visible)
            {
                m_selectedWizard = m_newObjectControl.SelectedNewObjectWizard;
                if (m_selectedWizard == null)
                {
                    // The OK button's designer DialogResult is OK, so a click would close the
                    // form. Resetting it to None keeps the dialog open when no wizard is selected.
                    DialogResult = DialogResult.None;
                    return;
                }

                m_newName = m_newObjectControl.NewObjectName;
                m_quantity = m_newObjectControl.GetQuantityOfElements();
                m_nameTemplate = m_newObjectControl.GetNameTemplate();
            }
            else if (m_libraryItemTabPage.Visible)
            {
                m_selectedWizard = m_newLibraryControl.SelectedNewObjectWizard;
                if (m_selectedWizard == null)
                {
                    DialogResult = DialogResult.None;
                    return;
                }

                m_newName = m_newLibraryControl.NewObjectName;
                m_quantity = m_newLibraryControl.GetQuantityOfElements();
                m_nameTemplate = m_newLibraryControl.GetNameTemplate();
            }

            // Needed for the double-click path, because the button's own DialogResult applies only
            // to button clicks.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// "Cancel" button handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancelButton(object sender, EventArgs e)
        {
            // The cancel button already carries DialogResult.Cancel from the designer, so this
            // only restates it.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// "Help" button handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHelpButton(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, m_helpTopic);
        }

        /// <summary>
        /// m_newObjectControl.SelectedNewObjectChanged handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNewObjectControlSelectedNewObjectChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// m_newLibraryControl.SelectedLibraryObjectChanged handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNewLibraryControlSelectedNewObjectChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Tab control selection changed handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        #endregion

        #region UI updating

        /// <summary>
        /// UI updating, enables the "OK" button when the current selection is valid
        /// </summary>
        protected void UpdateUI()
        {
            // Check() may raise Changed or selection events, and those call UpdateUI again. The
            // flag makes a nested call return instead of recursing.
            if (m_isInUpdateUI)
            {
                return;
            }

            try
            {
                m_isInUpdateUI = true;

                // If neither page is visible, the OK button keeps its previous Enabled state.
                if (m_newItemTabPage.Visible)
                {
                    m_OKButton.Enabled = m_newObjectControl.Check();
                }
                else if (m_libraryItemTabPage.Visible)
                {
                    m_OKButton.Enabled = m_newLibraryControl.Check();
                }
            }
            finally
            {
                m_isInUpdateUI = false;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Source of the help
        /// </summary>
        readonly private string m_helpTopic;
        bool m_isInUpdateUI;
        readonly private PeekStyle m_style = PeekStyle.PeekBoth;
        private WizardBase m_selectedWizard;
        private string m_newName = string.Empty;
        /// <summary>
        /// quantity
        /// </summary>
        private int m_quantity;
        private Template m_nameTemplate;
        #endregion
    }
}

/*
 * Lets the user pick one of the "NewProjectWizard" wizards from a tree, name the result, choose
 * whether to create a new project or add an item to the open project, and hand the resulting file
 * paths to that wizard. The location box is rebuilt by several handlers from the same three
 * inputs: the open project's folder or the root folder, the project-folder box, and the
 * element-folder box. Almost every handler then calls UpdateUI, which sets which controls are
 * enabled and whether OK is allowed. A re-entrancy flag guards it, because its own Checked changes
 * raise those handlers again. The fields for the previous name, the previous folder state and the
 * ignore flag carry state between handlers, so switching radios restores earlier values and a
 * typed name is not overwritten. OK validates and then activates the wizard, closing the dialog
 * only on success.
 */
namespace Ralvatix.SCADA.Devenv 
{
    using System;
    using System.Windows.Forms;

    using Ralvatix.Tools;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;
	using Ralvatix.InterfaceProvider;
    using Ralvatix.ObjectModel;
	using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Wizards;
    using System.ComponentModel;

	/// <summary>
	/// A modal dialog whose result is DialogResult.OK only after the selected wizard has both
	/// validated and activated. Cancel, Escape or a closed window give other results.
	/// </summary>
	internal class AddNewProjectForm : Form
    {
        #region constructors and destructor

        public AddNewProjectForm() : base()
        {
            // Every control used below is created here, and the designer handlers for radios,
            // boxes, buttons and the name box are attached here too. Nothing before this line may
            // touch a control.
            InitializeComponent();

            // m_rootDirectory is read from the global folder settings by its field initializer
            // before this body runs.
            m_locationText.Text = m_rootDirectory;
            // Each wizard is passed to its tree node. The Wizard property later reads the selected
            // node's Tag as a NewProjectWizard. If no wizard is found the tree stays empty,
            // nothing can be selected, and UpdateUI keeps OK disabled.
            WizardBase[] wizards = Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewProjectWizard");
            foreach (WizardBase wizard in wizards)
            {
                m_newObjectControl.AddTreeNodeObject(wizard.Category, wizard.Description,
                                                     wizard.Icon, wizard, wizard.IsDefault,
                                                     String.Empty, wizard.DefaultName);
            }

            // Handlers are attached only after the tree is filled, so adding the nodes does not
            // run the name and selection logic.
            m_newObjectControl.NewObjectNameChanged += OnNewObjectNameChanged;
            m_newObjectControl.SelectedNewObjectChanged += OnSelectedNewObjectChanged;
            // A double-click accepts the selection as the OK button does.
            m_newObjectControl.DoubleClick += OnOKButton;

            // This sets the initial enabled states before the dialog is shown.
            UpdateUI();
        }

        #endregion constructors and destructor

        #region properties

        /// <summary>
        /// OnOKButton passes the negation of this value to Validate and Activate as the "create new
        /// project" flag. It is public, so it can also be read from outside the form.
        /// </summary>
        public bool IsAddToProject
        {
            get
            {
                // A checked "add" radio counts only while a project is open. Otherwise the wizard
                // is told to create a new project.
                return Project.Instance != null && m_addToProjectRadio.Checked;
            }
        }

        /// <summary>
        /// Recomputed on every access from the current tree selection. Handlers read it several
        /// times in a row, and it is null exactly when nothing is selected.
        /// </summary>
        private NewProjectWizard Wizard
        {
            get
            {
                if (m_newObjectControl.SelectedNewObject == null)
                {
                    return null;
                }
                // Every node's Tag must be a NewProjectWizard, or this cast throws. This returns
                // null when nothing is selected.
                return (NewProjectWizard)m_newObjectControl.SelectedNewObject.Tag;
            }
        }

        #endregion properties

        #region NewProjectForm overriders

        /// <summary>
        /// Standard disposal pattern: the container is disposed only on an explicit Dispose. The
        /// base form then disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion NewProjectForm overriders

        #region event handlers

        /// <summary>
        /// The folder dialog opens at the current location text. A folder chosen here replaces
        /// m_rootDirectory, so every later recomputation of a new-project location starts from it.
        /// On cancel only the OK state is rechecked.
        /// </summary>
        private void OnBrowseButton(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = m_locationText.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                m_rootDirectory = folderBrowserDialog.SelectedPath;
                if (!m_createProjectFolder.Checked)
                {
                    m_locationText.Text = folderBrowserDialog.SelectedPath;
                }
                else
                {
                    // The chosen folder becomes the new root even while adding to a project. Root
                    // "C:\Projects" and name "Pump" give "C:\Projects\Pump" when the
                    // project-folder box is checked.
                    m_locationText.Text = System.IO.Path.Combine(folderBrowserDialog.SelectedPath, m_projectNameText.Text);
                }
            }
            folderBrowserDialog.Dispose();
            // m_locationText has no TextChanged handler, so a new location never re-evaluates OK
            // by itself. This call does it.
            UpdateUI();
        }

        /// <summary>
        /// CheckedChanged fires both when the add radio becomes checked and when it becomes
        /// unchecked. The first branch fills the name and folder from the open project. The second
        /// puts back the name and project-folder state saved before.
        /// </summary>
        private void OnAddToProjectRadio(object sender, EventArgs e)
        {
            if (m_addToProjectRadio.Checked)
            {
                Project project = Project.Instance;
                if (project != null)
                {
                    // Assigning the name raises TextChanged, so OnProjectNameText also recomputes
                    // the location.
                    m_projectNameText.Text = project.Name;
                    // A project file "C:\Work\Line1\Line1.krproj" gives the folder
                    // "C:\Work\Line1".
                    m_locationText.Text = System.IO.Path.GetDirectoryName(project.FileName);
                    if(m_createElementFolder.Checked)
                    {
                        m_locationText.Text = System.IO.Path.Combine(m_locationText.Text, m_newObjectControl.NewObjectName);
                    }
                }
                // Unchecking the project-folder box raises OnCreateProjectFolder, which recomputes
                // the location from the project file's folder. The old state is saved first so
                // that switching back can restore it.
                m_previousCreateFolder = m_createProjectFolder.Checked;
                m_createProjectFolder.Checked = false;
            }
            else
            {
                // An empty or null saved name is replaced by the new-object name.
                if (m_previousProjectName == null || m_previousProjectName.Length < 1)
                {
                    m_previousProjectName = m_newObjectControl.NewObjectName;
                }
                // This assignment raises OnProjectNameText, which rebuilds the location for the
                // restored name.
                m_projectNameText.Text = m_previousProjectName;
                // Checked raises OnCreateProjectFolder only if the value actually changes. If the
                // saved state equals the current one, only the name change above rebuilds the
                // location.
                m_createProjectFolder.Checked = m_previousCreateFolder;
            }
            UpdateUI();
        }

        /// <summary>
        /// The radios share one container, so checking one unchecks the other. OnAddToProjectRadio
        /// sees that change too, so this handler only refreshes states.
        /// </summary>
        private void OnCloseProjectRadio(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// The base folder is the open project's folder while adding to it, and m_rootDirectory
        /// otherwise. The project name is appended only when the project-folder box is checked.
        /// Root "C:\Projects", name "Pump" and an unchecked box give just "C:\Projects".
        /// </summary>
        private void OnCreateProjectFolder(object sender, EventArgs e)
        {
            UpdateUI();
            Project project = Project.Instance;
            if (project != null && m_addToProjectRadio.Checked)
            {
                if (m_createProjectFolder.Checked)
                {
                    m_locationText.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(project.FileName), m_projectNameText.Text);
                }
                else
                {
                    m_locationText.Text = System.IO.Path.GetDirectoryName(project.FileName);
                }

            }
            else
            {
                if (m_createProjectFolder.Checked)
                {
                    m_locationText.Text = System.IO.Path.Combine(m_rootDirectory, m_projectNameText.Text);
                }
                else
                {
                    m_locationText.Text = m_rootDirectory;
                }
            }
            // Here the element folder is appended for an item wizard whenever its box is checked.
            // Project file "C:\Work\Line1\Line1.krproj", name "Line1", object "Valve" and
            // both boxes checked give "C:\Work\Line1\Line1\Valve".
            if (Wizard != null && !Wizard.IsProject && m_createElementFolder.Checked)
            {
                m_locationText.Text = System.IO.Path.Combine(m_locationText.Text, m_newObjectControl.NewObjectName);
            }
		}

		/// <summary>
		/// Rebuilds the location with the same rule as OnCreateProjectFolder. Unchecking the
		/// element box therefore drops the object-name folder again, because the path is rebuilt
		/// from its base rather than trimmed.
		/// </summary>
		private void OnCreateElementFolder(object sender, EventArgs e)
		{
			UpdateUI();
			Project project = Project.Instance;
			if (project != null && m_addToProjectRadio.Checked)
			{
                if (m_createProjectFolder.Checked)
					m_locationText.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(project.FileName), m_projectNameText.Text);
                else
                    m_locationText.Text = System.IO.Path.GetDirectoryName(project.FileName);
			}
            else
            {
                if (m_createProjectFolder.Checked)
                    m_locationText.Text = System.IO.Path.Combine(m_rootDirectory, m_projectNameText.Text);
                else
                    m_locationText.Text = m_rootDirectory;
            }
            // Project wizards never get an element folder, whatever the box says. An item "Valve"
            // under "C:\Projects\Pump" with the box checked gives "C:\Projects\Pump\Valve".
            if(Wizard != null)
            {
                if (!Wizard.IsProject)
                {
                    if (m_createElementFolder.Checked)
                    {
                        m_locationText.Text = System.IO.Path.Combine(m_locationText.Text, m_newObjectControl.NewObjectName);
                    }
                }
            }
		}

		/// <summary>
		/// TextChanged fires for typing and for every programmatic assignment from the other
		/// handlers, so any name change rebuilds the location. Root "C:\Projects", name "Line1" and
		/// the project-folder box checked give "C:\Projects\Line1".
		/// </summary>
		private void OnProjectNameText(object sender, EventArgs e)
        {
            UpdateUI();

            Project project = Project.Instance;
            if (project != null && m_addToProjectRadio.Checked)
            {
                if (m_createProjectFolder.Checked)
                {
                    m_locationText.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(project.FileName), m_projectNameText.Text);
                }
                else
                {
                    m_locationText.Text = System.IO.Path.GetDirectoryName(project.FileName);
                }
               
            }
            else
            {
                if (m_createProjectFolder.Checked)
                {
                    m_locationText.Text = System.IO.Path.Combine(m_rootDirectory, m_projectNameText.Text);
                }
                else
                {
                    m_locationText.Text = m_rootDirectory;
                }
            }
            if(Wizard !=null)
            {
                if(!Wizard.IsProject)
                {
                    if(m_createElementFolder.Checked)
                    {
                        m_locationText.Text = System.IO.Path.Combine(m_locationText.Text, m_newObjectControl.NewObjectName);
                    }
                }
            }
        }

        /// <summary>
        /// KeyPress is raised before the typed character reaches the box, so TextLength and the
        /// stored name are from before this keystroke. Once a key is pressed in a non-empty box,
        /// the name stops following the new-object name until the box is emptied again.
        /// </summary>
        private void OnProjectNameText(object sender, KeyPressEventArgs e)
        {
            if (m_projectNameText.TextLength < 1)
            {
                m_isIgnoreFolderNameChange = false;
            }
            else
            {
                m_isIgnoreFolderNameChange = true;
            }
            // OnAddToProjectRadio puts this saved name back when the add radio is unchecked.
            m_previousProjectName = m_projectNameText.Text;
            UpdateUI();
        }

        /// <summary>
        /// Raised by the new-object control when the object name in the tree panel changes.
        /// </summary>
        private void OnNewObjectNameChanged(object sender, EventArgs e)
        {
            // An emptied name box turns name syncing back on before the check below.
            if (m_projectNameText.TextLength < 1)
            {
                m_isIgnoreFolderNameChange = false;
            }

            UpdateUI();

            // The object name is copied into the project name only while syncing is on and a new
            // project is being created. This assignment raises OnProjectNameText.
            if (!m_isIgnoreFolderNameChange)
            {
                if (!m_addToProjectRadio.Checked)
                {
                    m_projectNameText.Text = m_newObjectControl.NewObjectName;
                    // Kept in step so that switching from "add" back to "new project" restores the
                    // synced name.
                    m_previousProjectName = m_projectNameText.Text;
                }
            }

            // Items with a well-known place show the macro instead of a folder, and the user
            // cannot browse. The early return keeps the recomputation below from overwriting it.
            if (Wizard != null && Wizard.IsHasWellKnownPlace)
            {
                m_createElementFolder.Enabled = false;
                m_locationText.Text = "%SharedProjectItems%";
                m_locationText.Enabled = false;
                m_browseButton.Enabled = false;
                return;
            }
            else
            {
                Project project = Project.Instance;
                if (project != null && m_addToProjectRadio.Checked)
                {
                    if (m_createProjectFolder.Checked)
                    {
                        m_locationText.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(project.FileName), m_projectNameText.Text);
                    }
                    else
                    {
                        m_locationText.Text = System.IO.Path.GetDirectoryName(project.FileName);
                    }

                }
                else
                {
                    if (m_createProjectFolder.Checked)
                    {
                        m_locationText.Text = System.IO.Path.Combine(m_rootDirectory, m_projectNameText.Text);
                    }
                    else
                    {
                        m_locationText.Text = m_rootDirectory;
                    }
                }
            }
            
            // The element folder named after the object is appended for item wizards only. Object
            // "Valve" under "C:\Work\Line1" gives "C:\Work\Line1\Valve".
            if (Wizard != null)
            {
                if (!Wizard.IsProject)
                {
                    if (m_createElementFolder.Checked)
                    {
                        m_locationText.Text = System.IO.Path.Combine(m_locationText.Text, m_newObjectControl.NewObjectName);
                    }
                }
            }
        }

        /// <summary>
        /// Runs whenever the tree selection changes. It resets the name, the radios, the
        /// element-folder box and the location to fit the kind of wizard now selected, then
        /// rechecks the OK state.
        /// </summary>
        private void OnSelectedNewObjectChanged(object sender, EventArgs e)
        {
            // An empty name box means the user has no name of their own, so syncing resumes.
            if (m_projectNameText.TextLength < 1)
            {
                m_isIgnoreFolderNameChange = false;
            }

            Project project = Project.Instance;
            if (!m_isIgnoreFolderNameChange)
            {
                // For an item wizard with an open project, the name box shows the project's name
                // instead of the object's.
                if (project != null && Wizard != null && !Wizard.IsProject)
                {
                    m_projectNameText.Text = project.Name;
                }
                else
                {
                    m_projectNameText.Text = m_newObjectControl.NewObjectName;
                }
            }
            
            // Wizard is null only when nothing is selected. UpdateUI then keeps OK disabled as
            // well.
            if (Wizard == null)
            {
                m_createElementFolder.Enabled = false;

            }
            // Setting these Checked values raises the radio and element-folder handlers, which
            // recompute the location before the lines that follow here.
            if (project != null && Wizard != null && !Wizard.IsProject)
            {
                m_addToProjectRadio.Checked = true;
                if (Wizard.IsHasWellKnownPlace)
                {
                    m_createElementFolder.Enabled = false;
                    m_createElementFolder.Checked = false;
                    m_locationText.Text = "%SharedProjectItems%";
                    m_locationText.Enabled = false;
                    m_browseButton.Enabled = false;
                }
                else
                {
                    m_createElementFolder.Enabled = true;
                    m_createElementFolder.Checked = true;
                    // This overwrites whatever the handlers raised above wrote, leaving the
                    // project's own folder. OnOKButton adds the element folder itself when it
                    // builds the item path.
                    m_locationText.Text = System.IO.Path.GetDirectoryName(project.FileName);
                    m_locationText.Enabled = true;
                    m_browseButton.Enabled = true;
                }
            }
            else
            {
                if (Wizard != null && !Wizard.IsProject)
                {
                    if (Wizard.IsHasWellKnownPlace)
                    {
                        m_addToProjectRadio.Checked = true;
                        m_createElementFolder.Enabled = false;
                        m_createElementFolder.Checked = false;
                        m_locationText.Text = "%SharedProjectItems%";
                        m_locationText.Enabled = false;
                        m_browseButton.Enabled = false;
                    }
                    else
                    {
                        // Checking this radio unchecks the add radio, which runs the restore
                        // branch of OnAddToProjectRadio.
                        m_closeProjectRadio.Checked = true;
                        m_createElementFolder.Enabled = true;
                        m_createElementFolder.Checked = true;
                        m_locationText.Enabled = true;
                        m_browseButton.Enabled = true;
                    }                    
                }
            }
            // A project wizard always switches to creating a new project, rooted at the projects
            // folder.
            if (Wizard != null && Wizard.IsProject)
            {
                // The name is saved first because checking the close radio unchecks the add radio.
                // OnAddToProjectRadio's restore branch then writes this same name back, leaving it
                // unchanged.
                m_previousProjectName = m_projectNameText.Text;
                m_closeProjectRadio.Checked = true;
                if (m_createProjectFolder.Checked)
                {
                    m_locationText.Text = System.IO.Path.Combine(m_rootDirectory, m_projectNameText.Text);
                }
                else
                {
                    m_locationText.Text = m_rootDirectory;
                }
                m_locationText.Enabled = true;
                m_browseButton.Enabled = true;
            }

            UpdateUI();
        }

        /// <summary>
        /// Wired both to the OK button and to a double-click in the tree. A double-click does not
        /// close the form by itself, so only the DialogResult set here decides.
        /// </summary>
        private void OnOKButton(object sender, EventArgs e)
        {
            // With no selection there is nothing to activate. The method leaves everything as it
            // is.
            if (Wizard == null)
            {
                return;
            }

            string projectFileName;
			string itemFileName="";
			// When the location holds a path macro, the name is appended by plain concatenation
			// instead of Path.Combine. With a normal path, location "C:\Work" and name "Pump" give
			// "C:\Work\Pump.krproj".
			if (PathMacroses.IsMustProcessPathMacroses(m_locationText.Text))
			{
					// No separator is added between the location and the name here. For example,
					// "%SharedProjectItems%" and "Pump" give "%SharedProjectItems%Pump.krproj".
					projectFileName= m_locationText.Text + m_projectNameText.Text + ".krproj";
			}
			else
			{
				projectFileName= System.IO.Path.Combine(m_locationText.Text, m_projectNameText.Text + ".krproj");
			}
			
			// Only item wizards get an item file name. For project wizards it stays "", while the
			// project file name is still built and passed.
			if(!Wizard.IsProject)
			{
				if(m_createElementFolder.Checked)
				{
					if (PathMacroses.IsMustProcessPathMacroses(m_locationText.Text))
					{
						// Location "%SharedProjectItems%" and object "Valve" give
						// "%SharedProjectItems%Valve\Valve.kritem". Only the last step uses
						// Path.Combine.
						itemFileName =  System.IO.Path.Combine(m_locationText.Text + m_newObjectControl.NewObjectName,
							m_newObjectControl.NewObjectName + ".kritem");
					}
					else
					{
						// With an element folder, the item sits in a folder of its own name.
						// Location "C:\Work\Line1" and object "Valve" give
						// "C:\Work\Line1\Valve\Valve.kritem".
						itemFileName =  System.IO.Path.Combine(System.IO.Path.Combine(m_locationText.Text, m_newObjectControl.NewObjectName),
							m_newObjectControl.NewObjectName + ".kritem");
					}
				}
				else
				{
					if (PathMacroses.IsMustProcessPathMacroses(m_locationText.Text))
					{
						// The well-known-place branches of OnSelectedNewObjectChanged uncheck the
						// element box, so a macro location normally takes this branch. Location
						// "%SharedProjectItems%" and object "Valve" give
						// "%SharedProjectItems%Valve.kritem".
						itemFileName =  m_locationText.Text + m_newObjectControl.NewObjectName + ".kritem";
					}
					else
					{
						// Location "C:\Work\Line1" and object "Valve" give
						// "C:\Work\Line1\Valve.kritem".
						itemFileName =  System.IO.Path.Combine(m_locationText.Text,
							m_newObjectControl.NewObjectName + ".kritem");
					}
				}
			}
			
			try
			{
				// The flag is true for a new project, false for adding an item. Validate returns
				// false to keep the dialog open: DialogResult None overrides the OK that the OK
				// button's own DialogResult sets on click.
				if(Wizard.Validate(projectFileName, itemFileName, !IsAddToProject))
				{
					// Activate receives exactly the arguments Validate accepted.
					Wizard.Activate(projectFileName, itemFileName, !IsAddToProject);
					DialogResult = DialogResult.OK;
				}
				else
				{
					DialogResult = DialogResult.None;
				}
			}
			catch(Exception ex)
			{
				// An exception is logged and keeps the dialog open.
				Log.TraceWarning(ObjectModelLog.Trace, ex, this);
				DialogResult = DialogResult.None;
			}
        }

        /// <summary>
        /// The button also carries DialogResult.Cancel and is the form's CancelButton, so Escape
        /// ends the dialog the same way.
        /// </summary>
        private void OnCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Opens the "Project" help topic, owned by the shell's main frame.
        /// </summary>
        private void OnHelpButton(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(Shell.Instance.MainFrame, "Project");
        }
        #endregion event handlers

        #region private methods

        /// <summary>
        /// Layout, text and most control properties are read from the form's resources, keyed by
        /// each control's name. The project-folder box starts checked, which matches the field
        /// holding its previous state. OK and Cancel carry their DialogResult values and are the
        /// form's accept and cancel buttons. Both the KeyPress and TextChanged events of the name
        /// box go to the two OnProjectNameText overloads. Handlers are attached after the initial
        /// values are set, so those assignments raise no handler.
        /// </summary>
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddNewProjectForm));
			this.m_bottomPanel = new System.Windows.Forms.Panel();
			this.m_closeProjectRadio = new System.Windows.Forms.RadioButton();
			this.m_addToProjectRadio = new System.Windows.Forms.RadioButton();
			this.m_bottomLine = new System.Windows.Forms.Label();
			this.m_createProjectFolder = new System.Windows.Forms.CheckBox();
			this.m_projectNameText = new System.Windows.Forms.TextBox();
			this.m_projectNameLabel = new System.Windows.Forms.Label();
			this.m_browseButton = new System.Windows.Forms.Button();
			this.m_locationText = new System.Windows.Forms.TextBox();
			this.m_locationLabel = new System.Windows.Forms.Label();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_createElementFolder = new System.Windows.Forms.CheckBox();
			this.m_newObjectControl = new NewObjectControl();
			this.m_bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_bottomPanel
			// 
			this.m_bottomPanel.AccessibleDescription = resources.GetString("m_bottomPanel.AccessibleDescription");
			this.m_bottomPanel.AccessibleName = resources.GetString("m_bottomPanel.AccessibleName");
			this.m_bottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_bottomPanel.Anchor")));
			this.m_bottomPanel.AutoScroll = ((bool)(resources.GetObject("m_bottomPanel.AutoScroll")));
			this.m_bottomPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_bottomPanel.AutoScrollMargin")));
			this.m_bottomPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_bottomPanel.AutoScrollMinSize")));
			this.m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_bottomPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_bottomPanel.BackgroundImage")));
			this.m_bottomPanel.Controls.Add(this.m_closeProjectRadio);
			this.m_bottomPanel.Controls.Add(this.m_addToProjectRadio);
			this.m_bottomPanel.Controls.Add(this.m_bottomLine);
			this.m_bottomPanel.Controls.Add(this.m_createProjectFolder);
			this.m_bottomPanel.Controls.Add(this.m_projectNameText);
			this.m_bottomPanel.Controls.Add(this.m_projectNameLabel);
			this.m_bottomPanel.Controls.Add(this.m_browseButton);
			this.m_bottomPanel.Controls.Add(this.m_locationText);
			this.m_bottomPanel.Controls.Add(this.m_locationLabel);
			this.m_bottomPanel.Controls.Add(this.m_helpButton);
			this.m_bottomPanel.Controls.Add(this.m_cancelButton);
			this.m_bottomPanel.Controls.Add(this.m_OKButton);
			this.m_bottomPanel.Controls.Add(this.m_createElementFolder);
			this.m_bottomPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_bottomPanel.Dock")));
			this.m_bottomPanel.Enabled = ((bool)(resources.GetObject("m_bottomPanel.Enabled")));
			this.m_bottomPanel.Font = ((System.Drawing.Font)(resources.GetObject("m_bottomPanel.Font")));
			this.m_bottomPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_bottomPanel.ImeMode")));
			this.m_bottomPanel.Location = ((System.Drawing.Point)(resources.GetObject("m_bottomPanel.Location")));
			this.m_bottomPanel.Name = "m_bottomPanel";
			this.m_bottomPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_bottomPanel.RightToLeft")));
			this.m_bottomPanel.Size = ((System.Drawing.Size)(resources.GetObject("m_bottomPanel.Size")));
			this.m_bottomPanel.TabIndex = ((int)(resources.GetObject("m_bottomPanel.TabIndex")));
			this.m_bottomPanel.Text = resources.GetString("m_bottomPanel.Text");
			this.m_bottomPanel.Visible = ((bool)(resources.GetObject("m_bottomPanel.Visible")));
			// 
			// m_closeProjectRadio
			// 
			this.m_closeProjectRadio.AccessibleDescription = resources.GetString("m_closeProjectRadio.AccessibleDescription");
			this.m_closeProjectRadio.AccessibleName = resources.GetString("m_closeProjectRadio.AccessibleName");
			this.m_closeProjectRadio.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_closeProjectRadio.Anchor")));
			this.m_closeProjectRadio.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_closeProjectRadio.Appearance")));
			this.m_closeProjectRadio.BackColor = System.Drawing.SystemColors.Control;
			this.m_closeProjectRadio.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_closeProjectRadio.BackgroundImage")));
			this.m_closeProjectRadio.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_closeProjectRadio.CheckAlign")));
			this.m_closeProjectRadio.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_closeProjectRadio.Dock")));
			this.m_closeProjectRadio.Enabled = ((bool)(resources.GetObject("m_closeProjectRadio.Enabled")));
			this.m_closeProjectRadio.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_closeProjectRadio.FlatStyle")));
			this.m_closeProjectRadio.Font = ((System.Drawing.Font)(resources.GetObject("m_closeProjectRadio.Font")));
			this.m_closeProjectRadio.Image = ((System.Drawing.Image)(resources.GetObject("m_closeProjectRadio.Image")));
			this.m_closeProjectRadio.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_closeProjectRadio.ImageAlign")));
			this.m_closeProjectRadio.ImageIndex = ((int)(resources.GetObject("m_closeProjectRadio.ImageIndex")));
			this.m_closeProjectRadio.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_closeProjectRadio.ImeMode")));
			this.m_closeProjectRadio.Location = ((System.Drawing.Point)(resources.GetObject("m_closeProjectRadio.Location")));
			this.m_closeProjectRadio.Name = "m_closeProjectRadio";
			this.m_closeProjectRadio.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_closeProjectRadio.RightToLeft")));
			this.m_closeProjectRadio.Size = ((System.Drawing.Size)(resources.GetObject("m_closeProjectRadio.Size")));
			this.m_closeProjectRadio.TabIndex = ((int)(resources.GetObject("m_closeProjectRadio.TabIndex")));
			this.m_closeProjectRadio.Text = resources.GetString("m_closeProjectRadio.Text");
			this.m_closeProjectRadio.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_closeProjectRadio.TextAlign")));
			this.m_closeProjectRadio.Visible = ((bool)(resources.GetObject("m_closeProjectRadio.Visible")));
			this.m_closeProjectRadio.CheckedChanged += new System.EventHandler(this.OnCloseProjectRadio);
			// 
			// m_addToProjectRadio
			// 
			this.m_addToProjectRadio.AccessibleDescription = resources.GetString("m_addToProjectRadio.AccessibleDescription");
			this.m_addToProjectRadio.AccessibleName = resources.GetString("m_addToProjectRadio.AccessibleName");
			this.m_addToProjectRadio.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_addToProjectRadio.Anchor")));
			this.m_addToProjectRadio.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_addToProjectRadio.Appearance")));
			this.m_addToProjectRadio.BackColor = System.Drawing.SystemColors.Control;
			this.m_addToProjectRadio.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_addToProjectRadio.BackgroundImage")));
			this.m_addToProjectRadio.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_addToProjectRadio.CheckAlign")));
			this.m_addToProjectRadio.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_addToProjectRadio.Dock")));
			this.m_addToProjectRadio.Enabled = ((bool)(resources.GetObject("m_addToProjectRadio.Enabled")));
			this.m_addToProjectRadio.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_addToProjectRadio.FlatStyle")));
			this.m_addToProjectRadio.Font = ((System.Drawing.Font)(resources.GetObject("m_addToProjectRadio.Font")));
			this.m_addToProjectRadio.Image = ((System.Drawing.Image)(resources.GetObject("m_addToProjectRadio.Image")));
			this.m_addToProjectRadio.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_addToProjectRadio.ImageAlign")));
			this.m_addToProjectRadio.ImageIndex = ((int)(resources.GetObject("m_addToProjectRadio.ImageIndex")));
			this.m_addToProjectRadio.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_addToProjectRadio.ImeMode")));
			this.m_addToProjectRadio.Location = ((System.Drawing.Point)(resources.GetObject("m_addToProjectRadio.Location")));
			this.m_addToProjectRadio.Name = "m_addToProjectRadio";
			this.m_addToProjectRadio.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_addToProjectRadio.RightToLeft")));
			this.m_addToProjectRadio.Size = ((System.Drawing.Size)(resources.GetObject("m_addToProjectRadio.Size")));
			this.m_addToProjectRadio.TabIndex = ((int)(resources.GetObject("m_addToProjectRadio.TabIndex")));
			this.m_addToProjectRadio.Text = resources.GetString("m_addToProjectRadio.Text");
			this.m_addToProjectRadio.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_addToProjectRadio.TextAlign")));
			this.m_addToProjectRadio.Visible = ((bool)(resources.GetObject("m_addToProjectRadio.Visible")));
			this.m_addToProjectRadio.CheckedChanged += new System.EventHandler(this.OnAddToProjectRadio);
			// 
			// m_bottomLine
			// 
			this.m_bottomLine.AccessibleDescription = resources.GetString("m_bottomLine.AccessibleDescription");
			this.m_bottomLine.AccessibleName = resources.GetString("m_bottomLine.AccessibleName");
			this.m_bottomLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_bottomLine.Anchor")));
			this.m_bottomLine.AutoSize = ((bool)(resources.GetObject("m_bottomLine.AutoSize")));
			this.m_bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_bottomLine.Dock")));
			this.m_bottomLine.Enabled = ((bool)(resources.GetObject("m_bottomLine.Enabled")));
			this.m_bottomLine.Font = ((System.Drawing.Font)(resources.GetObject("m_bottomLine.Font")));
			this.m_bottomLine.Image = ((System.Drawing.Image)(resources.GetObject("m_bottomLine.Image")));
			this.m_bottomLine.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_bottomLine.ImageAlign")));
			this.m_bottomLine.ImageIndex = ((int)(resources.GetObject("m_bottomLine.ImageIndex")));
			this.m_bottomLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_bottomLine.ImeMode")));
			this.m_bottomLine.Location = ((System.Drawing.Point)(resources.GetObject("m_bottomLine.Location")));
			this.m_bottomLine.Name = "m_bottomLine";
			this.m_bottomLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_bottomLine.RightToLeft")));
			this.m_bottomLine.Size = ((System.Drawing.Size)(resources.GetObject("m_bottomLine.Size")));
			this.m_bottomLine.TabIndex = ((int)(resources.GetObject("m_bottomLine.TabIndex")));
			this.m_bottomLine.Text = resources.GetString("m_bottomLine.Text");
			this.m_bottomLine.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_bottomLine.TextAlign")));
			this.m_bottomLine.Visible = ((bool)(resources.GetObject("m_bottomLine.Visible")));
			// 
			// m_createProjectFolder
			// 
			this.m_createProjectFolder.AccessibleDescription = resources.GetString("m_createProjectFolder.AccessibleDescription");
			this.m_createProjectFolder.AccessibleName = resources.GetString("m_createProjectFolder.AccessibleName");
			this.m_createProjectFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_createProjectFolder.Anchor")));
			this.m_createProjectFolder.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_createProjectFolder.Appearance")));
			this.m_createProjectFolder.BackColor = System.Drawing.SystemColors.Control;
			this.m_createProjectFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_createProjectFolder.BackgroundImage")));
			this.m_createProjectFolder.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_createProjectFolder.CheckAlign")));
			this.m_createProjectFolder.Checked = true;
			this.m_createProjectFolder.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_createProjectFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_createProjectFolder.Dock")));
			this.m_createProjectFolder.Enabled = ((bool)(resources.GetObject("m_createProjectFolder.Enabled")));
			this.m_createProjectFolder.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_createProjectFolder.FlatStyle")));
			this.m_createProjectFolder.Font = ((System.Drawing.Font)(resources.GetObject("m_createProjectFolder.Font")));
			this.m_createProjectFolder.Image = ((System.Drawing.Image)(resources.GetObject("m_createProjectFolder.Image")));
			this.m_createProjectFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_createProjectFolder.ImageAlign")));
			this.m_createProjectFolder.ImageIndex = ((int)(resources.GetObject("m_createProjectFolder.ImageIndex")));
			this.m_createProjectFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_createProjectFolder.ImeMode")));
			this.m_createProjectFolder.Location = ((System.Drawing.Point)(resources.GetObject("m_createProjectFolder.Location")));
			this.m_createProjectFolder.Name = "m_createProjectFolder";
			this.m_createProjectFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_createProjectFolder.RightToLeft")));
			this.m_createProjectFolder.Size = ((System.Drawing.Size)(resources.GetObject("m_createProjectFolder.Size")));
			this.m_createProjectFolder.TabIndex = ((int)(resources.GetObject("m_createProjectFolder.TabIndex")));
			this.m_createProjectFolder.Text = resources.GetString("m_createProjectFolder.Text");
			this.m_createProjectFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_createProjectFolder.TextAlign")));
			this.m_createProjectFolder.Visible = ((bool)(resources.GetObject("m_createProjectFolder.Visible")));
			this.m_createProjectFolder.CheckedChanged += new System.EventHandler(this.OnCreateProjectFolder);
			// 
			// m_projectNameText
			// 
			this.m_projectNameText.AccessibleDescription = resources.GetString("m_projectNameText.AccessibleDescription");
			this.m_projectNameText.AccessibleName = resources.GetString("m_projectNameText.AccessibleName");
			this.m_projectNameText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_projectNameText.Anchor")));
			this.m_projectNameText.AutoSize = ((bool)(resources.GetObject("m_projectNameText.AutoSize")));
			this.m_projectNameText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_projectNameText.BackgroundImage")));
			this.m_projectNameText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_projectNameText.Dock")));
			this.m_projectNameText.Enabled = ((bool)(resources.GetObject("m_projectNameText.Enabled")));
			this.m_projectNameText.Font = ((System.Drawing.Font)(resources.GetObject("m_projectNameText.Font")));
			this.m_projectNameText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_projectNameText.ImeMode")));
			this.m_projectNameText.Location = ((System.Drawing.Point)(resources.GetObject("m_projectNameText.Location")));
			this.m_projectNameText.MaxLength = ((int)(resources.GetObject("m_projectNameText.MaxLength")));
			this.m_projectNameText.Multiline = ((bool)(resources.GetObject("m_projectNameText.Multiline")));
			this.m_projectNameText.Name = "m_projectNameText";
			this.m_projectNameText.PasswordChar = ((char)(resources.GetObject("m_projectNameText.PasswordChar")));
			this.m_projectNameText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_projectNameText.RightToLeft")));
			this.m_projectNameText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_projectNameText.ScrollBars")));
			this.m_projectNameText.Size = ((System.Drawing.Size)(resources.GetObject("m_projectNameText.Size")));
			this.m_projectNameText.TabIndex = ((int)(resources.GetObject("m_projectNameText.TabIndex")));
			this.m_projectNameText.Text = resources.GetString("m_projectNameText.Text");
			this.m_projectNameText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_projectNameText.TextAlign")));
			this.m_projectNameText.Visible = ((bool)(resources.GetObject("m_projectNameText.Visible")));
			this.m_projectNameText.WordWrap = ((bool)(resources.GetObject("m_projectNameText.WordWrap")));
			this.m_projectNameText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnProjectNameText);
			this.m_projectNameText.TextChanged += new System.EventHandler(this.OnProjectNameText);
			// 
			// m_projectNameLabel
			// 
			this.m_projectNameLabel.AccessibleDescription = resources.GetString("m_projectNameLabel.AccessibleDescription");
			this.m_projectNameLabel.AccessibleName = resources.GetString("m_projectNameLabel.AccessibleName");
			this.m_projectNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_projectNameLabel.Anchor")));
			this.m_projectNameLabel.AutoSize = ((bool)(resources.GetObject("m_projectNameLabel.AutoSize")));
			this.m_projectNameLabel.BackColor = System.Drawing.SystemColors.Control;
			this.m_projectNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_projectNameLabel.Dock")));
			this.m_projectNameLabel.Enabled = ((bool)(resources.GetObject("m_projectNameLabel.Enabled")));
			this.m_projectNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_projectNameLabel.Font")));
			this.m_projectNameLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_projectNameLabel.Image")));
			this.m_projectNameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_projectNameLabel.ImageAlign")));
			this.m_projectNameLabel.ImageIndex = ((int)(resources.GetObject("m_projectNameLabel.ImageIndex")));
			this.m_projectNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_projectNameLabel.ImeMode")));
			this.m_projectNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_projectNameLabel.Location")));
			this.m_projectNameLabel.Name = "m_projectNameLabel";
			this.m_projectNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_projectNameLabel.RightToLeft")));
			this.m_projectNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_projectNameLabel.Size")));
			this.m_projectNameLabel.TabIndex = ((int)(resources.GetObject("m_projectNameLabel.TabIndex")));
			this.m_projectNameLabel.Text = resources.GetString("m_projectNameLabel.Text");
			this.m_projectNameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_projectNameLabel.TextAlign")));
			this.m_projectNameLabel.Visible = ((bool)(resources.GetObject("m_projectNameLabel.Visible")));
			// 
			// m_browseButton
			// 
			this.m_browseButton.AccessibleDescription = resources.GetString("m_browseButton.AccessibleDescription");
			this.m_browseButton.AccessibleName = resources.GetString("m_browseButton.AccessibleName");
			this.m_browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_browseButton.Anchor")));
			this.m_browseButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_browseButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_browseButton.BackgroundImage")));
			this.m_browseButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_browseButton.Dock")));
			this.m_browseButton.Enabled = ((bool)(resources.GetObject("m_browseButton.Enabled")));
			this.m_browseButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_browseButton.FlatStyle")));
			this.m_browseButton.Font = ((System.Drawing.Font)(resources.GetObject("m_browseButton.Font")));
			this.m_browseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_browseButton.Image")));
			this.m_browseButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_browseButton.ImageAlign")));
			this.m_browseButton.ImageIndex = ((int)(resources.GetObject("m_browseButton.ImageIndex")));
			this.m_browseButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_browseButton.ImeMode")));
			this.m_browseButton.Location = ((System.Drawing.Point)(resources.GetObject("m_browseButton.Location")));
			this.m_browseButton.Name = "m_browseButton";
			this.m_browseButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_browseButton.RightToLeft")));
			this.m_browseButton.Size = ((System.Drawing.Size)(resources.GetObject("m_browseButton.Size")));
			this.m_browseButton.TabIndex = ((int)(resources.GetObject("m_browseButton.TabIndex")));
			this.m_browseButton.Text = resources.GetString("m_browseButton.Text");
			this.m_browseButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_browseButton.TextAlign")));
			this.m_browseButton.Visible = ((bool)(resources.GetObject("m_browseButton.Visible")));
			this.m_browseButton.Click += new System.EventHandler(this.OnBrowseButton);
			// 
			// m_locationText
			// 
			this.m_locationText.AccessibleDescription = resources.GetString("m_locationText.AccessibleDescription");
			this.m_locationText.AccessibleName = resources.GetString("m_locationText.AccessibleName");
			this.m_locationText.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_locationText.Anchor")));
			this.m_locationText.AutoSize = ((bool)(resources.GetObject("m_locationText.AutoSize")));
			this.m_locationText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_locationText.BackgroundImage")));
			this.m_locationText.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_locationText.Dock")));
			this.m_locationText.Enabled = ((bool)(resources.GetObject("m_locationText.Enabled")));
			this.m_locationText.Font = ((System.Drawing.Font)(resources.GetObject("m_locationText.Font")));
			this.m_locationText.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_locationText.ImeMode")));
			this.m_locationText.Location = ((System.Drawing.Point)(resources.GetObject("m_locationText.Location")));
			this.m_locationText.MaxLength = ((int)(resources.GetObject("m_locationText.MaxLength")));
			this.m_locationText.Multiline = ((bool)(resources.GetObject("m_locationText.Multiline")));
			this.m_locationText.Name = "m_locationText";
			this.m_locationText.PasswordChar = ((char)(resources.GetObject("m_locationText.PasswordChar")));
			this.m_locationText.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_locationText.RightToLeft")));
			this.m_locationText.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_locationText.ScrollBars")));
			this.m_locationText.Size = ((System.Drawing.Size)(resources.GetObject("m_locationText.Size")));
			this.m_locationText.TabIndex = ((int)(resources.GetObject("m_locationText.TabIndex")));
			this.m_locationText.Text = resources.GetString("m_locationText.Text");
			this.m_locationText.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_locationText.TextAlign")));
			this.m_locationText.Visible = ((bool)(resources.GetObject("m_locationText.Visible")));
			this.m_locationText.WordWrap = ((bool)(resources.GetObject("m_locationText.WordWrap")));
			// 
			// m_locationLabel
			// 
			this.m_locationLabel.AccessibleDescription = resources.GetString("m_locationLabel.AccessibleDescription");
			this.m_locationLabel.AccessibleName = resources.GetString("m_locationLabel.AccessibleName");
			this.m_locationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_locationLabel.Anchor")));
			this.m_locationLabel.AutoSize = ((bool)(resources.GetObject("m_locationLabel.AutoSize")));
			this.m_locationLabel.BackColor = System.Drawing.SystemColors.Control;
			this.m_locationLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_locationLabel.Dock")));
			this.m_locationLabel.Enabled = ((bool)(resources.GetObject("m_locationLabel.Enabled")));
			this.m_locationLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_locationLabel.Font")));
			this.m_locationLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_locationLabel.Image")));
			this.m_locationLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_locationLabel.ImageAlign")));
			this.m_locationLabel.ImageIndex = ((int)(resources.GetObject("m_locationLabel.ImageIndex")));
			this.m_locationLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_locationLabel.ImeMode")));
			this.m_locationLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_locationLabel.Location")));
			this.m_locationLabel.Name = "m_locationLabel";
			this.m_locationLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_locationLabel.RightToLeft")));
			this.m_locationLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_locationLabel.Size")));
			this.m_locationLabel.TabIndex = ((int)(resources.GetObject("m_locationLabel.TabIndex")));
			this.m_locationLabel.Text = resources.GetString("m_locationLabel.Text");
			this.m_locationLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_locationLabel.TextAlign")));
			this.m_locationLabel.Visible = ((bool)(resources.GetObject("m_locationLabel.Visible")));
			// 
			// m_helpButton
			// 
			this.m_helpButton.AccessibleDescription = resources.GetString("m_helpButton.AccessibleDescription");
			this.m_helpButton.AccessibleName = resources.GetString("m_helpButton.AccessibleName");
			this.m_helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_helpButton.Anchor")));
			this.m_helpButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_helpButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_helpButton.BackgroundImage")));
			this.m_helpButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_helpButton.Dock")));
			this.m_helpButton.Enabled = ((bool)(resources.GetObject("m_helpButton.Enabled")));
			this.m_helpButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_helpButton.FlatStyle")));
			this.m_helpButton.Font = ((System.Drawing.Font)(resources.GetObject("m_helpButton.Font")));
			this.m_helpButton.Image = ((System.Drawing.Image)(resources.GetObject("m_helpButton.Image")));
			this.m_helpButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_helpButton.ImageAlign")));
			this.m_helpButton.ImageIndex = ((int)(resources.GetObject("m_helpButton.ImageIndex")));
			this.m_helpButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_helpButton.ImeMode")));
			this.m_helpButton.Location = ((System.Drawing.Point)(resources.GetObject("m_helpButton.Location")));
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_helpButton.RightToLeft")));
			this.m_helpButton.Size = ((System.Drawing.Size)(resources.GetObject("m_helpButton.Size")));
			this.m_helpButton.TabIndex = ((int)(resources.GetObject("m_helpButton.TabIndex")));
			this.m_helpButton.Text = resources.GetString("m_helpButton.Text");
			this.m_helpButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_helpButton.TextAlign")));
			this.m_helpButton.Visible = ((bool)(resources.GetObject("m_helpButton.Visible")));
			this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = resources.GetString("m_cancelButton.AccessibleDescription");
			this.m_cancelButton.AccessibleName = resources.GetString("m_cancelButton.AccessibleName");
			this.m_cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_cancelButton.Anchor")));
			this.m_cancelButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.BackgroundImage")));
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_cancelButton.Dock")));
			this.m_cancelButton.Enabled = ((bool)(resources.GetObject("m_cancelButton.Enabled")));
			this.m_cancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_cancelButton.FlatStyle")));
			this.m_cancelButton.Font = ((System.Drawing.Font)(resources.GetObject("m_cancelButton.Font")));
			this.m_cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.Image")));
			this.m_cancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.ImageAlign")));
			this.m_cancelButton.ImageIndex = ((int)(resources.GetObject("m_cancelButton.ImageIndex")));
			this.m_cancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_cancelButton.ImeMode")));
			this.m_cancelButton.Location = ((System.Drawing.Point)(resources.GetObject("m_cancelButton.Location")));
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_cancelButton.RightToLeft")));
			this.m_cancelButton.Size = ((System.Drawing.Size)(resources.GetObject("m_cancelButton.Size")));
			this.m_cancelButton.TabIndex = ((int)(resources.GetObject("m_cancelButton.TabIndex")));
			this.m_cancelButton.Text = resources.GetString("m_cancelButton.Text");
			this.m_cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.TextAlign")));
			this.m_cancelButton.Visible = ((bool)(resources.GetObject("m_cancelButton.Visible")));
			this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButton);
			// 
			// m_OKButton
			// 
			this.m_OKButton.AccessibleDescription = resources.GetString("m_OKButton.AccessibleDescription");
			this.m_OKButton.AccessibleName = resources.GetString("m_OKButton.AccessibleName");
			this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_OKButton.Anchor")));
			this.m_OKButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_OKButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_OKButton.BackgroundImage")));
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_OKButton.Dock")));
			this.m_OKButton.Enabled = ((bool)(resources.GetObject("m_OKButton.Enabled")));
			this.m_OKButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_OKButton.FlatStyle")));
			this.m_OKButton.Font = ((System.Drawing.Font)(resources.GetObject("m_OKButton.Font")));
			this.m_OKButton.Image = ((System.Drawing.Image)(resources.GetObject("m_OKButton.Image")));
			this.m_OKButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_OKButton.ImageAlign")));
			this.m_OKButton.ImageIndex = ((int)(resources.GetObject("m_OKButton.ImageIndex")));
			this.m_OKButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_OKButton.ImeMode")));
			this.m_OKButton.Location = ((System.Drawing.Point)(resources.GetObject("m_OKButton.Location")));
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_OKButton.RightToLeft")));
			this.m_OKButton.Size = ((System.Drawing.Size)(resources.GetObject("m_OKButton.Size")));
			this.m_OKButton.TabIndex = ((int)(resources.GetObject("m_OKButton.TabIndex")));
			this.m_OKButton.Text = resources.GetString("m_OKButton.Text");
			this.m_OKButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_OKButton.TextAlign")));
			this.m_OKButton.Visible = ((bool)(resources.GetObject("m_OKButton.Visible")));
			this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
			// 
			// m_createElementFolder
			// 
			this.m_createElementFolder.AccessibleDescription = resources.GetString("m_createElementFolder.AccessibleDescription");
			this.m_createElementFolder.AccessibleName = resources.GetString("m_createElementFolder.AccessibleName");
			this.m_createElementFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_createElementFolder.Anchor")));
			this.m_createElementFolder.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_createElementFolder.Appearance")));
			this.m_createElementFolder.BackColor = System.Drawing.SystemColors.Control;
			this.m_createElementFolder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_createElementFolder.BackgroundImage")));
			this.m_createElementFolder.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_createElementFolder.CheckAlign")));
			this.m_createElementFolder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_createElementFolder.Dock")));
			this.m_createElementFolder.Enabled = ((bool)(resources.GetObject("m_createElementFolder.Enabled")));
			this.m_createElementFolder.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_createElementFolder.FlatStyle")));
			this.m_createElementFolder.Font = ((System.Drawing.Font)(resources.GetObject("m_createElementFolder.Font")));
			this.m_createElementFolder.Image = ((System.Drawing.Image)(resources.GetObject("m_createElementFolder.Image")));
			this.m_createElementFolder.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_createElementFolder.ImageAlign")));
			this.m_createElementFolder.ImageIndex = ((int)(resources.GetObject("m_createElementFolder.ImageIndex")));
			this.m_createElementFolder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_createElementFolder.ImeMode")));
			this.m_createElementFolder.Location = ((System.Drawing.Point)(resources.GetObject("m_createElementFolder.Location")));
			this.m_createElementFolder.Name = "m_createElementFolder";
			this.m_createElementFolder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_createElementFolder.RightToLeft")));
			this.m_createElementFolder.Size = ((System.Drawing.Size)(resources.GetObject("m_createElementFolder.Size")));
			this.m_createElementFolder.TabIndex = ((int)(resources.GetObject("m_createElementFolder.TabIndex")));
			this.m_createElementFolder.Text = resources.GetString("m_createElementFolder.Text");
			this.m_createElementFolder.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_createElementFolder.TextAlign")));
			this.m_createElementFolder.Visible = ((bool)(resources.GetObject("m_createElementFolder.Visible")));
			this.m_createElementFolder.CheckedChanged += new System.EventHandler(this.OnCreateElementFolder);
			// 
			// m_newObjectControl
			// 
			this.m_newObjectControl.AccessibleDescription = resources.GetString("m_newObjectControl.AccessibleDescription");
			this.m_newObjectControl.AccessibleName = resources.GetString("m_newObjectControl.AccessibleName");
			this.m_newObjectControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_newObjectControl.Anchor")));
			this.m_newObjectControl.AutoScroll = ((bool)(resources.GetObject("m_newObjectControl.AutoScroll")));
			this.m_newObjectControl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_newObjectControl.AutoScrollMargin")));
			this.m_newObjectControl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_newObjectControl.AutoScrollMinSize")));
			this.m_newObjectControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_newObjectControl.BackgroundImage")));
			this.m_newObjectControl.CollectionToProbeName = null;
			this.m_newObjectControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_newObjectControl.Dock")));
			this.m_newObjectControl.DockPadding.All = 7;
			this.m_newObjectControl.Enabled = ((bool)(resources.GetObject("m_newObjectControl.Enabled")));
			this.m_newObjectControl.EnabledName = true;
			this.m_newObjectControl.Font = ((System.Drawing.Font)(resources.GetObject("m_newObjectControl.Font")));
			this.m_newObjectControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_newObjectControl.ImeMode")));
			this.m_newObjectControl.IsIgnoreTextChanged = false;
			this.m_newObjectControl.Location = ((System.Drawing.Point)(resources.GetObject("m_newObjectControl.Location")));
			this.m_newObjectControl.Name = "m_newObjectControl";
			this.m_newObjectControl.NewObjectName = "";
			this.m_newObjectControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_newObjectControl.RightToLeft")));
			this.m_newObjectControl.SelectedNewObject = null;
			this.m_newObjectControl.Size = ((System.Drawing.Size)(resources.GetObject("m_newObjectControl.Size")));
			this.m_newObjectControl.TabIndex = ((int)(resources.GetObject("m_newObjectControl.TabIndex")));
			this.m_newObjectControl.Visible = ((bool)(resources.GetObject("m_newObjectControl.Visible")));
			// 
			// AddNewProjectForm
			// 
			this.AcceptButton = this.m_OKButton;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.m_cancelButton;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_newObjectControl);
			this.Controls.Add(this.m_bottomPanel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "AddNewProjectForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.m_bottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

        /// <summary>
        /// Asks the new-object control to select the tree element for this category. The control
        /// does the matching.
        /// </summary>
        public void SelectWizard(string wizardCategory)
        {
            m_newObjectControl.SelectTreeElement(wizardCategory);
        }

        private void UpdateUI()
        {
            // Setting Checked or Enabled below raises CheckedChanged handlers that call UpdateUI
            // again. This flag stops that recursion, and the finally block clears it even if a
            // step throws.
            if (m_isInUpdateUI)
                return;
            try
            {
                m_isInUpdateUI = true;
                // Whether a project is open is read again on every call, so the states follow the
                // current project.
                Project project = Project.Instance;
                // Item wizards can choose between the two radios only if a project is open and the
                // item has no well-known place. A well-known place forces "add to project".
                if (Wizard != null && !Wizard.IsProject)
                {
                    if (project == null || Wizard.IsHasWellKnownPlace)
                    {
                        m_addToProjectRadio.Enabled = false;
                        m_closeProjectRadio.Enabled = false;
                        if (Wizard.IsHasWellKnownPlace)
                        {
                            // Checking the add radio raises OnAddToProjectRadio. Its own UpdateUI
                            // call returns at once because of the guard.
                            m_addToProjectRadio.Checked = true;
                            m_closeProjectRadio.Checked = false;
                        }
                    }
                    else
                    {
                        m_addToProjectRadio.Enabled = true;
                        m_closeProjectRadio.Enabled = true;
                    }

                    // The object name in the tree panel is editable only for item wizards. A
                    // project wizard takes its name from the project name box instead.
                    m_newObjectControl.EnabledName = true;
                }
                else
                {
                    // A project wizard cannot be added to an open project, so the choice is
                    // locked.
                    if (project != null && Wizard != null && Wizard.IsProject)
                    {
                        m_addToProjectRadio.Enabled = false;
                        m_closeProjectRadio.Enabled = false;
                    }
                    // This branch also runs when nothing is selected, which hides the object name
                    // field.
                    m_newObjectControl.EnabledName = false;
                }

                // While adding to a project, the name and project folder come from the open
                // project and cannot be edited.
                if (m_addToProjectRadio.Checked)
                {
                    m_projectNameText.Enabled = false;
                    m_createProjectFolder.Enabled = false;
                }
                else
                {
                    m_projectNameText.Enabled = true;
                    m_createProjectFolder.Enabled = true;
                }

                // OK stays disabled until a wizard is selected, every enabled name field is filled
                // and a location is given. It also stays disabled for a well-known-place item
                // while no project is open, and for a project wizard while "add to project" is
                // checked over an open project. && binds tighter than ||, so each of those two
                // cases is a group of its own.
                if (m_newObjectControl.SelectedNewObject == null ||
                    m_newObjectControl.EnabledName && m_newObjectControl.NewObjectName.Length == 0 ||
                    m_projectNameText.Enabled && m_projectNameText.Text.Length == 0 ||
                    m_locationText.Text.Length == 0 ||
                    (project == null && Wizard != null &&
                     Wizard.IsHasWellKnownPlace
                     || project != null && Wizard != null &&
                     Wizard.IsProject && m_addToProjectRadio.Checked))
                {
                    // Example: a project wizard selected, an open project and the add radio
                    // checked disables OK, even with every field filled.
                    m_OKButton.Enabled = false;
                }
                else
                {
                    m_OKButton.Enabled = true;
                }
            }
            finally
            {
                m_isInUpdateUI = false;
            }
        }

		#endregion private methods

		#region private fields

        private readonly Container components = null;

        private System.Windows.Forms.Panel m_bottomPanel;
		/// <summary>
		/// Holds the wizard tree and the new object's name. Its selection decides the Wizard
		/// property.
		/// </summary>
		private NewObjectControl m_newObjectControl;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_cancelButton;

		private System.Windows.Forms.Button m_helpButton;
        /// <summary>
        /// Shows the target folder or a path macro. OnOKButton builds the file names from its text.
        /// </summary>
        private System.Windows.Forms.TextBox m_locationText;
        private System.Windows.Forms.Button m_browseButton;
		private System.Windows.Forms.Label m_locationLabel;
        private System.Windows.Forms.Label m_projectNameLabel;
        private System.Windows.Forms.TextBox m_projectNameText;
		private System.Windows.Forms.Label m_bottomLine;
        private System.Windows.Forms.RadioButton m_addToProjectRadio;
        private System.Windows.Forms.RadioButton m_closeProjectRadio;
        private System.Windows.Forms.CheckBox m_createProjectFolder;
        private System.Windows.Forms.CheckBox m_createElementFolder;

        /// <summary>
        /// The name restored when the add radio is unchecked. It is written by the key handler, by
        /// name syncing and when a project wizard is selected. If it is null or empty, it falls
        /// back to the object name.
        /// </summary>
        private string m_previousProjectName;
        /// <summary>
        /// Starts true, matching the project-folder box, which the designer creates checked.
        /// </summary>
        private bool m_previousCreateFolder = true;
        /// <summary>
        /// The projects folder from the global folder settings, read once when the form is created.
        /// It is the base for new-project locations until Browse replaces it.
        /// </summary>
        private string m_rootDirectory = ((Settings.FoldersGlobalConfigurationItem)GlobalConfiguration.GetItem(typeof(Settings.FoldersGlobalConfigurationItem))).ProjectsFolder;
        /// <summary>
        /// True while the user's own project name must not be replaced by the new-object name.
        /// </summary>
        private bool m_isIgnoreFolderNameChange;
        /// <summary>
        /// True only while UpdateUI is running. It breaks the cycle of UpdateUI calls raised
        /// through CheckedChanged handlers.
        /// </summary>
        private bool m_isInUpdateUI;

        #endregion
    }
}

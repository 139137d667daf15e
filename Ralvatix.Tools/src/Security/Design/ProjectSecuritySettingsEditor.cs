/*
 * Shows a modal property-sheet dialog for editing a project's security settings, with one sheet
 * per aspect (users, roles, role groups, import/export). Both Show methods build the dialog and an
 * icon list, create sheet editors over state objects that wrap the same settings instance, and
 * block until the dialog closes. The editors stay in fields after the dialog is disposed, so
 * IsDirty can be read once ShowDialog returns. When the import/export sheet signals a change, the
 * other sheets reload their lists.
 */
namespace Ralvatix.Tools.Security.Design
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Ralvatix.Tools.Resources;
    using Ralvatix.Tools.Security.Design.State;
    using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
    using Ralvatix.Tools.Utilities;

    #endregion Using Directives

    public class ProjectSecuritySettingsEditor : IDisposable
    {
        #region Fields
        /// <summary>
        /// Each editor field is null until a Show method creates it, and each Show call replaces
        /// the editors it builds.
        /// </summary>
        private UsersCollectionEditor projectUsersEditor;
        private SecurityCollectionEditor projectRolesEditor;
        private SecurityCollectionEditor pojectRolesGroupsEditor;
        private ImportExportSecurityCollectionEditor projectSecuritySettingsImportExportEditor;

        private readonly ProjectSecuritySettings m_settings;
        /// <summary>
        /// Only ShowEditor passes this flag to its dialog; ShowEditorRuntime always builds a dialog
        /// with false.
        /// </summary>
        private readonly bool m_isReadOnly;

        /// <summary>
        /// Passed only to the import/export editor and not checked for null.
        /// </summary>
        private readonly string m_workingDirectory;

        #endregion Fields

        #region Ctor's and Init's

        public ProjectSecuritySettingsEditor(ProjectSecuritySettings settings, bool isReadOnly, string workingDirectory)
        {
            // Only settings is checked; the other arguments are stored as given.
            Constraints.CheckNotNull(settings, "settings");

            m_settings = settings;
            m_isReadOnly = isReadOnly;
            m_workingDirectory = workingDirectory;
        }

        #endregion Ctor's and Init's

        #region Properties

        public ProjectSecuritySettings SecuritySettings
        {
            get
            {
                return m_settings;
            }
        } 

        /// <summary>
        /// Editors that were never created count as clean, so this is false before any Show call,
        /// and after ShowEditorRuntime only the users and roles sheets are checked.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (projectUsersEditor != null && projectUsersEditor.IsDirty)
                {
                    return true;
                }
                if (pojectRolesGroupsEditor != null && pojectRolesGroupsEditor.IsDirty)
                {
                    return true;
                }
                if (projectRolesEditor != null && projectRolesEditor.IsDirty)
                {
                    return true;
                }
                if (projectSecuritySettingsImportExportEditor != null && projectSecuritySettingsImportExportEditor.IsDirty)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion Properties

        #region Functionality

        public DialogResult ShowEditorRuntime()
        {
            using (PropertySheetsDialog dlg = new PropertySheetsDialog(false))
            using (ImageList imageList = new ImageList())
            {
                dlg.Text = Strings.SecuritySettings;

                // The order of the Add calls sets the icon indices used as the third argument when
                // sheets are added: users is 0 and roles is 1.
                imageList.ColorDepth = ColorDepth.Depth24Bit;
                imageList.ImageSize = new Size(16, 16);
                imageList.Images.Add(LR.GetIcon("ProjectUsers.ico"));
                imageList.Images.Add(LR.GetIcon("roles.ico"));

                dlg.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;

                // The runtime variant builds only the users and roles sheets and passes false to
                // these editors and to the roles state, which ShowEditor does not do.
                projectUsersEditor = new UsersCollectionEditor(new ProjectUsersEditorState(this.m_settings), false);
                dlg.PropertySheetContainerControl.PropertySheets.Add(projectUsersEditor, Strings.Users, 0);

                projectRolesEditor = new SecurityCollectionEditor(new ProjectRolesEditorState(this.m_settings, false), false);
                dlg.PropertySheetContainerControl.PropertySheets.Add(projectRolesEditor, Strings.Roles, 1);

                dlg.Width = 500;
                // ShowDialog blocks until the dialog closes. The using blocks then dispose the
                // dialog and image list, but the editor fields keep their references.
                return dlg.ShowDialog();
            }
        }

        public DialogResult ShowEditor()
        {
            using (PropertySheetsDialog dlg = new PropertySheetsDialog(this.m_isReadOnly))
            using (ImageList imageList = new ImageList())
            {
                dlg.Text = Strings.SecuritySettings;

                imageList.ColorDepth = ColorDepth.Depth24Bit;
                imageList.ImageSize = new Size(16, 16);
                imageList.Images.Add(LR.GetIcon("ProjectUsers.ico"));
                imageList.Images.Add(LR.GetIcon("roles.ico"));
                // Icon indices continue here: role groups is 2 and import/export is 3, matching
                // the sheets added below.
                imageList.Images.Add(LR.GetIcon("RolesGroup.ico"));
                imageList.Images.Add(LR.GetIcon("ImportExportUsers.ico"));

                dlg.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;

                this.projectUsersEditor = new UsersCollectionEditor(new ProjectUsersEditorState(this.m_settings));
                dlg.PropertySheetContainerControl.PropertySheets.Add(this.projectUsersEditor, Strings.Users, 0);

                this.projectRolesEditor = new SecurityCollectionEditor(new ProjectRolesEditorState(this.m_settings));
                dlg.PropertySheetContainerControl.PropertySheets.Add(this.projectRolesEditor, Strings.Roles, 1);

                this.pojectRolesGroupsEditor = new SecurityCollectionEditor(new ProjectRolesGroupsEditorState(this.m_settings));
                dlg.PropertySheetContainerControl.PropertySheets.Add(this.pojectRolesGroupsEditor, Strings.RolesGroup, 2);

                this.projectSecuritySettingsImportExportEditor = new ImportExportSecurityCollectionEditor(new ProjectSecuritySettingsImportExportEditorState(this.m_settings), m_workingDirectory);
                dlg.PropertySheetContainerControl.PropertySheets.Add(this.projectSecuritySettingsImportExportEditor, Strings.ImportExportSecurityCollection, 3);
                // A fresh import/export editor is created on each call, so the handler is attached
                // once per dialog.
                this.projectSecuritySettingsImportExportEditor.ReInitSettringsLists += this.ReInitSettingsLists;

                dlg.Width = 800;
                return dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Reloads the other three sheets after an import/export change. All three editors exist
        /// here because only ShowEditor attaches this handler, and it does so after creating them.
        /// </summary>
        private void ReInitSettingsLists(object sender, EventArgs eventArgs)
        {
            this.projectUsersEditor.ReInitDataLists();
            this.projectRolesEditor.ReInitDataLists();
            this.pojectRolesGroupsEditor.ReInitDataLists();
        }

        #endregion Functionality

        /// <summary>
        /// Neither the editors nor the settings are disposed here. The dialog and image list are
        /// already disposed by the Show methods.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}

/*
 * Tree-node controllers for the project, its desktop manager and each desktop. Each one maps its
 * model item to a displayed name, an icon and a set of verbs. IsVerbEnabledImpl decides which
 * verbs are available, and DoVerbImpl runs the chosen one. ProjectViewController reads the
 * project's IProtectionService to pick its icon and to gate the password verbs; it subscribes to
 * that service in Initialize and unsubscribes in Dispose. DesktopManagerViewController supplies
 * the desktop collection as child items and creates new desktops after name validation, while
 * DesktopViewController renames, deletes, verifies and opens a single desktop.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.ObjectModel.ProjectManaging;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.ViewControllers
{
    #region ProjectViewController

    /// <summary>
    /// Controller for the project root node. Name reads Project.Instance, while the verb checks
    /// cast ModelItem to Project, so those checks assume ModelItem is the project.
    /// </summary>
    public class ProjectViewController : ViewController
    {
        /// <summary>
        /// Icon indices filled in InitializePrototype; SmallIconIndex picks one of the three
        /// according to the protection state.
        /// </summary>
        private int m_ProjectSmallIconIndex;
        private int m_ProtectProjectSmallIconIndex;
        private int m_UnlockProtectProjectSmallIconIndex;

        /// <summary>
        /// Verb identifiers that IsVerbEnabledImpl and DoVerbImpl compare against; each is also
        /// registered as a task verb in InitializePrototype.
        /// </summary>
        public static readonly Guid AddExistingItemVerbId = new Guid("{EE53B0E6-C730-47B0-92D1-0D2787A85B20}");
        public static readonly Guid AddSharedLibraryItemVerbId = new Guid("{897892F7-FC6C-4006-8ED7-569E05A5C725}");
        public static readonly Guid LockVerbId = new Guid("{3EC2841A-5A38-4127-9349-8E2062168C5D}");
        public static readonly Guid UnlockVerbId = new Guid("{FC3B7D7F-C44C-4a4b-9065-BB48E96F5B31}");
        public static readonly Guid RevertUnlockVerbId = new Guid("{08AFFEBA-9A81-4042-9E68-72075B951145}");
        public static readonly Guid ChangePasswordVerbId = new Guid("{5EB41053-0193-476d-8688-ACB09E48AA21}");
        public static readonly Guid SecurityEditVerbId = new Guid("{6D626F8C-B68B-4270-A34E-48E36B3FDA8C}");
        public static readonly Guid LicensedParamsViewerVerbId = new Guid("{2BDA94FA-4D6F-4f03-9D24-5EAADC56B905}");

        public override int SmallIconIndex
        {
            get
            {
                // No service, or an unprotected project, gives the plain icon. A protected project
                // gives the unlocked-protection icon while it is temporarily unlocked and the
                // locked icon otherwise.
                IProtectionService protectionService = GetService();
                if (protectionService != null && protectionService.IsProtected)
                {
                    if (protectionService.IsTemporaryUnlocked)
                        return m_UnlockProtectProjectSmallIconIndex;
                    else
                        return m_ProtectProjectSmallIconIndex;
                }
                else
                    return m_ProjectSmallIconIndex;
            }
        }

        public override bool IsNameEditable
        {
            get
            {
                return true;
            }
        }

        public override string Name
        {
            get
            {
                // The name comes from the global project rather than from ModelItem; with no
                // loaded project the node shows an empty name.
                Project initialProject = Project.Instance;
                if (initialProject != null)
                    return initialProject.Name;
                else
                    return string.Empty;
            }
            set
            {
                // The new name is validated before the project is touched. An unchanged name
                // returns early, so no rename notification is raised, and with no loaded project
                // the assignment is silently dropped.
                Constraints.CheckNotNullOrEmpty(value, "Name");
                Project initialProject = Project.Instance;
                if (initialProject != null)
                {
                    if (initialProject.Name.Equals(value))
                        return;
                    // The old name is captured before assigning so OnNameChanged can report the
                    // previous value to listeners.
                    string oldName = initialProject.Name;

                    initialProject.Name = value;
                    OnNameChanged(oldName);
                }
            }
        }

        /// <summary>
        /// Rules are checked in order and the first matching rule returns, so the Delete and Verify
        /// rules take effect before any protection rule is looked at.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == DeleteVerbId)
            {
                return false;
            }
            if (verb.Id == AddExistingItemVerbId ||
                verb.Id == AddSharedLibraryItemVerbId)
            {
                return !IsModelItemReadOnly;
            }
            // Verification is offered only for a project in design mode that is not an imitation;
            // in every other state it is disabled here, not passed to the base class.
            if (verb.Id == VerifyVerbId)
            {
                Project verifiableProject = (Project)ModelItem;
                if (verifiableProject.IsDesignMode && !verifiableProject.IsImitation)
                    return true;
                return false;
            }
            // Without a protection service all four password verbs are disabled. This is what lets
            // the password handlers below use the service without a null check.
            IProtectionService protectionService = GetService();
            if (protectionService == null)
            {
                if (
                    verb.Id == LockVerbId ||
                    verb.Id == UnlockVerbId ||
                    verb.Id == RevertUnlockVerbId ||
                    verb.Id == ChangePasswordVerbId)
                    return false;
            }
            // Example: a protected project that is not temporarily unlocked gives Lock false,
            // ChangePassword true and RevertUnlock false, and leaves Unlock to the base rule.
            // After a temporary unlock, Unlock turns false and RevertUnlock falls through to the
            // base rule.
            if (protectionService != null)
            {
                if (verb.Id == LockVerbId)
                    return !protectionService.IsProtected;
                if (verb.Id == ChangePasswordVerbId)
                    return protectionService.IsProtected;
                if (verb.Id == UnlockVerbId)
                {
                    if (protectionService.IsTemporaryUnlocked || !protectionService.IsProtected)
                        return false;
                }
                if (verb.Id == RevertUnlockVerbId)
                {
                    if (!protectionService.IsTemporaryUnlocked || !protectionService.IsProtected)
                        return false;
                }
            }
            // Security editing is always enabled, whatever the protection or read-only state. The
            // licensed parameters viewer is forced on only in design mode; otherwise the base
            // class decides.
            if (verb.Id == SecurityEditVerbId)
            {
                return true;
            }
            if (verb.Id == LicensedParamsViewerVerbId)
            {
                Project currentProject = (Project)ModelItem;
                if (currentProject.IsDesignMode)
                    return true;
            }
            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Dispatches by comparing the id with each verb identifier in turn; ids not matched here
        /// go to the base implementation.
        /// </summary>
        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == AddExistingItemVerbId)
            {
                AddExistingItem();
                return;
            }
            if (verbId == AddSharedLibraryItemVerbId)
            {
                AddSharedLibraryItem();
                return;
            }
            if (verbId == LockVerbId)
            {
                DoLockVerb();
                return;
            }
            if (verbId == UnlockVerbId)
            {
                DoUnlockVerb();
                return;
            }
            if (verbId == RevertUnlockVerbId)
            {
                DoRevertUnlockVerb();
                return;
            }
            // Changing the password reuses the lock dialog, which is given the current hash and
            // returns both the old and the new password.
            if (verbId == ChangePasswordVerbId)
            {
                DoLockVerb();
            }
            if (verbId == SecurityEditVerbId)
            {
                DoSecurityEditVerb();
            }
            if (verbId == LicensedParamsViewerVerbId)
            {
                DoLicensedParamsViewerVerb();
                return;
            }
            base.DoVerbImpl(verbId);
        }

        /// <summary>
        /// Subscribes to protection changes so the icon follows the lock state; Dispose removes the
        /// same handler.
        /// </summary>
        protected override void Initialize()
        {
            IProtectionService protectionService = GetService();
            if (protectionService != null)
                protectionService.IsProtectedChanged += new PropertyChangedEventHandler(OnIsProtectedChanged);
        }

        protected override void InitializePrototype()
        {

            // All three icons are registered up front so SmallIconIndex can switch between their
            // indices without loading icons again.
            m_ProjectSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("Project.ico"));
            m_ProtectProjectSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("ProtectProject.ico"));
            m_UnlockProtectProjectSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("UnlockProtectProject.ico"));

            // Every project verb is added to the task list here; whether each one is shown as
            // available is decided later by IsVerbEnabledImpl.
            OriginalTasksCommandVerbs.Add(new Verb(AddExistingItemVerbId, Strings.Add_ExistingItem, Strings.Add_ExistingItem_desc));
            OriginalTasksCommandVerbs.Add(new Verb(AddSharedLibraryItemVerbId, Strings.Add_SharedLibraryItem, Strings.Add_SharedLibraryItem_desc));

            OriginalTasksCommandVerbs.Add(new Verb(
                LockVerbId,
                Strings.Lock_by_password,
                Strings.Lock_by_password_desc));

            OriginalTasksCommandVerbs.Add(new Verb(
                ChangePasswordVerbId,
                Strings.Change_password,
                Strings.Change_password_desc));
            OriginalTasksCommandVerbs.Add(new Verb(
                UnlockVerbId,
                Strings.Unlock_by_password,
                Strings.Unlock_by_password_desc));
            OriginalTasksCommandVerbs.Add(new Verb(
                RevertUnlockVerbId,
                Strings.Revert_unlock,
                Strings.Revert_unlock_desc));

            OriginalTasksCommandVerbs.Add(new Verb(
               SecurityEditVerbId,
               Strings.EditSecuritySettings,
               Strings.OpenSecuritySettingsEditor, LR.GetIcon("UserRegister.ico")));

            OriginalTasksCommandVerbs.Add(new Verb(
               LicensedParamsViewerVerbId,
               Strings.LicenseParamViewer,
               Strings.OpenLicenseParamViewer));

            base.InitializePrototype();

        }

        public override void Dispose()
        {
            // Removal works with a new delegate instance because delegates built from the same
            // method and target compare equal.
            IProtectionService protectionService = GetService();
            if (protectionService != null)
                protectionService.IsProtectedChanged -= new PropertyChangedEventHandler(OnIsProtectedChanged);
            base.Dispose();
        }

        /// <summary>
        /// Reports an icon change so listeners read SmallIconIndex again and get the icon for the
        /// new protection state.
        /// </summary>
        private void OnIsProtectedChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSmallIconIndexChanged();
        }

        /// <summary>
        /// The dialog is disposed when the method ends because of the using declaration.
        /// </summary>
        private void AddExistingItem()
        {
            using OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = Strings.ProjectItems_filter;
            openDialog.FilterIndex = 1;
            openDialog.RestoreDirectory = true;

            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                Project project = Project.Instance;
                if (project != null)
                {
                    // The chosen file is added to the project by its path, then any warnings from
                    // loading it are shown. Cancelling the dialog or having no loaded project does
                    // nothing.
                    ObjectModel.ProjectManaging.IProjectItem loadedItem = project.ProjectItems.Add(openDialog.FileName);
                    ObjectModel.ProjectManaging.PromptHelpers.LoadProjectItemWarnings(loadedItem);
                }
            }
        }

        private void AddSharedLibraryItem()
        {
            using (PeekSharedLibraryForm dialog = new PeekSharedLibraryForm())
            {
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The service is used without a null check; IsVerbEnabledImpl disables Lock and
        /// ChangePassword when it is missing. The dialog gets the current hash and the browsing
        /// flag, and Lock is called with the old and new passwords only when the user confirms.
        /// </summary>
        private void DoLockVerb()
        {
            IProtectionService protectionService = GetService();
            using (InputNewPasswordDialog dialog = new InputNewPasswordDialog(
                        protectionService.PasswordHash, protectionService.IsBrowsingProtect, "projectprotect"))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    protectionService.Lock(dialog.OldPassword, dialog.Password, dialog.IsBrowsingProtect);
                }
            }
        }

        /// <summary>
        /// The dialog receives the stored hash, and Unlock is called only when the user confirms;
        /// the verb is enabled only for a protected project that is not already temporarily
        /// unlocked.
        /// </summary>
        private void DoUnlockVerb()
        {
            IProtectionService protectionService = GetService();
            using (Tools.UIBlocks.InputPasswordDialog dialog = new Tools.UIBlocks.InputPasswordDialog(protectionService.PasswordHash, "projectprotect"))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    protectionService.Unlock(dialog.Password);
                }
            }
        }

        /// <summary>
        /// Reverts a temporary unlock; the verb is enabled only while the project is protected and
        /// temporarily unlocked, so the service is present here.
        /// </summary>
        private void DoRevertUnlockVerb()
        {
            IProtectionService protectionService = GetService();
            protectionService.RevertUnlock();
        }

        /// <summary>
        /// The editor works on a clone of the settings, so cancelling leaves the project untouched;
        /// on OK the edited copy replaces the project's settings. The method depends on
        /// Project.Instance being loaded and takes the project directory from its file name.
        /// </summary>
        private static void DoSecurityEditVerb()
        {
            string projectDirectory = System.IO.Path.GetDirectoryName(Project.Instance.FileName);

            ProjectSecuritySettingsEditor editor =
                new ProjectSecuritySettingsEditor((ProjectSecuritySettings)Project.Instance.SecuritySettings.Clone(), Project.Instance.IsReadOnly, projectDirectory);
            if (editor.ShowEditor() == DialogResult.OK)
                Project.Instance.SecuritySettings = editor.SecuritySettings;
        }

        private void DoLicensedParamsViewerVerb()
        {
            using (LicensedParamsViewerForm lpvForm = new LicensedParamsViewerForm())
            {
                lpvForm.ShowDialog();
            }
        }

        /// <summary>
        /// Возвращает службу работы с паролями на доступ к проекту
        /// </summary>
        private IProtectionService GetService()
        {
            // Returns null when the model item is not a project or when the project does not
            // provide the service. The property and lifecycle callers check for null, while the
            // verb handlers rely on verb gating instead.
            Project currentProject = ModelItem as Project;
            if (currentProject == null)
                return null;
            return (IProtectionService)currentProject.GetService(typeof(IProtectionService));
        }
    }

    #endregion ProjectViewController

    #region DesktopManagerViewController

    /// <summary>
    /// Controller for the desktops folder of a project item. It exposes the manager's Desktops as
    /// child items and creates new desktops.
    /// </summary>
    internal class DesktopManagerViewController : ViewController, IChildItemsProvider
    {
        public static readonly Guid CreateDesktopVerbId = new Guid("{46A1526F-FC4B-47db-AA8F-023CCBC2EBA4}");

        private const string HelpTopic = "desktops";

        /// <summary>
        /// The owner is the project item that holds the manager, not the manager itself.
        /// </summary>
        public override object ModelItemOwner
        {
            get { return ((DesktopManager)ModelItem).ProjectItem; }
        }

        /// <summary>
        /// The node name is a fixed resource string, and the empty setter ignores renames.
        /// </summary>
        public override string Name
        {
            get
            {
                return Strings.Desktops;
            }
            set { }
        }

        #region Implementation of IChildItemsProvider

        /// <summary>
        /// Возвращает коллекцию поддерживаемых узлом дочерних элементов
        /// </summary>
        public System.Collections.Generic.IList<Filter> GetSupportedChildItems()
        {
            // Only one kind of child is supported, so the provider methods below each react only
            // to DesktopManagerFilter.
            System.Collections.Generic.List<Filter> result = new System.Collections.Generic.List<Filter>();
            result.Add(new DesktopManagerFilter());
            return result;
        }

        /// <summary>
        /// Возвращает список дочерних элементов
        /// </summary>
        /// <param name="filter">Фильтр задающий тип дочерних элементов</param>
        /// <returns>Список</returns>
        public IList GetChildItems(Filter filter)
        {
            // Any other filter yields null rather than an empty list.
            if (filter is DesktopManagerFilter)
                return ((DesktopManager)ModelItem).Desktops;
            return null;
        }

        /// <summary>
        /// Идентификатор действия создания нового элемента
        /// </summary>
        public Guid GetNewCommandVerbId(Filter filter)
        {
            // Guid.Empty means there is no create verb for any other filter.
            if (filter is DesktopManagerFilter)
                return CreateDesktopVerbId;
            return Guid.Empty;
        }

        /// <summary>
        /// Подписаться на события изменения коллекции
        /// </summary>
        /// <param name="filter">Фильтр, задающий тип дочерних элементов</param>
        /// <param name="action">Действие внесенное в коллекцию</param>
        /// <param name="eventHandler">Обработчик</param>
        public void ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
        {
            // Add subscribes and Remove unsubscribes the given handler on DesktopsChanged. Any
            // other action, or any other filter, does nothing.
            if (action == CollectionChangeAction.Add)
            {
                if (filter is DesktopManagerFilter)
                    ((DesktopManager)ModelItem).DesktopsChanged += eventHandler;
            }
            else if (action == CollectionChangeAction.Remove)
            {
                if (filter is DesktopManagerFilter)
                    ((DesktopManager)ModelItem).DesktopsChanged -= eventHandler;
            }
        }

        /// <summary>
        /// Перегруженный метод, его необходимо переиспользовать 
        /// для того, чтобы получить список имен, занятых дочерним элементом.
        /// </summary>
        public override StringCollection GetExistingChildNames(ViewController childViewController)
        {
            // Names are returned only when a desktop with the child's current name exists in the
            // manager; then every desktop name, the child's own included, is listed. For a child
            // of another type, or a name that is not found, the result is empty.
            Constraints.CheckNotNull(childViewController, "childViewController");

            StringCollection result = new StringCollection();
            if (childViewController.ModelItem is Desktop)
            {
                // определяем занятые имена среди рабочих столов
                if (((DesktopManager)this.ModelItem).Desktops[childViewController.Name] != null)
                {
                    foreach (Desktop desktop in ((DesktopManager)this.ModelItem).Desktops)
                        result.Add(desktop.Name);
                }
            }
            return result;
        }

        #endregion Implementation of IChildItemsProvider

        #region Verbs

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // Copy and delete are always disabled for this node. Creation needs a writable model
            // item, and verification needs a manager in design mode.
            if (verb.Id == CopyToBufferVerbId)
            {
                return false;
            }
            if (verb.Id == DeleteVerbId)
            {
                return false;
            }
            if (verb.Id == CreateDesktopVerbId)
            {
                return !IsModelItemReadOnly;
            }
            if (verb.Id == VerifyVerbId)
            {
                DesktopManager desktopManager = (DesktopManager)ModelItem;
                return desktopManager.IsDesignMode;
            }
            return base.IsVerbEnabledImpl(verb);
        }

        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == CreateDesktopVerbId)
            {
                DoCreateDesktop();
                return;
            }
            base.DoVerbImpl(verbId);
        }

        protected override void InitializePrototype()
        {
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("DesktopManager.ico"));

            OriginalNewCommandVerbs.Add(new Verb(CreateDesktopVerbId, Strings.New_desktop, Strings.New_desktop_desc));
            base.InitializePrototype();
        }

        /// <summary>
        /// Open editors are saved first so that verification runs on their current content.
        /// </summary>
        protected override void DoVerifyVerb()
        {
            Shell.Instance.EditorManager.SaveEditors();
            VerificationManager.Instance.Verify(ModelItem);
        }

        #endregion Verbs

        #region Verb handlers

        /// <summary>
        /// The limit check happens before the dialog is shown, so a full manager shows a warning
        /// and never prompts for a name.
        /// </summary>
        private void DoCreateDesktop()
        {
            DesktopManager desktopManager = (DesktopManager)ModelItem;
            if (desktopManager.IsMaxDesktopsCreated)
            {
                MessageBox.Show(string.Format(Strings.ReachMaxDesktops, 200),
                    Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            DesktopCollection desktops = desktopManager.Desktops;
            // The suggested name is made unique against the existing desktops. The collection is
            // set as the dialog Tag, which OnValidateName expects as its tag argument.
            using (EnterNameDialog dialog = new EnterNameDialog(
                       ArrayUtilities.CreateUniqueName(desktops, Strings.NewDektop),
                       OnValidateName, HelpTopic))
            {
                dialog.Tag = desktops;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // Each new desktop gets a fresh id. If it is the only desktop after adding, it
                    // becomes the default desktop.
                    Desktop desktop = new Desktop(dialog.EnteredName, Guid.NewGuid());
                    desktops.Add(desktop);

                    if (desktops.Count == 1)
                        desktopManager.DefaultDesktop = desktop;
                }
            }
        }

        /// <summary>
        /// Validation callback for the name dialog. It shows a warning and returns false when the
        /// name is not a valid OPC path part or already exists in the collection passed as tag. The
        /// tag must be an INamedItemCollection, or the cast throws.
        /// </summary>
        protected static bool OnValidateName(string name, object tag)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(tag, "tag");

            if (!PathUtilities.IsValidNameForOpcPathPart(name))
            {
                MessageBox.Show(Strings.Invalid_name, Strings.Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
                return false;
            }

            INamedItemCollection desktops = (INamedItemCollection)tag;
            if (desktops.IndexByName(name) != -1)
            {
                MessageBox.Show(Strings.Name_not_unique, Strings.Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
                return false;
            }
            return true;
        }
        #endregion Verb handlers
    }

    #endregion DesktopManagerViewController

    #region DesktopViewController

    /// <summary>
    /// Controller for one desktop node. Its default verb is EditVerbId, which edits or opens the
    /// desktop depending on design mode.
    /// </summary>
    internal class DesktopViewController : ViewController
    {
        public static readonly Guid EditVerbId = new Guid("{2FD90DEC-3E8F-409d-B620-180F139A835E}");

        public override object ModelItemOwner
        {
            get { return ((Desktop)ModelItem).Owner; }
        }

        #region Abstract members of ViewController

        public override Guid DefaultVerb
        {
            get { return EditVerbId; }
        }

        public override bool IsNameEditable
        {
            get { return true; }
        }

        public override string Name
        {
            get
            {
                Desktop desktop = (Desktop)ModelItem;
                return desktop.Name;
            }
            set
            {
                // Same rename rule as the project: validate the name, skip an unchanged name, then
                // notify listeners with the old name.
                Constraints.CheckNotNullOrEmpty(value, "Name");
                Desktop desktop = (Desktop)ModelItem;
                if (desktop.Name.Equals(value))
                    return;
                string oldName = desktop.Name;

                desktop.Name = value;
                OnNameChanged(oldName);
            }
        }

        #endregion Abstract members of ViewController

        #region Verbs

        /// <summary>
        /// Deletion is allowed only when the model item is writable, while verification is always
        /// offered.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == DeleteVerbId)
            {
                return !IsModelItemReadOnly;
            }
            if (verb.Id == VerifyVerbId)
            {
                return true;
            }
            return base.IsVerbEnabledImpl(verb);
        }

        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == EditVerbId)
            {
                DoEditVerb();
                return;
            }
            base.DoVerbImpl(verbId);
        }

        #endregion Verbs

        /// <summary>
        /// Listens for renames made on the desktop itself, so the node is notified even when the
        /// name changes outside this controller; Dispose detaches the same handler.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            Desktop currentDesktop = ModelItem as Desktop;
            if (currentDesktop != null)
                currentDesktop.NameChanged += new PropertyChangedEventHandler(OnNameChanged);
        }

        protected override void InitializePrototype()
        {
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("Desktop.ico"));

            OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.Edit, Strings.Edit_presentation_desc));

            base.InitializePrototype();
        }

        public override void Dispose()
        {
            Desktop currentDesktop = ModelItem as Desktop;
            if (currentDesktop != null)
                currentDesktop.NameChanged -= new PropertyChangedEventHandler(OnNameChanged);
            base.Dispose();
        }

        /// <summary>
        /// If this desktop is the default one, the default is cleared first so the manager is not
        /// left pointing at a removed desktop. Nothing happens if the model item is not a desktop
        /// or its owner is not a DesktopManager.
        /// </summary>
        protected override void DoDeleteVerb()
        {
            Desktop currentDesktop = ModelItem as Desktop;
            if (currentDesktop == null)
                return;

            DesktopManager desktopManager = currentDesktop.Owner as DesktopManager;
            if (desktopManager == null)
                return;

            if (desktopManager.DefaultDesktop == currentDesktop)
                desktopManager.DefaultDesktop = null;

            desktopManager.Desktops.Remove(currentDesktop);
        }

        protected override void DoVerifyVerb()
        {
            Shell.Instance.EditorManager.SaveEditors();
            VerificationManager.Instance.Verify(ModelItem);
        }

        private void OnNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast requires the event args to be NameChangedEventArgs; an args object of any
            // other type makes it throw.
            string oldName = ((NameChangedEventArgs)e).OldName;
            OnNameChanged(oldName);
        }

        /// <summary>
        /// In design mode the desktop goes to the editor. Otherwise it is opened through
        /// DesktopWindowManager by project item id and desktop id.
        /// </summary>
        private void DoEditVerb()
        {
            Desktop desktop = (Desktop)ModelItem;
            if (desktop.IsDesignMode)
                DesktopWindowManager.StartEditDesktop(desktop);
            else
                DesktopWindowManager.OpenDesktop(desktop.ProjectItem.Id, desktop.Id);
        }
    }
    #endregion DesktopViewController
}

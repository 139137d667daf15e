/*
 * Handles the tree commands and icon for a project item, which is either a project or a library.
 * Each command has a verb id, and IsVerbEnabledImpl and DoVerbImpl test ids in turn to enable it
 * and run it. The commands cover password protection, copy protection, storage compaction, RTDB
 * tag import and export, database connections and delete. Services come from the model item
 * through GetService, which yields null when the model item is not an IServiceProvider.
 * InitializePrototype registers nine icons and the verbs. Initialize subscribes to
 * IsProtectedChanged so SmallIconIndex is re-read when protection changes, and Dispose removes
 * that subscription.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.ServiceModel;
using System.Windows.Forms;
using System.Security.Cryptography;

using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ConnectionManaging;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.HostFramework;


namespace Ralvatix.ObjectModel.ViewControllers
{
	public class ProjectItemViewController : ViewController
	{
        #region Controller
        #region Variable

        /// <summary>
        /// These ids tie each verb added in InitializePrototype to its enable check in
        /// IsVerbEnabledImpl and its action in DoVerbImpl.
        /// </summary>
        public static readonly Guid LockVerbId = new Guid("{681EF3C8-42E0-4f24-9E39-8B85719D2310}");

        public static readonly Guid UnlockVerbId = new Guid("{78E6F48C-48E6-4a9d-BD03-AB384E77FA1D}");

        public static readonly Guid RevertUnlockVerbId = new Guid("{BC9B937A-0915-4996-B2EB-852D282ECC97}");

        public static readonly Guid ChangePasswordVerbId = new Guid("{F6A7C2CE-9BEC-4408-AAC2-4C37415BCC1A}");

        public static readonly Guid CompactStorageVerbId = new Guid("{DC6F5AB1-B3A8-4aab-B675-DEBA0CA83F0B}");

        public static readonly Guid LockUnlockCopyVerbId = new Guid("{F10CD8D3-62A7-42ab-8EA0-88B12D1F8992}");

        public static readonly Guid ImportRtdbVerbId = new Guid("{C31B8225-EAC6-489b-AC1C-5CA8E20361DF}");

        public static readonly Guid ExportRtdbVerbId = new Guid("{616FEE53-71DA-4ab2-A6FA-8E42BEA9F60D}");

        public static readonly Guid DataBaseConnectionsVerbId = new Guid("{4C3A097B-D084-4007-A957-A426CF71A4E0}");

        /// <summary>
        /// The nine icon indexes form a three-by-three grid: project item, library or shared
        /// library, each unprotected, locked, or locked but temporarily unlocked.
        /// InitializePrototype fills them.
        /// </summary>
        private int m_projectItemSmallIconIndex;

        private int m_protectProjectItemSmallIconIndex;

        private int m_unlockProtectProjectItemSmallIconIndex;

        private int m_librarySmallIconIndex;

        private int m_protectLibrarySmallIconIndex;

        private int m_unlockProtectLibrarySmallIconIndex;

        private int m_sharedLibrarySmallIconIndex;

        private int m_protectSharedLibrarySmallIconIndex;

        private int m_unlockProtectSharedLibrarySmallIconIndex;



        #endregion
        #region Properties

        /// <summary>
        /// The owner is the Project singleton, which can be null when no project exists.
        /// </summary>
        public override object ModelItemOwner
        {
            get
            {
                return Project.Instance;
            }
        }

        /// <summary>
        /// Compares upper-cased copies of both strings, so a name equal to Strings.SystemLibrary41
        /// in any letter case cannot be renamed.
        /// </summary>
        public override bool IsNameEditable
        {
            get
            {
                if (this.Name.ToUpper().Equals(Strings.SystemLibrary41.ToUpper()))
                    return false;
                return true;
            }
        }

        public override string Name
        {
            get
            {
                IProjectItem item = (IProjectItem)ModelItem;
                return item.Name;
            }
            // The value must pass both path checks before anything changes. An exactly equal name,
            // compared case-sensitively, returns without raising OnNameChanged. Otherwise
            // OnNameChanged receives the old name after the new one is set.
            set
            {
                Constraints.CheckPathPart(value, "Name");
                Constraints.CheckOPCPathPart(value, "Name");
                IProjectItem item = (IProjectItem)ModelItem;
                if (item.Name.Equals(value))
                    return;
                string oldValue = item.Name;
                item.Name = value;
                OnNameChanged(oldValue);
            }
        }

        /// <summary>
        /// A null protection service counts as unprotected. For example, a library whose FileName
        /// starts with the value of the %SharedProjectItems% macro, with IsProtected and
        /// IsTemporaryUnlocked both true, gives m_unlockProtectSharedLibrarySmallIconIndex.
        /// </summary>
        public override int SmallIconIndex
        {
            get
            {
                IProjectItem item = (IProjectItem)ModelItem;

                if (item.ProjectItemType != ProjectItemType.Library)
                {
                    IProtectionService service = GetService<IProtectionService>();
                    if (service != null && service.IsProtected)
                    {
                        if (service.IsTemporaryUnlocked)
                            return m_unlockProtectProjectItemSmallIconIndex;

                        return m_protectProjectItemSmallIconIndex;
                    }

                    return m_projectItemSmallIconIndex;
                }
                else
                {
                    // Only libraries are split on this path prefix; a library stored anywhere else
                    // takes the plain library icons below.
                    if (item.FileName.StartsWith(PathMacroses.Macroses["%SharedProjectItems%"]))
                    {
                        IProtectionService ser = GetService<IProtectionService>();
                        if (ser != null && ser.IsProtected)
                        {

                            if (ser.IsTemporaryUnlocked)
                                return m_unlockProtectSharedLibrarySmallIconIndex;

                            return m_protectSharedLibrarySmallIconIndex;
                        }

                        return m_sharedLibrarySmallIconIndex;
                    }
                    else
                    {
                        IProtectionService serv = GetService<IProtectionService>();
                        if (serv != null && serv.IsProtected)
                        {

                            if (serv.IsTemporaryUnlocked)
                                return m_unlockProtectLibrarySmallIconIndex;

                            return m_protectLibrarySmallIconIndex;
                        }
                        return m_librarySmallIconIndex;
                    }
                }
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// The checks run in order and the first one that returns wins. Compact storage depends
        /// only on the persistence service. Delete is decided here only when a project exists, and
        /// otherwise falls through to the later checks and the base class. Copying to the buffer is
        /// always disabled, and Verify follows design mode.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb == null)
                throw new ArgumentNullException("verb", Strings.ArgumentNull);

            if (verb.Id == CompactStorageVerbId)
                return this.IsCanCompactStorage();

            if (verb.Id == DeleteVerbId)
            {
                Project project = Project.Instance;
                if (project != null)
                    return !project.IsReadOnly;
            }

            if (verb.Id == CopyToBufferVerbId)
                return false;

            if (verb.Id == VerifyVerbId)
            {
                IProjectItem item = (IProjectItem)ModelItem;
                return item.IsDesignMode;
            }

            // Without a protection service, the four password verbs are disabled.
            // LockUnlockCopyVerbId is not among them and falls through to the base class.
            IProtectionService service = GetService<IProtectionService>();
            if (service == null)
            {
                if (verb.Id == LockVerbId ||
                    verb.Id == UnlockVerbId ||
                    verb.Id == RevertUnlockVerbId ||
                    verb.Id == ChangePasswordVerbId)
                {
                    return false;
                }
            }

            // For example, a protected item that is not temporarily unlocked disables Lock and
            // RevertUnlock and enables ChangePassword. Unlock is not rejected here and is left to
            // the base class.
            if (service != null)
            {
                if (verb.Id == LockVerbId)
                    return !service.IsProtected;

                if (verb.Id == ChangePasswordVerbId)
                    return service.IsProtected;

                if (verb.Id == UnlockVerbId &&
                    (service.IsTemporaryUnlocked ||
                     !service.IsProtected))
                {
                    return false;
                }

                if (verb.Id == RevertUnlockVerbId &&
                    (!service.IsTemporaryUnlocked ||
                    !service.IsProtected))
                {
                    return false;
                }
            }

            // RTDB import and export need the controller to be inside a ProjectTreeBuilder and a
            // model item that is not read-only.
            if (verb.Id == ImportRtdbVerbId || verb.Id == ExportRtdbVerbId)
                return Context is ProjectTreeBuilder && !this.IsModelItemReadOnly;

            if (verb.Id == DataBaseConnectionsVerbId)
            {
                return ((IProjectItem)ModelItem).IsDesignMode;
            }

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Dispatches by verb id. ChangePasswordVerbId runs the same DoLockVerb as LockVerbId, and
        /// ids that match nothing here go to the base class.
        /// </summary>
        protected override void DoVerbImpl(Guid verbId)
        {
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

            if (verbId == ChangePasswordVerbId)
            {
                DoLockVerb();
                return;
            }

            if (verbId == CompactStorageVerbId)
            {
                DoCompactStorage();
                return;
            }

            if (verbId == LockUnlockCopyVerbId)
            {
                DoLockUnlockVerb();
                return;
            }

            if (verbId == ImportRtdbVerbId)
            {
                DoImportRtdbVerb();
                return;
            }

            if (verbId == ExportRtdbVerbId)
            {
                DoExportRtdbVerb();
                return;
            }

            if (verbId == DataBaseConnectionsVerbId)
            {
                DoDataBaseConnectionsVerb();
                return;
            }

            base.DoVerbImpl(verbId);
        }

        /// <summary>
        /// Runs per instance and is balanced by Dispose. Without this handler the tree icon would
        /// not change when protection is switched.
        /// </summary>
        protected override void Initialize()
        {
            IProtectionService service = GetService<IProtectionService>();
            if (service != null)
                service.IsProtectedChanged +=
                    new PropertyChangedEventHandler(Service_IsProtectedChanged);
        }

        /// <summary>
        /// Runs for the prototype and fills the icon indexes and verb list that the instances use;
        /// the base class is called only after everything is added.
        /// </summary>
        protected override void InitializePrototype()
        {
            m_projectItemSmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("ProjectItem.ico"));

            m_protectProjectItemSmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("ProtectProjectItem.ico"));

            m_unlockProtectProjectItemSmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("UnlockProtectProjectItem.ico"));

            m_librarySmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("LibraryProjectItem.ico"));

            m_protectLibrarySmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("ProtectLibrary.ico"));

            m_unlockProtectLibrarySmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("UnlockProtectLibrary.ico"));

            m_sharedLibrarySmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("SharedLibraryProjectItem.ico"));

            m_protectSharedLibrarySmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("ProtectSharedLibrary.ico"));

            m_unlockProtectSharedLibrarySmallIconIndex = RegisterSmallIcon(
                Resources.LR.GetIcon("UnlockProtectSharedLibrary.ico"));

            OriginalTasksCommandVerbs.Add(new Verb(LockVerbId,
                Resources.Strings.Lock_by_password,
                Resources.Strings.Lock_by_password_desc,
                null));
            OriginalTasksCommandVerbs.Add(new Verb(ChangePasswordVerbId,
                Resources.Strings.Change_password,
                 Resources.Strings.Change_password_desc,
                null));
            OriginalTasksCommandVerbs.Add(new Verb(UnlockVerbId,
                Resources.Strings.Unlock_by_password,
                Resources.Strings.Unlock_by_password_desc,
                null));
            OriginalTasksCommandVerbs.Add(new Verb(RevertUnlockVerbId,
                Resources.Strings.Revert_unlock,
                Resources.Strings.Revert_unlock_desc,
                null));
            OriginalTasksCommandVerbs.Add(new Verb(CompactStorageVerbId,
                Resources.Strings.CompactStorage,
                Resources.Strings.CompactStorageDescription,
                null));

            OriginalTasksCommandVerbs.Add(new Verb(LockUnlockCopyVerbId,
                Resources.Strings.LockUnlockCopy,
                Resources.Strings.LockUnlockCopyDesc,
                null));

            OriginalTasksCommandVerbs.Add(new Verb(ImportRtdbVerbId,
                Resources.Strings.ImportRtdbTags,
                String.Empty,
                null));
            OriginalTasksCommandVerbs.Add(new Verb(ExportRtdbVerbId,
                Resources.Strings.ExportRtdbTags,
                String.Empty,
                null));
            OriginalTasksCommandVerbs.Add(new Verb(DataBaseConnectionsVerbId,
                Resources.Strings.DataBaseConnections,
                String.Empty,
                null));


            base.InitializePrototype();
        }

        /// <summary>
        /// Does nothing without a project. After a Yes answer, the item is removed from the project
        /// only when PromptHelpers.IsCloseProjectItem returns true.
        /// </summary>
        protected override void DoDeleteVerb()
        {
            Project project = Project.Instance;
            if (project == null)
                return;

            IProjectItem projectItem = (IProjectItem)ModelItem;

            if (MessageBox.Show(StringUtilities.Format(Strings.QueryToDeleteProjectItem, projectItem.Name),
                HostConfiguration.Instance.Name,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1,
                UIUtilities.CreateMessageBoxOptions(this))
                == DialogResult.No)
            {
                return;
            }

            if (PromptHelpers.IsCloseProjectItem(projectItem))
            {
                project.ProjectItems.Remove(projectItem);
            }
        }

        /// <summary>
        /// The new delegate equals the one added in Initialize because it has the same target and
        /// method, so the removal succeeds.
        /// </summary>
        public override void Dispose()
        {
            IProtectionService service = GetService<IProtectionService>();
            if (service != null)
                service.IsProtectedChanged -=
                    new PropertyChangedEventHandler(Service_IsProtectedChanged);

            base.Dispose();
        }

        /// <summary>
        /// Needs a protection service; IsVerbEnabledImpl disables Lock and ChangePassword when
        /// there is none. The dialog gets the current hash and browsing-protect flag so it can
        /// check the old password. After Lock, all undo stacks are cleared.
        /// </summary>
        private void DoLockVerb()
        {
            IProtectionService service = GetService<IProtectionService>();

            using (InputNewPasswordDialog dialog = new InputNewPasswordDialog(
                service.PasswordHash, service.IsBrowsingProtect, "projectprotect"))
            {

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    service.Lock(dialog.OldPassword, dialog.Password, dialog.IsBrowsingProtect);
                    UndoManager.Instance.ClearAllStacks();
                }
            }
        }

        /// <summary>
        /// Unlock only calls service.Unlock with the entered password. Unlike lock and revert, it
        /// leaves the undo stacks as they are.
        /// </summary>
        private void DoUnlockVerb()
        {
            IProtectionService service = GetService<IProtectionService>();

            using (InputPasswordDialog dialog = new InputPasswordDialog(service.PasswordHash, "projectprotect" ))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    service.Unlock(dialog.Password);
                }
            }
        }

        /// <summary>
        /// Turns copy protection on or off. With no stored project number and no copy password
        /// hash, LockCopy tries to turn it on, and its boolean result picks the message. Otherwise
        /// the entered values must match the stored ones before UnlockCopy turns it off.
        /// </summary>
        private void DoLockUnlockVerb()
        {
            IProtectionService service = GetService<IProtectionService>();
            using (InputCopyPasswordDialog dialog = new InputCopyPasswordDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (String.IsNullOrEmpty(service.ProjectNumber) && String.IsNullOrEmpty(service.CopyPasswordHash))
                    {
                        if (service.LockCopy(dialog.ProjectNumber, dialog.Password))
                        {
                            MessageBox.Show(Resources.Strings.CopyProtectActivated,
                                HostConfiguration.Instance.Name,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        else
                        {
                            MessageBox.Show(Resources.Strings.CopyProtectNotActivated,
                                HostConfiguration.Instance.Name,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        // The entered password is checked by computing its SHA-1 hash and
                        // comparing that string to CopyPasswordHash. The project number must also
                        // be exactly equal.
                        if (service.ProjectNumber.Equals(dialog.ProjectNumber) &&
                            StringUtilities.ComputeSHA1Hash(dialog.Password).Equals(service.CopyPasswordHash))
                        {
                            service.UnlockCopy(dialog.ProjectNumber, dialog.Password);
                            MessageBox.Show(Resources.Strings.CopyProtectDeactivated,
                                HostConfiguration.Instance.Name,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        else
                        {
                            MessageBox.Show(Resources.Strings.CopyProtectNotDeactivated,
                                HostConfiguration.Instance.Name,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends the temporary unlock and clears every undo stack, like a lock does.
        /// </summary>
        private void DoRevertUnlockVerb()
        {
            IProtectionService service = GetService<IProtectionService>();
            service.RevertUnlock();
            UndoManager.Instance.ClearAllStacks();
        }

        /// <summary>
        /// Without a persistence service, the user is told the operation is not supported. Any
        /// answer except Yes to the confirmation leaves storage as it is.
        /// </summary>
        private void DoCompactStorage()
        {
            IProjectItemPersistenceService service = GetService<IProjectItemPersistenceService>();
            if (service == null)
            {
                MessageBox.Show(Resources.Strings.Operation_not_supported,
                                HostConfiguration.Instance.Name,
                                MessageBoxButtons.OK
                    );
                return;
            }

            // Requires an explicit Yes before CompactStorage runs.
            if (MessageBox.Show(Resources.Strings.CompactStorageQuestion,
                            HostConfiguration.Instance.Name,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            service.CompactStorage();
        }

        /// <summary>
        /// ModelItem must be a LocalProjectItem or the cast throws. The import runs inside
        /// LongProcessUI2.Execute, and the completion message is shown after the using block ends.
        /// </summary>
        private void DoImportRtdbVerb()
        {
            LocalProjectItem item = (LocalProjectItem)ModelItem;
            using (LongProcessUI2 ui = new LongProcessUI2(
                delegate()
                {
                    Utilities.ImportRtdb((LocalProjectItem)item);
                }
            ))
            {
                ui.Execute();
            }
            MessageBox.Show(Strings.ImportRtdbTagsCompleted,
                            HostConfiguration.Instance.Name,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
        }

        /// <summary>
        /// Works like DoImportRtdbVerb but calls Utilities.ExportRtdb and shows the export
        /// completion message.
        /// </summary>
        private void DoExportRtdbVerb()
        {
            LocalProjectItem item = (LocalProjectItem)ModelItem;
            using (LongProcessUI2 ui = new LongProcessUI2(
                delegate()
                {
                    Utilities.ExportRtdb((LocalProjectItem)item);
                }
            ))
            {
                ui.Execute();
            }
            MessageBox.Show(Strings.ExportRtdbTagsCompleted,
                            HostConfiguration.Instance.Name,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
        }

        /// <summary>
        /// Opens the connection editor with the current undo policy, scoped to this local item's
        /// Id. The connection manager may be null when the model item provides none.
        /// </summary>
        private void DoDataBaseConnectionsVerb()
        {
            LocalProjectItem item = (LocalProjectItem)ModelItem;
            IConnectionManager connectionManager = GetService<IConnectionManager>();
            ConnectionsEditor.EditConnections(false, UndoPolicy.Current, connectionManager, item.Id);
        }

        /// <summary>
        /// Compaction is enabled exactly when the model item offers an
        /// IProjectItemPersistenceService.
        /// </summary>
        private bool IsCanCompactStorage()
        {
            return this.GetService<IProjectItemPersistenceService>() != null;
        }

        /// <summary>
        /// Any protection change raises OnSmallIconIndexChanged, so SmallIconIndex is read again
        /// for the tree.
        /// </summary>
        private void Service_IsProtectedChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            OnSmallIconIndexChanged();
        }

        /// <summary>
        /// Asks the model item, when it is an IServiceProvider, for a service of type T; otherwise
        /// it returns default(T), which is null for the interfaces requested in this class.
        /// </summary>
        protected virtual T GetService<T>()
        {
            IServiceProvider provider = ModelItem as IServiceProvider;
            if (provider == null)
                return default(T);

            return (T)provider.GetService(typeof(T));
        }

        #endregion
        #endregion
    }
}

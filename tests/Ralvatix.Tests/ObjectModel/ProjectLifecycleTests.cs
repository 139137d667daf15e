/*
 * Tests of the project object model's life cycle. Most facts pass a scenario name to
 * ObjectModelHostRunner, which HostRunner runs in a separate AppDomain against this test's
 * temporary folder. The runner starts the host with the Tools, DataBase, ObjectModel and alarm
 * service initializers, then runs the named scenario. Each scenario builds a project through
 * CreateProjectWithItem, acts on it and records string facts that the test asserts by name. Two
 * facts run in the test's own domain instead: connection-string formatting from a cache, and the
 * client login strategy against a stub login service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConnectionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tests.Programs;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// The project's life cycle: each test runs the real ApplicationHost (trial registration)
    /// in an AppDomain of its own, with the initializers of Ralvatix.Tools, Ralvatix.DataBase,
    /// Ralvatix.ObjectModel and the alarm service (the items' IAlarmManager, which the mode switch reports to),
    /// and then works through Project.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ProjectLifecycleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so each test gets its own folder; the "N"
        /// format gives 32 hex digits with no hyphens.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-" + Guid.NewGuid().ToString("N"));

        public ProjectLifecycleTests()
        {
            // The folder must exist before a scenario creates the project file and item files in
            // it.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so it removes everything the scenario wrote: project,
            // items, the copy folder and backups.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The scenario runs inside the runner's domain; its string array result comes back here as
        /// a dictionary keyed by fact name.
        /// </summary>
        private IDictionary<string, string> Run(string scenario)
        {
            // The lambda runs on the runner instance that InDomain provides, passing this test's
            // folder and the scenario name.
            return HostRunner.InDomain<ObjectModelHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void InitializerRegistersControllersWizardsReadersAndServerServices()
        {
            IDictionary<string, string> facts = Run("Registration");

            // "init" is the result of the runner's StartHost; Fact turns booleans and numbers into
            // strings, hence "True" here and "5" below.
            Assert.Equal("True", facts["init"]);
            Assert.Equal(typeof(ProjectItemViewController).Name, facts["itemController"]);
            Assert.Equal(typeof(TaggedObjectViewController).Name, facts["objectController"]);
            // This is the count of wizards registered under the "NewAlarmWizard" category.
            Assert.Equal("5", facts["alarmWizards"]);
            Assert.Equal("True", facts["taggedObjectReader"]);
            Assert.Equal("True", facts["projectStructure"]);
            Assert.Equal("True", facts["itemServices"]);
        }

        [Fact]
        public void DatabaseConnectionsGridShowsEachConnectionAndKeepsATypedName()
        {
            IDictionary<string, string> facts = Run("TypeConnectionName");

            // Column 0 shows the connection's name "Pg" and column 1 its "Main storage" text, as
            // the scenario adds them.
            Assert.Equal("Pg|Main storage", facts["shown"]);
            // Both the list after OK and the list after reopening must read "Trends", so the typed
            // name replaced "Pg" and was saved.
            Assert.Equal("Trends Trends", facts["afterOk"] + " " + facts["reopened"]);
            Assert.Equal("False", facts["dirtyAfterSave"]);
        }

        [Fact]
        public void SavedProjectReopensWithItsItemAndObject_ABrokenItemIsNamedAndCreateWhileOpenThrows()
        {
            IDictionary<string, string> facts = Run("Lifecycle");

            // The project keeps its Id through save and reopen, even though one of its items
            // failed to load.
            Assert.Equal(facts["projectId"], facts["reopenedProjectId"]);
            Assert.Equal("4444", facts["reopenedPort"]);
            Assert.Equal("Item1", facts["reopenedItem"]);
            Assert.Equal("False", facts["reopenedDirty"]);
            Assert.Equal("Folder1.Obj1", facts["reopenedObject"]);
            Assert.Equal("True", facts["reopenedStoredObject"]);
            Assert.Equal("True", facts["relativeItemPath"]);
            // Creating a second project while one is open must fail with this exception type.
            Assert.Equal("InvalidOperationException", facts["createWhileOpen"]);
            // The load error must name the damaged Item2 file, and Item1 must still be loaded
            // beside it.
            Assert.Equal("True", facts["brokenNamed"]);
            Assert.Equal("True", facts["goodItemLoaded"]);
        }

        [Fact]
        public void CopiedProjectOpensFromTheNewFolder_BackupCopiesProjectAndItem()
        {
            IDictionary<string, string> facts = Run("CopyAndBackup");

            Assert.Equal("True", facts["copyOpened"]);
            // The copied item's file name must point into the copy folder, so the item files moved
            // with the project.
            Assert.Equal(Path.Combine(folder, "copy", "Item1.kritem"), facts["copyItemFile"]);
            Assert.Equal("True", facts["copySubItem"]);
            Assert.Equal("True", facts["projectBackup"]);
            Assert.Equal("True", facts["itemBackup"]);
        }

        [Fact]
        public void RuntimeMakesObjectsRuntimeAndItemsReadOnly_DesignModeRestoresThem()
        {
            IDictionary<string, string> facts = Run("Modes");

            Assert.Equal("Runtime", facts["runtimeState"]);
            Assert.Equal("True", facts["runtimeReadOnly"]);
            Assert.Equal("True", facts["runtimeObject"]);
            // Renaming an item while the project is in runtime must be refused.
            Assert.Equal("InvalidOperationException", facts["renameInRuntime"]);
            Assert.Equal("DesignTime", facts["designState"]);
            Assert.Equal("False", facts["designReadOnly"]);
            Assert.Equal("False", facts["designRuntimeObject"]);
        }

        [Fact]
        public void ItemPasswordLocksItUntilUnlocked_WrongPasswordFails_LockSurvivesReopen()
        {
            IDictionary<string, string> facts = Run("Protection");

            Assert.Equal("True", facts["locked"]);
            Assert.Equal("True", facts["readOnlyWhenLocked"]);
            // Unlock returns false for a wrong password and true for the right one.
            Assert.Equal("False", facts["wrongPassword"]);
            Assert.Equal("True", facts["rightPassword"]);
            Assert.Equal("False", facts["readOnlyWhenUnlocked"]);
            // The lock is saved even though the item was unlocked before the save, so the reopened
            // item is read-only again.
            Assert.Equal("True", facts["readOnlyAfterReopen"]);
        }

        [Fact]
        public void SecondLibraryOfTheSameNameTakesItsOwnNameAndFile_BothKeepTheirTagTypesOverReopen()
        {
            IDictionary<string, string> facts = Run("TwoLibrariesOfOneName");

            // Order and names are checked together: the first library keeps "Library", the second
            // becomes "Library1", and each keeps its own tag type.
            Assert.Equal("Library:Level,Library1:Flow", facts["reopenedLibraries"]);
        }

        [Fact]
        public void RenamedItemTakesItsFileAlong_ANewItemOfTheOldNameKeepsItsOwn()
        {
            IDictionary<string, string> facts = Run("RenameItem");

            // The renamed item "Plant" still holds Obj1, so its file came along; the new "Item1"
            // has no such node.
            Assert.Equal("Plant:True,Item1:False", facts["reopenedItems"]);
        }

        [Fact]
        public void AnActionAllowedToOneRoleIsDeniedToAUserOfAnotherRole()
        {
            IDictionary<string, string> facts = Run("RolePermission");

            // Only the Operators role is allowed "AckCondition", so the viewer's check gives
            // False.
            Assert.Equal("True", facts["operator"]);
            Assert.Equal("False", facts["viewer"]);
        }

        [Fact]
        public void CachedLoginAndPasswordReplaceOnlyTheirOwnValuesInAConnectionString()
        {
            // The cached login and password are what FormatConnection takes into the string.
            var cache = new Dictionary<string, object> { { "login", "operator" }, { "password", "pw" } };

            // Worked example: "User ID=sa;Password=sa" becomes "User ID=operator;Password=pw",
            // while Server=db and Database=sales stay as they were.
            Assert.Equal("Server=db;User ID=operator;Password=pw;Database=sales",
                ProjectCacheHelper.FormatConnection(cache, "Server=db;User ID=sa;Password=sa;Database=sales"));
        }

        [Fact]
        public void ARemoteClientRefusesASecondLoginOfOneNameAndKeepsNoTraceOfIt()
        {
            var strategy = new ClientLoginStrategy();
            var service = new LoginService();
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            // Both logins send the same hash, so the second login can only be refused for its
            // name, not for its password.
            byte[] hash = SecurityHelper.HashPassword("pw".ToCharArray());
            strategy.LoginUser(service, "127.0.0.1", first, "operator", hash);

            // The second client logs in with the name already logged in; the strategy throws and
            // records nothing for that client.
            Assert.Throws<ProjectSecurityException>(() => strategy.LoginUser(service, "127.0.0.1", second, "operator", hash));
            Assert.Null(strategy.GetUserPerClient(second));
            // Logging off the first client clears the strategy's last user.
            strategy.LogoffUser(service, "operator", first);
            Assert.Null(strategy.LastUser);
        }

        // The runtime server's login service as a remote client reaches it: each login makes its user the last one.
        private sealed class LoginService : ILoginUser
        {
            /// <summary>
            /// Records the user of the most recent hash login, so a test can see what reached the
            /// service.
            /// </summary>
            public IProjectUser LastUser { get; private set; }
            /// <summary>
            /// Only the hash overload and LogoffUser are usable; every other member throws
            /// NotSupportedException, so any other call by the strategy would fail the test.
            /// </summary>
            public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, byte[] hashPassword) { LastUser = new ProjectUser(Guid.NewGuid(), name, hashPassword); }
            public void LoginUser(bool isLocal, string ipAddress, Guid clientId, string name, string password) { throw new NotSupportedException(); }
            public bool CheckPassword(bool isLocal, string ipAddress, string name, byte[] hashPassword) { throw new NotSupportedException(); }
            public void LogoffUser(bool isLocal, string name, Guid clientId) { }
            public IProjectUser GetUser(string userName) { throw new NotSupportedException(); }
            public IProjectUser GetCurrentUserPerClient(Guid clientId) { throw new NotSupportedException(); }
            public string[] LoginUsers { get { throw new NotSupportedException(); } }
            public string[] ProjectUsers { get { throw new NotSupportedException(); } }
            public IProjectRole[] ProjectRoles { get { throw new NotSupportedException(); } }
            public bool IsProtected { get { return false; } }
            public Guid ClientId { get { return Guid.Empty; } }
            /// <summary>
            /// Subscriptions are accepted and dropped, so the event never fires.
            /// </summary>
            public event EventHandler<UserEventArgs> LoginUserChanged { add { } remove { } }
        }
    }

    /// <summary>
    /// Runs inside the separate domain; each scenario method writes its results through Fact for
    /// the test to read back.
    /// </summary>
    public class ObjectModelHostRunner : HostRunner
    {

        public string[] Run(string folder, string scenario)
        {
            // StartHost gets the folder, the host's name and the initializer assemblies; its
            // result is the "init" fact that the Registration test asserts.
            Fact("init", StartHost(folder, "ObjectModel", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService"));

            // The scenario's facts are added after "init", and the string array goes back across
            // the domain.
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Opens a new project on the given file, which becomes Project.Instance, and gives it item
        /// "Item1" with the object Folder1.Obj1 in its primary tree. The project must exist before
        /// the item is added to it. The object's full name comes out as "Folder1.Obj1", as
        /// Lifecycle checks.
        /// </summary>
        private static LocalProjectItem CreateProjectWithItem(string file, out ObjectTreeNode objectNode)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTree tree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            ObjectTreeNode folderNode = tree.RootNode.AddFolderToObjectTreeNode("Folder1");
            objectNode = folderNode.AddTaggedObject("Obj1", TaggedObject.Create());
            return item;
        }

        private void TypeConnectionName(string file)
        {
            ObjectTreeNode objectNode;
            LocalProjectItem item = CreateProjectWithItem(file, out objectNode);
            // The connection list belongs to the item's IConnectionManager service; the dialog
            // edits this same list, so it can be read after OK.
            var connections = ((IConnectionManager)item.GetService(typeof(IConnectionManager))).Connections;
            connections.Add(new StorageConnection("Pg", "Host=localhost", "Main storage", ProviderType.PostgreSql));
            // The verb opens the connections dialog modally on the UI thread. ModalDriver.On gives
            // the handler that drives the dialog once it is shown.
            UiThread.Run(() => ModalDriver.Run(() => ViewController.GetViewController(item).DoVerb(ProjectItemViewController.DataBaseConnectionsVerbId),
                ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    // The grid is a private field of the "ConnectionsEditor" control, reached by
                    // field name.
                    var grid = ModalDriver.Field<DataGridView>(ModalDriver.Find(dialog, "ConnectionsEditor"), "_dataGridView_Connections");
                    // Fact "shown" is read before any edit, so it holds the values the dialog
                    // loaded.
                    Fact("shown", grid[0, 0].FormattedValue + "|" + grid[1, 0].FormattedValue);
                    // The user types a new name into the connection's name cell and leaves the cell.
                    grid.CurrentCell = grid[0, 0];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = "Trends";
                    // Marking the cell dirty commits the typed text, so EndEdit writes "Trends"
                    // into the cell before OK is clicked.
                    grid.NotifyCurrentCellDirty(true);
                    grid.EndEdit();
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                })));
            // Read after the dialog closes, so this shows what OK wrote back to the item's
            // connections.
            Fact("afterOk", string.Join(",", connections.Cast<StorageConnection>().Select(c => c.Name)));
            Project.Instance.Save();
            Fact("dirtyAfterSave", Project.Instance.IsDirty);
            // The project is disposed and opened again from the same file, so "reopened" reflects
            // what Save wrote.
            Project.Instance.Dispose();
            Project.Open(file);
            // Single expects exactly one local item and throws if there is any other count.
            var reopened = Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single();
            Fact("reopened", string.Join(",", ((IConnectionManager)reopened.GetService(typeof(IConnectionManager))).Connections.Cast<StorageConnection>().Select(c => c.Name)));
        }

        private void Registration(string folder, string file)
        {
            ObjectTreeNode objectNode;
            LocalProjectItem item = CreateProjectWithItem(file, out objectNode);
            Fact("itemController", ViewController.GetViewController(item).GetType().Name);
            Fact("objectController", ViewController.GetViewController(objectNode).GetType().Name);
            Fact("alarmWizards", Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewAlarmWizard").Length);
            // A non-null id means TaggedObject has been registered with the object factory.
            Fact("taggedObjectReader", ObjectFactory.GetIdFromType(typeof(TaggedObject)) != null);
            Fact("projectStructure", new ProjectServer().GetService(typeof(ProjectStructure)) != null);
            // All three services must be present on the item for the fact to be True.
            Fact("itemServices", item.GetService(typeof(Ralvatix.ObjectModel.ConnectionManaging.IConnectionManager)) != null
                && item.GetService(typeof(Ralvatix.ObjectModel.ReservationManaging.ReservationManager)) != null
                && item.GetService(typeof(Ralvatix.ObjectModel.ScriptManaging.TaggedObjectScriptManager)) != null);
        }

        private void Lifecycle(string folder, string file)
        {
            ObjectTreeNode objectNode;
            LocalProjectItem item = CreateProjectWithItem(file, out objectNode);
            // The ids are kept because the reopened project has new instances; items and nodes are
            // found again by id.
            Guid itemId = item.Id, objectId = objectNode.Id, projectId = Project.Instance.Id;
            Project.Instance.Port = 4444;
            // Item2 is saved with the project; its file is overwritten below so that only it fails
            // to load.
            LocalProjectItem broken = LocalProjectItem.Create("Item2", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(broken);
            Project.Instance.Save();
            Fact("projectId", projectId);
            // The project file must hold the item's path relative to the project, not an absolute
            // one.
            Fact("relativeItemPath", File.ReadAllText(file).Contains("Path=\"Item1.kritem\""));
            try
            {
                Project.Create(Path.Combine(folder, "other.krproj"));
            }
            catch (Exception e)
            {
                Fact("createWhileOpen", e.GetType().Name);
            }
            Project.Instance.Dispose();

            // Three arbitrary bytes replace the saved Item2 file, so reading it fails when the
            // project opens.
            File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(file), "Item2.kritem"), new byte[] { 1, 2, 3 });
            try
            {
                // Open reports the failed item as a CompoundException but still leaves the project
                // open, which the facts after the catch depend on.
                Project.Open(file);
            }
            catch (CompoundException e)
            {
                Fact("brokenNamed", e.ToString().Contains("Item2.kritem"));
            }
            Fact("goodItemLoaded", Project.Instance != null && Project.Instance.ProjectItems[itemId] != null);
            Fact("reopenedProjectId", Project.Instance.Id);
            Fact("reopenedPort", Project.Instance.Port);
            IProjectItem reopened = Project.Instance.ProjectItems[itemId];
            Fact("reopenedItem", reopened.Name);
            Fact("reopenedDirty", ((IPersistenceService)reopened.GetService(typeof(IPersistenceService))).IsDirty);
            // The object is found by its saved id in the reopened item's primary tree.
            var node = (ObjectTreeNode)reopened.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[objectId];
            Fact("reopenedObject", node.FullName);
            Fact("reopenedStoredObject", ((ITaggedObjectTreeNode)node).StoredObject != null);
        }

        private void CopyAndBackup(string folder, string file)
        {
            ObjectTreeNode objectNode;
            LocalProjectItem item = CreateProjectWithItem(file, out objectNode);
            Guid itemId = item.Id;
            // An item in a folder of its own, as the new-item wizard makes it: the copy of the reopened project, opened unsaved, finds it under the same folder.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create(Path.Combine("Sub", "Item2.kritem"), ProjectItemType.Normal));
            Project.Instance.Save();
            Project.Instance.Dispose();
            // The copy is taken from a reopened project, not from the one still in memory.
            Project.Open(file);
            string copyFolder = Path.Combine(folder, "copy");
            Directory.CreateDirectory(copyFolder);
            string copy = Path.Combine(copyFolder, "Q.krproj");
            // CopyProjectTo writes the project and its items under the new folder with the name
            // "Q.krproj".
            Project.Instance.CopyProjectTo(copy);
            Project.Instance.Dispose();

            // Opening the copy must find Item1 by the same id and Item2 in its "Sub" folder.
            Project.Open(copy);
            IProjectItem copied = Project.Instance.ProjectItems[itemId];
            Fact("copyOpened", copied != null);
            Fact("copyItemFile", copied.FileName);
            Fact("copySubItem", Project.Instance.ProjectItems.Cast<IProjectItem>().Any(i => i.Name == "Item2"));
            // The backups go beside their files with ".backup" added, for both the project file
            // and Item1's file.
            BackUpHelper.SaveBackUp(Project.Instance);
            Fact("projectBackup", File.Exists(copy + ".backup"));
            Fact("itemBackup", File.Exists(Path.Combine(copyFolder, "Item1.kritem.backup")));
        }

        private void Modes(string folder, string file)
        {
            ObjectTreeNode objectNode;
            LocalProjectItem item = CreateProjectWithItem(file, out objectNode);
            // Switching off design mode puts every item into runtime; the facts read the item's
            // state, read-only flag and the object's data access type.
            Project.Instance.IsDesignMode = false;
            Fact("runtimeState", item.ProjectItemState);
            Fact("runtimeReadOnly", item.IsReadOnly);
            // In runtime the object's data access is a TaggedObjectRuntime; after the switch back
            // it no longer is.
            Fact("runtimeObject", ((ITaggedObjectTreeNode)objectNode).DataAccess is TaggedObjectRuntime);
            try
            {
                item.Name = "Renamed";
            }
            catch (Exception e)
            {
                Fact("renameInRuntime", e.GetType().Name);
            }
            // Returning to design mode must undo both the read-only flag and the runtime data
            // access.
            Project.Instance.IsDesignMode = true;
            Fact("designState", item.ProjectItemState);
            Fact("designReadOnly", item.IsReadOnly);
            Fact("designRuntimeObject", ((ITaggedObjectTreeNode)objectNode).DataAccess is TaggedObjectRuntime);
        }

        private void RolePermission(string file)
        {
            ObjectTreeNode objectNode;
            CreateProjectWithItem(file, out objectNode);
            // Two roles are made; only the Operators role is given "AckCondition" below.
            var operators = new ProjectRole(Guid.NewGuid(), "Operators", "");
            var viewers = new ProjectRole(Guid.NewGuid(), "Viewers", "");
            Project.Instance.SecuritySettings.Roles.AddRange(new[] { operators, viewers });
            var node = (TaggedObjectHolderTreeNode)objectNode;
            // The operators' id goes in the first role array of the SecurityObject; the other
            // three arrays are empty.
            node.SecurityObjects = new SecurityObjectCollection(new Dictionary<string, SecurityObject>
            {
                { "AckCondition", new SecurityObject(new[] { operators.Id }, new Guid[0], new Guid[0], new Guid[0]) }
            });
            // The runtime security service is taken before the switch to runtime, then used for
            // login and permission checks.
            var security = (Project.RuntimeSecurityService)Project.Instance.RunTimeSecurity;
            Project.Instance.IsDesignMode = false;
            foreach (ProjectRole role in new[] { operators, viewers })
            {
                // The user's name is the fact name, so the facts come out as "operator" and
                // "viewer".
                string name = role == operators ? "operator" : "viewer";
                var user = new ProjectUser(Guid.NewGuid(), name, SecurityHelper.HashPassword("pw".ToCharArray()));
                user.RolesId.Add(role.Id);
                Project.Instance.SecuritySettings.Users.Add(user);
                Guid client = Guid.NewGuid();
                // Each user logs in on a new client id with the same "pw" hash that the user was
                // created with.
                security.LoginUser(false, "127.0.0.1", client, name, SecurityHelper.HashPassword("pw".ToCharArray()));
                // The check asks whether this client's user may do "AckCondition" on the node,
                // with the node's own security objects.
                Fact(name, security.CheckPremissionForUsers(client, new[] { name }, node.SecurityObjects, "AckCondition", node));
            }
            // The project goes back to design mode at the end of the scenario.
            Project.Instance.IsDesignMode = true;
        }

        private void Protection(string folder, string file)
        {
            ObjectTreeNode objectNode;
            LocalProjectItem item = CreateProjectWithItem(file, out objectNode);
            Guid itemId = item.Id;
            var protection = (IProtectionService)item.GetService(typeof(IProtectionService));
            // Lock returns whether the item was locked; a locked item is then read-only.
            Fact("locked", protection.Lock(string.Empty, "secret", false));
            Fact("readOnlyWhenLocked", item.IsReadOnly);
            Fact("wrongPassword", protection.Unlock("wrong"));
            Fact("rightPassword", protection.Unlock("secret"));
            Fact("readOnlyWhenUnlocked", item.IsReadOnly);
            // The item is unlocked when saved; only the reopen shows whether the lock itself was
            // kept.
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            Fact("readOnlyAfterReopen", Project.Instance.ProjectItems[itemId].IsReadOnly);
        }

        private void RenameItem(string file)
        {
            ObjectTreeNode objectNode;
            LocalProjectItem item = CreateProjectWithItem(file, out objectNode);
            Guid objectId = objectNode.Id;
            // The item is saved first, so it has a file before it is renamed.
            Project.Instance.Save();
            // The explorer's rename of a saved item; then a new item of the old name.
            ViewController.GetViewController(item).Name = "Plant";
            // A new item takes the name "Item1" after the rename, so both items must keep their
            // own files.
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Item1", ProjectItemType.Normal));
            SaveAndReopen(file);
            // Each reopened item is listed as its name and whether it still holds the original
            // object, for example "Plant:True".
            Fact("reopenedItems", string.Join(",", Project.Instance.ProjectItems.OfType<LocalProjectItem>().Select(reopened => reopened.Name + ":"
                + reopened.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap.Contains(objectId))));
        }

        // Saves and opens the project again; an item that fails to load is left out (the project's load errors).
        private static void SaveAndReopen(string file)
        {
            // Save and Dispose come before Open, so everything read afterwards comes from the
            // files.
            Project.Instance.Save();
            Project.Instance.Dispose();
            try
            {
                // A CompoundException is swallowed, so the scenario goes on with whatever did
                // load.
                Project.Open(file);
            }
            catch (CompoundException)
            {
            }
        }

        private void TwoLibrariesOfOneName(string file)
        {
            Project.Create(file);
            // The new-item dialog hands the library wizard the same file for the default name while the first is unsaved.
            string itemFile = Path.Combine(Path.GetDirectoryName(file), "Library", "Library.kritem");
            // Two libraries are made in turn, one with tag type "Level", one with "Flow", so the
            // reopen shows which type stayed with which library.
            foreach (string type in new[] { "Level", "Flow" })
            {
                // Both calls get the same item file, as the dialog gives it for the default name.
                new NewLibraryProjectItemWizard().Activate(file, itemFile, false);
                // The library the wizard just added is taken as the last item in the project.
                var library = (LocalProjectItem)Project.Instance.ProjectItems.Last();
                library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(new TagDescriptorTypeTreeNode(type, new TagDescriptorType()));
            }
            // The listing after the reopen must keep each library's name and the tag type that was
            // added to it.
            SaveAndReopen(file);
            Fact("reopenedLibraries", string.Join(",", Project.Instance.ProjectItems.OfType<LocalProjectItem>().Select(library => library.Name + ":"
                + string.Join("|", library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Cast<ObjectTreeNode>().Select(type => type.Name)))));
        }
    }

    /// <summary>
    /// Implements the host's application control and progress callback with empty members; only the
    /// single-instance name carries a value.
    /// </summary>
    public class ObjectModelHostControl : IApplicationControl, IOperationProgressCallback
    {
        /// <summary>
        /// Static and settable, so the instance name can be set before the host reads
        /// SingleInstanceName.
        /// </summary>
        public static string InstanceName;

        public string SingleInstanceName => InstanceName;

        /// <summary>
        /// BeginInit hands back this object as the progress callback, so Start, Progress and Stop
        /// reach the empty methods below.
        /// </summary>
        public IOperationProgressCallback BeginInit() => this;
        public void EndInit() { }
        public void Run() { }
        public void Exit() { }
        public void SendMessage(string message) { }
        public void Dispose() { }
        public void Start(int steps) { }
        public void Progress(string name) { }
        public void Stop() { }
    }
}

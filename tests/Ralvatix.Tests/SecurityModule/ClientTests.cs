/*
 * Exercises the client-side Security object against an in-memory control service. The constructor
 * registers ControlService on a ServerHost under the database-query module id and initialises
 * Security through a DataServer on that host. Every request that Security or its configurator
 * sends therefore lands in ControlService, which reads or changes the _users and _roles lists and
 * writes an error code into the answer. xUnit builds a new instance for each test, so each test
 * starts with empty lists and a fresh Security. Tests also seed the lists directly and then check
 * what the WinForms screens and view controllers display.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OBRETIX.SecurityModule;
using OBRETIX.SecurityModule.Common;
using OBRETIX.SecurityModule.WinClinet;
using OBRETIX.SecurityModule.WTClient;
using OBRETIX.SecurityModule.WTClient.ViewControllers;
using Ralvatix.ControlService.Interfaces;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.WT.Tools;
using WideTrackServer;
using WT.DataBase;
using WT.DataBase.Request;
using Xunit;

namespace Ralvatix.Tests.SecurityModule
{
    /// <summary>
    /// The configurator half. The control service is not in the repository: the server here answers the
    /// database requests of a few kinds from memory, in the control service's answer format.
    /// </summary>
    public class ClientTests
    {
        /// <summary>
        /// Users the handler keeps in memory; tests add to this list directly to control what list
        /// requests return.
        /// </summary>
        private readonly List<UserInfo> _users = new List<UserInfo>();
        private readonly List<RoleInfo> _roles = new List<RoleInfo>();
        private readonly Security _security = new Security();

        public ClientTests()
        {
            ServerHost host = new ServerHost();
            // Every database query that Security sends arrives at ControlService together with its
            // session, query tag and answer saver.
            host.RegisterModule((int)QueryIdentifiers.DBQueriesID, ControlService);
            _security.Init(null, new WideTrackServers(new DataServer(host, Guid.NewGuid()), "Administrator"));
        }

        /// <summary>
        /// Reads the command number from the query and dispatches on it. The add commands load one
        /// record from each child tag. The list commands write ErrorCode, then every record, and
        /// return early so the code is not written a second time. Any other command falls through
        /// to the final ErrorCode write with NoErrors.
        /// </summary>
        private void ControlService(Guid session, IDataLoadTag query, IDataSaver answer)
        {
            int command;
            query.GetAttribute(EDefault.Command, out command);
            int error = (int)ErrCodes.NoErrors;
            switch ((DbQueriesType)command)
            {
                case DbQueriesType.AddUser:
                    foreach (IDataLoadTag tag in query.Tags)
                    {
                        UserInfo user = new UserInfo();
                        user.Load(tag);
                        // Duplicates are judged by Login alone: two User("operator") records have
                        // different random IDs, yet the second is refused.
                        if (_users.Exists(u => u.Login == user.Login))
                        {
                            error = (int)ErrCodes.Error;
                            // The message is written once for each refused tag, but the error code
                            // only once, at the end.
                            answer.WriteAttribute((int)CommonParameter.ErrorMessage, "User exists");
                        }
                        else
                            _users.Add(user);
                    }
                    break;
                case DbQueriesType.GetUsersList:
                    answer.WriteAttribute((int)CommonParameter.ErrorCode, error);
                    foreach (UserInfo user in _users)
                        user.Save(answer, false);
                    return;
                case DbQueriesType.AddRole:
                    foreach (IDataLoadTag tag in query.Tags)
                    {
                        RoleInfo role = new RoleInfo();
                        role.Load(tag);
                        // Roles are added without any duplicate check.
                        _roles.Add(role);
                    }
                    break;
                case DbQueriesType.GetRolesList:
                // Both role commands receive the same list.
                case DbQueriesType.GetConfiguratedRolesList:
                    answer.WriteAttribute((int)CommonParameter.ErrorCode, error);
                    foreach (RoleInfo role in _roles)
                        role.Save(answer);
                    return;
            }
            answer.WriteAttribute((int)CommonParameter.ErrorCode, error);
        }

        private static RoleInfo Role(string name)
        {
            // Each call makes a new random ID, so two roles with the same name are still distinct
            // records.
            return new RoleInfo { ID = Guid.NewGuid(), Name = name, Description = "" };
        }

        private static UserInfo User(string login)
        {
            return new UserInfo { ID = Guid.NewGuid(), Login = login, Password = "pw", FullName = login, Description = "", Enable = true };
        }

        [Fact]
        public void RequestsGoToTheControlService_ErrorsAndLostConnectionAreReported()
        {
            string message;
            // The first add passes; a second add with the same login gets the handler's "User
            // exists" message back through Security.
            Assert.True(_security.AddUser(User("operator"), out message));
            UserInfo[] users;
            Assert.True(_security.GetUsersList(out users, out message));
            Assert.Equal("operator", Assert.Single(users).Login);

            Assert.False(_security.AddUser(User("operator"), out message));
            Assert.Equal("User exists", message);

            Security offline = new Security();
            // A DataServer with no host and an empty Guid has nothing to answer it, so the request
            // fails with the connection message instead of a handler error.
            offline.Init(null, new WideTrackServers(new DataServer(null, Guid.Empty), "Administrator"));
            Assert.False(offline.AddUser(User("operator"), out message));
            Assert.StartsWith("Cannot connect to the control service (", message);

            UserInfo added = new UserInfo();
            // The configurator's AddUser goes through the same handler and then raises UserAdded
            // with the added record.
            _security.SecurityConfigurator.UserAdded += (s, e) => added = e.UserInfo;
            _security.SecurityConfigurator.AddUser(User("engineer"));
            Assert.Equal("engineer", added.Login);
        }

        [Fact]
        public void ScreensListAndFollowTheConfigurator()
        {
            _users.Add(User("operator"));
            _roles.Add(Role("Operators"));
            WTSecurityConfigurator configurator = _security.SecurityConfigurator;

            // The list is filled from _users when the control is created; the later
            // configurator.AddUser appends to it without a new control.
            Control users = configurator.CreateUsersManagerConfiguratorControl(true);
            // Find with true also searches nested children; [0] throws if no control has that
            // name.
            ListView usersList = (ListView)users.Controls.Find("usersListView", true)[0];
            Assert.Equal(new[] { "operator" }, Texts(usersList));
            configurator.AddUser(User("engineer"));
            Assert.Equal(new[] { "operator", "engineer" }, Texts(usersList));

            Control roles = configurator.CreateRolesManagerConfiguratorControl(true);
            ListView rolesList = (ListView)roles.Controls.Find("rolesListView", true)[0];
            configurator.AddRole(Role("Engineers"));
            Assert.Equal(new[] { "Operators", "Engineers" }, Texts(rolesList));

            using (PermissionsConfiguratorWindow window = new PermissionsConfiguratorWindow())
            {
                // Initialize is called with the project-manager permission set, and the list then
                // shows the two role names and no user logins.
                Assert.True(window.Initialize(configurator, PPDProjectManagerPermissionInfo.Instance));
                ListView granted = (ListView)window.Controls.Find("rolesAndUsersListView", true)[0];
                Assert.Equal(new[] { "Operators", "Engineers" }, Texts(granted));
            }
        }

        [Fact]
        public void InitializerRegistersControllers_SecurityLoadsUsersThenGroups()
        {
            // Registers the view controllers so GetViewController can resolve them. DeferredLoad
            // then fills Items with users at index 0 and groups at index 1.
            new AssemblyInitializer().Initialize();
            _security.DeferredLoad();

            Assert.IsType<Users>(_security.Items[0]);
            Assert.IsType<Groups>(_security.Items[1]);
            Assert.IsType<SecurityViewController>(ViewController.GetViewController(_security));
            UsersViewController usersController = Assert.IsType<UsersViewController>(ViewController.GetViewController(_security.Items[0]));
            Assert.IsType<GroupsViewController>(ViewController.GetViewController(_security.Items[1]));

            // The user is added after the controller exists but before its Control is read, and
            // the list shows it.
            _users.Add(User("operator"));
            ListView usersList = (ListView)usersController.Control.Controls.Find("usersListView", true)[0];
            Assert.Equal(new[] { "operator" }, Texts(usersList));
        }

        /// <summary>
        /// Keeps the items in display order, because the asserts compare against ordered arrays.
        /// </summary>
        private static string[] Texts(ListView list)
        {
            List<string> texts = new List<string>();
            foreach (ListViewItem item in list.Items)
                texts.Add(item.Text);
            return texts.ToArray();
        }
    }
}

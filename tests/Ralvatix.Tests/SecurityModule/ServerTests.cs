/*
 * Drives the server-side SecurityModule directly: each request is one BIN element carrying a
 * CUR_INTERFACE number and parameters, passed to ParseRequest, and the module's answer element is
 * read back. The constructor gives each test a module over a file database wrapped in a
 * SystemEnviroment, already initialised. Login sends SECURITY_START_WORK and returns the session
 * Guid that later requests and SecurityCheckUserAction take. The tests cover user and role
 * administration, login and session replacement, permissions granted through roles, rebuilding a
 * module from the same database, and error code 5 when the database refuses to save. For the last
 * case, two nested store classes are registered on their own databases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OBRETIX.SecurityModule.Common;
using Ralvatix.ControlService.Interfaces;
using Ralvatix.TDS.Tools.ClientServer;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;
using WT.DataBase.Setting;
using WT.Server;
using Xunit;
using Module = OBRETIX.SecurityModule.Server.SecurityModule;

namespace Ralvatix.Tests.SecurityModule
{
    /// <summary>The server half: requests in BIN packets, as the WideTrack server hands them to the module.</summary>
    public class ServerTests
    {
        /// <summary>
        /// Kept in a field so a second module can Load what the first one saved.
        /// </summary>
        private readonly FileDataBaseLoadAccess _db = new FileDataBaseLoadAccess();
        private readonly SystemEnviroment _env;
        private readonly Module _module;

        public ServerTests()
        {
            // The environment also collects events, which a test reads back from _env.Events.
            _env = new SystemEnviroment(_db);
            _module = new Module(_env);
            // After Initialise, "Administrator" with an empty password logs in, and AdminSession
            // relies on this.
            _module.Initialise();
        }

        /// <summary>Runs one request element through ParseRequest and returns the answer element.</summary>
        private static IDataLoadTag Request(Module module, Guid session, RequestInterfaces kind, CreateRequestDelegete body)
        {
            ISavedData query;
            // The query is written and its saver closed before the loader below reads it.
            using (BINDataSaver saver = new BINDataSaver(out query))
            {
                saver.WriteStartElement(EDefault.Query);
                // CUR_INTERFACE selects the request type; body, when given, adds the parameters
                // for that type.
                saver.WriteAttribute((int)DataTags.CUR_INTERFACE, (int)kind);
                if (body != null)
                    body(saver);
                saver.WriteEndElement();
            }
            ISavedData answer;
            using (BINDataLoader loader = new BINDataLoader(query))
            using (BINDataSaver saver = new BINDataSaver(out answer))
            {
                saver.WriteStartElement(EDefault.Query);
                // Each child of the root, here the single query element, goes to the module along
                // with the caller's session, and the module writes its answer into the saver.
                foreach (IDataLoadTag tag in loader.RootTag.Tags)
                    module.ParseRequest(tag, saver, session);
                saver.WriteEndElement();
            }
            // Returns the first answer element, or null if the module wrote none.
            foreach (IDataLoadTag tag in new BINDataLoader(answer).RootTag.Tags)
                return tag;
            return null;
        }

        private static Guid Login(Module module, string login, string password, out int error, out string text)
        {
            // No session exists yet, so Guid.Empty is sent; the fixed PCID only fills the required
            // attribute.
            IDataLoadTag answer = Request(module, Guid.Empty, RequestInterfaces.SECURITY_START_WORK, s =>
            {
                s.WriteAttribute((int)DataTags.CLIENT_TYPE, (int)EClientTypes.Client);
                s.WriteAttribute((int)DataTags.USER_LOGIN, login);
                s.WriteAttribute((int)DataTags.PASSWORD, password);
                s.WriteAttribute((int)DataTags.PCID, "pc1");
            });
            Guid session;
            // On a refused login the tests expect Guid.Empty here, together with the error code
            // and description read below.
            answer.GetAttribute((int)DataTags.USER_SESSION_ID, out session);
            error = 0;
            text = null;
            answer.GetAttribute((int)DataTags.ERR_CODE, out error);
            answer.GetAttribute((int)DataTags.ERR_DESCRIPTION, out text);
            return session;
        }

        private static Guid AdminSession(Module module)
        {
            int error; string text;
            return Login(module, "Administrator", "", out error, out text);
        }

        private static UserInfo NewUser(string login, string password)
        {
            return new UserInfo { ID = Guid.NewGuid(), Login = login, Password = password, FullName = login, Description = "", Enable = true };
        }

        private static void AddUser(Module module, Guid session, UserInfo user)
        {
            // The module's answer is thrown away, so a failed add is not noticed here.
            Request(module, session, RequestInterfaces.SECURITY_ADD_USER, s => user.Save(s, true));
        }

        /// <summary>
        /// Each child of a list answer is one UserInfo record, and the order is kept as the module
        /// wrote it.
        /// </summary>
        private static List<string> Logins(IDataLoadTag answer)
        {
            List<string> logins = new List<string>();
            foreach (IDataLoadTag tag in answer.Tags)
            {
                UserInfo info = new UserInfo();
                info.Load(tag);
                logins.Add(info.Login);
            }
            return logins;
        }

        /// <summary>The module's records store on a database that goes away: while Fail is set every save throws.</summary>
        private sealed class FailingStore : ISavingModule
        {
            /// <summary>
            /// Left false while the test sets up so the role add is saved, then set to true to make
            /// later saves throw.
            /// </summary>
            public bool Fail;
            public Guid ID { get { return new Guid("88888888-0000-0000-0000-D1E372486062"); } }
            public string StorageName { get { return "Security"; } }

            /// <summary>
            /// While Fail is set, every transaction element the database applies throws an
            /// IOException. The test expects error 5 and no change in memory as a result.
            /// </summary>
            public void Apply(TransactionElement element)
            {
                if (Fail)
                    throw new IOException("The database is gone.");
            }
        }

        /// <summary>A sessions store that is not the module's own, so no session can be saved.</summary>
        private sealed class ForeignSessionStore : IOBDSavingModule
        {
            /// <summary>
            /// Reports the same ID as SecurityOBDSavingModule._id while being a different class
            /// with no saving code.
            /// </summary>
            public Guid ID { get { return OBRETIX.SecurityModule.Server.SecurityOBDSavingModule._id; } }
            public string Name { get { return "SecurityOBD"; } }
        }

        /// <summary>
        /// Reads the ERR_CODE attribute from an answer element.
        /// </summary>
        private static int Error(IDataLoadTag answer)
        {
            int error = 0;
            answer.GetAttribute((int)DataTags.ERR_CODE, out error);
            return error;
        }

        [Fact]
        public void AdministratorAddsAndListsUsers_AnonymousIsRefused()
        {
            Guid admin = AdminSession(_module);
            AddUser(_module, admin, NewUser("operator", "pw"));

            List<string> logins = Logins(Request(_module, admin, RequestInterfaces.SECURITY_GET_USERS_LIST, null));
            // The built-in Administrator comes first, followed by users in the order they were
            // added.
            Assert.Equal(new[] { "Administrator", "operator" }, logins.ToArray());
            Assert.Contains(_env.Events, e => e.Text == "User 'operator' added.");

            // A random session that never logged in gets a nonzero error code and no user records.
            IDataLoadTag refused = Request(_module, Guid.NewGuid(), RequestInterfaces.SECURITY_GET_USERS_LIST, null);
            int error;
            refused.GetAttribute((int)DataTags.ERR_CODE, out error);
            Assert.NotEqual(0, error);
            Assert.Empty(Logins(refused));
        }

        [Fact] // Roles and role assignment
        public void RoleIsAddedAndAssignedToUser()
        {
            Guid admin = AdminSession(_module);
            UserInfo user = NewUser("operator", "pw");
            AddUser(_module, admin, user);
            RoleInfo role = new RoleInfo { ID = Guid.NewGuid(), Name = "Operators", Description = "" };
            Request(_module, admin, RequestInterfaces.SECURITY_ADD_ROLE, s => role.Save(s));
            // The role and the user are both named by Guid in the ROLE_ID and USER attributes.
            Request(_module, admin, RequestInterfaces.SECURITY_ASSIGN_USER_ROLE, s =>
            {
                s.WriteAttribute((int)DataTags.ROLE_ID, role.ID);
                s.WriteAttribute((int)DataTags.USER, user.ID);
            });

            // GET_USER_ROLES takes the user ID in OBJECT_ID and answers with one child per role,
            // each holding the role's Guid as its value.
            IDataLoadTag answer = Request(_module, admin, RequestInterfaces.SECURITY_GET_USER_ROLES, s => s.WriteAttribute((int)DataTags.OBJECT_ID, user.ID));
            List<Guid> roles = new List<Guid>();
            foreach (IDataLoadTag tag in answer.Tags)
            {
                Guid id;
                tag.GetValue(out id);
                roles.Add(id);
            }
            Assert.Equal(new[] { role.ID }, roles.ToArray());
        }

        [Fact]
        public void LoginChecksPassword_SecondLoginReplacesSession_DisconnectCloses()
        {
            AddUser(_module, AdminSession(_module), NewUser("operator", "pw"));
            int error; string text;
            Guid refused = Login(_module, "operator", "wrong", out error, out text);
            // A wrong password gives error 1, the message below and no session.
            Assert.Equal(1, error);
            Assert.Equal("Invalid user name or password.", text);
            Assert.Equal(Guid.Empty, refused);

            Guid first = AdminSession(_module);
            // With empty object and action ids, these checks pass or fail only according to
            // whether the session is still live.
            Assert.True(_module.SecurityCheckUserAction(Guid.Empty, Guid.Empty, first, false));
            // A second login by the same user replaces the earlier session, so first stops
            // passing.
            Guid second = AdminSession(_module);
            Assert.False(_module.SecurityCheckUserAction(Guid.Empty, Guid.Empty, first, false));
            Assert.True(_module.SecurityCheckUserAction(Guid.Empty, Guid.Empty, second, false));

            Request(_module, Guid.Empty, RequestInterfaces.SECURITY_START_WORK, s =>
            {
                // The Disconnect client type closes the session named in USER_SESSION_ID, even
                // though the request itself carries Guid.Empty.
                s.WriteAttribute((int)DataTags.CLIENT_TYPE, (int)EClientTypes.Disconnect);
                s.WriteAttribute((int)DataTags.USER_SESSION_ID, second);
            });
            Assert.False(_module.SecurityCheckUserAction(Guid.Empty, Guid.Empty, second, false));
        }

        [Fact]
        public void PermissionPassesOnlyThroughRole()
        {
            Guid admin = AdminSession(_module);
            // The project-manager actions must be registered before they can be granted or
            // checked.
            Assert.True(_module.RegisterSecurityActions(PPDProjectManagerPermissionInfo.Instance));
            UserInfo user = NewUser("operator", "pw");
            AddUser(_module, admin, user);
            RoleInfo role = new RoleInfo { ID = Guid.NewGuid(), Name = "Operators", Description = "" };
            Request(_module, admin, RequestInterfaces.SECURITY_ADD_ROLE, s => role.Save(s));
            Request(_module, admin, RequestInterfaces.SECURITY_ASSIGN_USER_ROLE, s =>
            {
                s.WriteAttribute((int)DataTags.ROLE_ID, role.ID);
                s.WriteAttribute((int)DataTags.USER, user.ID);
            });
            int error; string text;
            Guid session = Login(_module, "operator", "pw", out error, out text);
            Guid project = PPDProjectManagerPermissionInfo.idPPDProjectManager;

            // Before the grant the operator is refused; afterwards ProjectStart passes through the
            // role only, ProjectStop stays refused, the administrator passes ProjectStop without
            // any grant, and an unknown session is refused.
            Assert.False(_module.SecurityCheckUserAction(project, PPDProjectManagerPermissionInfo.ProjectStart, session, false));
            Request(_module, admin, RequestInterfaces.SECURITY_ASSIGN_ROLE_PERMISSIONS,
                s => new ActionPermissionInfo(role.ID, project, PPDProjectManagerPermissionInfo.ProjectStart).Save(s));
            Assert.True(_module.SecurityCheckUserAction(project, PPDProjectManagerPermissionInfo.ProjectStart, session, false));
            Assert.False(_module.SecurityCheckUserAction(project, PPDProjectManagerPermissionInfo.ProjectStop, session, false));
            Assert.True(_module.SecurityCheckUserAction(project, PPDProjectManagerPermissionInfo.ProjectStop, admin, false));
            Assert.False(_module.SecurityCheckUserAction(project, PPDProjectManagerPermissionInfo.ProjectStart, Guid.NewGuid(), false));
        }

        [Fact]
        public void LoadRebuildsUsersRolesAndSessionsFromTheDatabase()
        {
            Guid admin = AdminSession(_module);
            AddUser(_module, admin, NewUser("operator", "pw"));
            RoleInfo role = new RoleInfo { ID = Guid.NewGuid(), Name = "Operators", Description = "" };
            Request(_module, admin, RequestInterfaces.SECURITY_ADD_ROLE, s => role.Save(s));

            // The new module runs Load on the same database without Initialise, and the admin
            // session from the first module is still accepted, so sessions are rebuilt as well.
            Module restarted = new Module(new SystemEnviroment(_db));
            restarted.Load(_db);

            Assert.Equal(new[] { "Administrator", "operator" }, Logins(Request(restarted, admin, RequestInterfaces.SECURITY_GET_USERS_LIST, null)).ToArray());
            List<string> roles = new List<string>();
            foreach (IDataLoadTag tag in Request(restarted, admin, RequestInterfaces.SECURITY_GET_ROLE_LIST, null).Tags)
            {
                RoleInfo info = new RoleInfo();
                info.Load(tag);
                roles.Add(info.Name);
            }
            // The names are sorted so the assert does not depend on the order of the role list;
            // Administrators is built in.
            roles.Sort();
            Assert.Equal(new[] { "Administrators", "Operators" }, roles.ToArray());
        }

        [Fact] // on a failing database: 5 is DataBaseError
        public void ChangesTheDatabaseRefusesAreReportedAndNotKept()
        {
            FailingStore store = new FailingStore();
            // A separate database with FailingStore registered, so the shared _db is untouched.
            FileDataBaseLoadAccess db = new FileDataBaseLoadAccess();
            db.AddSavingModule(store);
            Module module = new Module(new SystemEnviroment(db));
            module.Initialise();
            Guid admin = AdminSession(module);
            Assert.True(module.RegisterSecurityActions(PPDProjectManagerPermissionInfo.Instance));
            RoleInfo role = new RoleInfo { ID = Guid.NewGuid(), Name = "Operators", Description = "" };
            Request(module, admin, RequestInterfaces.SECURITY_ADD_ROLE, s => role.Save(s));

            store.Fail = true;
            // The add is refused with 5, and the list that follows still holds only Administrator,
            // so the module did not keep the user in memory.
            Assert.Equal(5, Error(Request(module, admin, RequestInterfaces.SECURITY_ADD_USER, s => NewUser("operator", "pw").Save(s, true))));
            Assert.Equal(new[] { "Administrator" }, Logins(Request(module, admin, RequestInterfaces.SECURITY_GET_USERS_LIST, null)).ToArray());
            Assert.Equal(5, Error(Request(module, admin, RequestInterfaces.SECURITY_ASSIGN_ROLE_PERMISSIONS,
                s => new ActionPermissionInfo(role.ID, PPDProjectManagerPermissionInfo.idPPDProjectManager, PPDProjectManagerPermissionInfo.ProjectStart).Save(s))));
        }

        [Fact] // on a database that cannot keep sessions: 5 is DataBaseError
        public void LoginWhoseSessionCannotBeSavedFailsAgainAndAgain()
        {
            FileDataBaseLoadAccess db = new FileDataBaseLoadAccess();
            // The ForeignSessionStore holds the session store's ID, so a login cannot save its
            // session.
            db.AddOBDSavingModule(new ForeignSessionStore());
            Module module = new Module(new SystemEnviroment(db));
            module.Initialise();
            // Two rounds show that a failed login leaves nothing behind that changes the next
            // attempt.
            for (int i = 0; i < 2; i++)
            {
                int error; string text;
                Assert.Equal(Guid.Empty, Login(module, "Administrator", "", out error, out text));
                Assert.Equal(5, error);
                Assert.Contains("A database error occurred.", text);
            }
        }
    }
}

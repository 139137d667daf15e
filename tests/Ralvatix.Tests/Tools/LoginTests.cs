/*
 * Exercises login and logout against a project created in a temporary folder: directly through
 * LoginHelper, through the login and logoff dialogs, and with a service container that has no
 * login service. The test runs LoginRunner in its own domain through HostRunner.InDomain. The
 * runner starts a host, then the Login steps run and each step records a named fact that the test
 * compares. The dialogs are shown modally on a UI thread, and a timer fills and confirms them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Security.Design;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // LoginHelper and the login dialog against the client the programs hand in, the open project, whose
    // ILoginUser service checks the hashed password against the project's users.
    [Collection("Ralvatix.Tools.Host")]
    public class LoginTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance, created by the constructor and removed with its
        /// contents by Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "login-" + Guid.NewGuid().ToString("N"));

        public LoginTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ProjectUserLogsInWithPasswordAndOut_NoServiceDoesNothing()
        {
            // InDomain hands back the recorded facts as a name-to-value dictionary that the
            // asserts look up by key.
            IDictionary<string, string> facts = HostRunner.InDomain<LoginRunner>(runner => runner.Run(folder));

            Assert.Equal("True", facts["init"]);
            // A wrong and an empty password are both refused; Attempt catches the exception and
            // records its type name.
            Assert.Equal("ProjectSecurityException", facts["wrong"]);
            Assert.Equal("ProjectSecurityException", facts["empty"]);
            Assert.Equal("operator", facts["current"]);
            // The count of logged-in users is 0 after Logout, 0 after the logoff dialog, and 0 for
            // a container without ILoginUser.
            Assert.Equal("0", facts["afterLogout"]);
            Assert.Equal("OK", facts["dialog"]);
            Assert.Equal("operator", facts["dialogUser"]);
            Assert.Equal("OK", facts["logoffDialog"]);
            Assert.Equal("0", facts["afterLogoffDialog"]);
            Assert.Equal("0", facts["noService"]);
        }
    }

    public class LoginRunner : HostRunner
    {
        public string[] Run(string folder)
        {
            // Records whether StartHost succeeded with these assemblies before the scenario runs
            // in the folder.
            Fact("init", StartHost(folder, "Login", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel"));
            return RunScenario(folder, "Login");
        }

        private void Login(string file)
        {
            Project.Create(file);
            // The user starts with an empty hash; SetPassword then stores the hash of secret,
            // which login checks against.
            var user = new ProjectUser(Guid.NewGuid(), "operator", new byte[0], AuthenticationType.Local, "", new List<Guid>(), new List<Guid>());
            user.SetPassword("secret");
            Project.Instance.SecuritySettings.Users.Add(user);

            // The refused attempts run before the successful login, so they meet a user who is not
            // logged in yet.
            Fact("wrong", Attempt("wrong"));
            Fact("empty", Attempt(""));
            LoginHelper.Login(Project.Instance, "operator", "secret");
            Fact("current", LoginHelper.GetCurrentUserName(Project.Instance));
            LoginHelper.Logout(Project.Instance, "operator");
            Fact("afterLogout", LoginHelper.GetLoginUsers(Project.Instance).Length);

            // The devenv's "Login" and "Logoff" commands: the dialogs over the project's ILoginUser service.
            var login = (ILoginUser)Project.Instance.GetService(typeof(ILoginUser));
            // The form is created inside ShowAndOk, on the UI thread that shows it; the fill step
            // types the user and password before OK.
            Fact("dialog", ShowAndOk(() => new LoginUserForm(login, true, login.ClientId), form =>
            {
                form.Controls.Find("m_cbLogin", true)[0].Text = "operator";
                form.Controls.Find("m_tbPassword", true)[0].Text = "secret";
            }));
            Fact("dialogUser", LoginHelper.GetCurrentUserName(Project.Instance));
            // Logoff takes no input: OK alone logs off the current user, which the count after it
            // confirms.
            Fact("logoffDialog", ShowAndOk(() => new LogoffUserForm(login, true, login.ClientId), form => { }));
            Fact("afterLogoffDialog", LoginHelper.GetLoginUsers(Project.Instance).Length);

            // An empty ServiceContainer offers no ILoginUser, so Login changes nothing and no
            // users are reported.
            var noLoginService = new ServiceContainer();
            LoginHelper.Login(noLoginService, "operator", "secret");
            Fact("noService", LoginHelper.GetLoginUsers(noLoginService).Length);
        }

        // Shows the dialog modally on a UI thread; once it is visible, fills it and presses its OK button.
        private static string ShowAndOk(Func<Form> create, Action<Form> fill)
        {
            string result = null;
            UiThread.Run(delegate
            {
                using (Form form = create())
                using (var timer = new Timer { Interval = 100 })
                {
                    timer.Tick += delegate
                    {
                        // Early ticks can come before ShowDialog has made the form visible;
                        // filling waits until it is.
                        if (!form.Visible)
                            return;
                        timer.Stop();
                        fill(form);
                        // BeginInvoke queues the click so that it runs after the tick returns,
                        // from the dialog's own message loop, and closes it with its result.
                        form.BeginInvoke((Action)((Button)form.Controls.Find("m_btnOk", true)[0]).PerformClick);
                    };
                    timer.Start();
                    // ShowDialog blocks and pumps messages, which drives the timer; the result is
                    // the DialogResult name, such as OK.
                    result = form.ShowDialog().ToString();
                }
            });
            return result;
        }

        private static string Attempt(string password)
        {
            try
            {
                LoginHelper.Login(Project.Instance, "operator", password);
                return "none";
            }
            catch (ProjectSecurityException exception)
            {
                // Only ProjectSecurityException is caught; a successful login returns none
                // instead.
                return exception.GetType().Name;
            }
        }
    }
}

/*
 * Runs the runtime's users-editing command twice inside a host domain and checks what it leaves in
 * the users file beside the project. The xunit test starts RuntimeUsersRunner on the UI thread
 * through HostRunner.InDomain and passes the scenario name "EditUsers" to RunScenario, which
 * returns the recorded facts as a dictionary keyed by name. The first run answers the password
 * prompt wrongly and records how many modal steps ran and whether the file exists. The second
 * gives the right password, adds a user through the nested dialogs, saves, and reads the file
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>049's "Edit users" command (UICommandsHandler.OnEditUsers) on a project that allows editing users at run time.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class RuntimeUsersTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder, so runs never share a project or users file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "runtimeusers-" + Guid.NewGuid().ToString("N"));

        public RuntimeUsersTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive delete also removes the project and the settings.users file the runner
            // wrote there.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WrongEditPasswordChangesNothing_RightOneWithAnAddedUserWritesTheUsersFile()
        {
            IDictionary<string, string> facts = null;
            // The command shows Windows Forms dialogs, so the domain call goes through
            // UiThread.Run; facts is filled inside the lambda and read only after Run returns.
            UiThread.Run(() => facts = HostRunner.InDomain<RuntimeUsersRunner>(runner => runner.Run(folder, "EditUsers")));

            // Two steps means the password dialog and the answered message box both appeared;
            // "file False" means nothing was written after the wrong password.
            Assert.Equal("2 steps, file False", facts["afterWrong"]);
            // afterRight is the comma-joined user names read from the saved file, so "op2" means
            // the file holds exactly the one added user.
            Assert.Equal("op2", facts["afterRight"]);
        }
    }

    public class RuntimeUsersRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // The host is started on this folder with the Tools, DataBase and ObjectModel
            // assemblies before RunScenario runs the named scenario.
            StartHost(folder, "RuntimeUsers", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel");
            return RunScenario(folder, scenario);
        }

        private void EditUsers(string file)
        {
            Project.Create(file);
            var settings = (ProjectSecuritySettings)Project.Instance.GetService(typeof(ProjectSecuritySettings));
            // Runtime editing is turned on and an edit password is set so that OnEditUsers asks
            // for that password first; the dialogs below answer "secret" or a wrong one.
            settings.IsEditUsersRuntime = true;
            settings.EditHashPassword = SecurityHelper.HashPassword("secret".ToCharArray());
            // The users file is expected in the project's own directory, and both checks below
            // look only at its existence and contents.
            string users = Path.Combine(Path.GetDirectoryName(file), "settings.users");
            // The handler type is loaded by assembly-qualified name with throwOnError true, and
            // created with nonpublic constructors allowed, so a missing type fails the test at
            // once.
            Type handlerType = Type.GetType("Ralvatix.SCADA.Runtime.UICommandsHandler, Ralvatix.SCADA.Runtime", true);
            object handler = Activator.CreateInstance(handlerType, true);
            // OnEditUsers takes a single argument, passed as null; each ModalDriver.Run below
            // invokes this action and answers the dialogs it opens in the order given.
            Action editUsers = () => handlerType.GetMethod("OnEditUsers").Invoke(handler, new object[] { null });
            // Sets the text of the form's TextBox field with the given name, found through
            // ModalDriver.Field.
            Action<Form, string, string> type = (form, box, text) => ModalDriver.Field<TextBox>(form, box).Text = text;

            // A wrong password: the box says so (the second step) and the edit ends.
            int wrongSteps = ModalDriver.Run(editUsers,
                ModalDriver.On<Ralvatix.Tools.Security.Design.InputPasswordDialog>(dialog =>
                {
                    type(dialog, "m_tbPassword", "wrong");
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                }),
                ModalDriver.Answer(DialogResult.OK));
            // The fact joins the step count ModalDriver.Run returned with File.Exists, matching
            // the "2 steps, file False" the test expects.
            Fact("afterWrong", wrongSteps + " steps, file " + File.Exists(users));

            // The right one: the users sheet adds op2 (name, password through its own dialog), then OK saves the list.
            ModalDriver.Run(editUsers,
                ModalDriver.On<Ralvatix.Tools.Security.Design.InputPasswordDialog>(dialog =>
                {
                    type(dialog, "m_tbPassword", "secret");
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                }),
                ModalDriver.On("PropertySheetsDialog", sheets =>
                {
                    // Depth-first search of the sheet's control tree by runtime type name, as the
                    // editor type is not referenced here; First throws if no such control exists.
                    Control editor = Descendants(sheets).First(control => control.GetType().Name == "UsersCollectionEditor");
                    // AddElement is nonpublic and posted with BeginInvoke, so it runs from the
                    // dialog's message loop after this handler returns and the dialogs it opens
                    // become the next steps.
                    editor.BeginInvoke(new Action(() => editor.GetType().GetMethod("AddElement", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null)));
                }),
                ModalDriver.On("UserPropertyEditor", user =>
                {
                    type(user, "m_tbName", "op2");
                    // The password of the new user is set through its own InputPasswordDialog,
                    // answered by the OnTop step below.
                    ModalDriver.Click(ModalDriver.Field<Button>(user, "m_btnChangePassword"));
                }),
                ModalDriver.OnTop("InputPasswordDialog", dialog =>
                {
                    type(dialog, "m_tbPassword", "pw");
                    // Both boxes get the same text, so password and confirmation match.
                    type(dialog, "m_tbConfirmPassword", "pw");
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                }),
                ModalDriver.OnTop("UserPropertyEditor", user => ModalDriver.Click(ModalDriver.Field<Button>(user, "m_btnOk"))),
                // OK from the message loop: closing with a changed sheet asks to save the configuration.
                ModalDriver.OnTop("PropertySheetsDialog", sheets => sheets.BeginInvoke(new Action(() => sheets.DialogResult = DialogResult.OK))),
                ModalDriver.Answer(DialogResult.Yes));
            // saved stays null when no file was written, which turns the fact into "no file"
            // instead of a user list.
            ProjectSecuritySettings saved = null;
            if (File.Exists(users))
                SecuritySettingsHelper.LoadSettingsFromFile(users, out saved);
            Fact("afterRight", saved != null ? string.Join(",", saved.Users.Select(user => user.Name)) : "no file");
        }

        /// <summary>
        /// Yields every control under parent in pre-order: each child, then all of that child's
        /// descendants, recursively.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}

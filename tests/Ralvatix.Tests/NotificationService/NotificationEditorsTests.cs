/*
 * Scenarios for the notification editors run through HostRunner.InDomain on a
 * NotificationEditorsRunner, which receives only the temp folder and a scenario name and returns
 * its findings as a string dictionary. Each scenario string matches a private runner method, which
 * builds a fresh project item, drives verbs and their modal dialogs with ModalDriver inside
 * UiThread.Run, and records results with Fact. The test methods only assert on those facts, so a
 * key renamed in the runner must be renamed in the asserts too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.NotificationService
{
    /// <summary>
    /// The notification settings as the IDE edits them: the verbs of the "Notifications" node and of one SMS
    /// settings set, their editors driven from a WinForms timer (Xvfb).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class NotificationEditorsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so every scenario gets its own uniquely named
        /// temp folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "notifyide-" + Guid.NewGuid().ToString("N"));

        public NotificationEditorsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete removes whatever the scenario's project left in the folder.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // Only the folder and the scenario name go to the runner; the facts come back keyed by
            // the names its Fact calls use.
            return HostRunner.InDomain<NotificationEditorsRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void ManagerVerbsCreateSettingsSetsAndTheSmtpEditorAddsAServer()
        {
            IDictionary<string, string> facts = Run("ManagerVerbs");

            Assert.Equal("SMS notification settings", facts["smsSettings"]);
            Assert.Equal("E-mail notification settings", facts["emailSettings"]);
            // This key is joined with '|', unlike the other facts, because each piece is one cell
            // value of the manager's list.
            Assert.Equal("SMS notification settings|E-mail notification settings", facts["listNames"]);
            // One click on the server editor's add button yields exactly one server, named "SMTP
            // server".
            Assert.Equal("SMTP server", facts["servers"]);
        }

        [Fact]
        public void SmsSettingsEditorPicksTheModemAndAddsARecipient_ItsButtonsTestTheModemAndReadTheBalance()
        {
            IDictionary<string, string> facts = Run("SmsSettingsEdit");

            // Modem1 is the only device, so the asserted value shows which index the editor's
            // combo box gives it.
            Assert.Equal("Modem1", facts["modem"]);
            Assert.Equal("1", facts["recipients"]);
            // These two texts come from the ScriptedModem the device points at, read while the
            // dialog is still open.
            Assert.Equal("GSM device is connected", facts["test"]);
            Assert.Equal("Balance 12.50", facts["balance"]);
        }

        [Fact]
        public void ManagerEditShowsBothServicesGsmVerbAddsAModemAndVerifyFindsItsUnsetPortAndTheEmailFaults()
        {
            IDictionary<string, string> facts = Run("ManagerEditGsmVerify");

            // The order is the order of the sheets in the dialog's container: the SMS sheet first,
            // then the mail sheet.
            Assert.Equal("NotificationManagerSMSEditor,NotificationManagerMailEditor", facts["sheets"]);
            // The fact is name + ":" + port, so "GSM modem:" means the added modem has an empty
            // port name.
            Assert.Equal("GSM modem:", facts["devices"]);
            // Trouble type names are sorted before joining, so the assert does not depend on the
            // order in which verification reports them.
            Assert.Equal("EmailNotificationServiceTrouble,GSMDeviceInfoTrouble,SmtpServiceSettingsTrouble,SmtpServiceSettingsTrouble", facts["troubles"]);
        }

        [Fact]
        public void ModemAndSmtpServerEditVerbsChangeThem()
        {
            IDictionary<string, string> facts = Run("DeviceAndServerEdit");

            // Fact stores values as text, so the baud rate set to 19200 is compared as the string
            // "19200".
            Assert.Equal("19200", facts["baudRate"]);
            Assert.Equal("mail.plant.local", facts["host"]);
        }

        /// <summary>OK with a port that is no number: only the editor's own check answers, and nothing is applied.</summary>
        [Fact]
        public void SmtpServerEditorsOkWithAPortThatIsNoNumberAnswersWithItsOwnCheckAndAppliesNothing()
        {
            IDictionary<string, string> facts = Run("BadPort");

            Assert.Contains("SMTP server settings server port not correct", facts["box"]);
            // The editor typed "mail.plant.local" before OK; the host staying "mail.local" is what
            // shows nothing was applied.
            Assert.Equal("mail.local", facts["host"]);
        }

        [Fact]
        public void EmailSettingsEditorPicksTheServerAndAddsARecipient()
        {
            IDictionary<string, string> facts = Run("EmailSettingsEdit");

            // The combo box gets index 2 and ends on Srv2, the second of two servers, so one entry
            // precedes the servers in that list.
            Assert.Equal("Srv2", facts["server"]);
            Assert.Equal("ops@example.com", facts["recipients"]);
        }

        [Fact]
        public void EmailSettingsEditorKeepsTheChosenServerWhenTheServerEditorRemovesOneAboveIt()
        {
            IDictionary<string, string> facts = Run("ServerListEdit");

            // After Srv1 is removed, Srv2 moves up in the server list, yet the settings must still
            // name Srv2.
            Assert.Equal("Srv2", facts["server"]);
        }

        [Fact]
        public void AlarmNotificationsPickTheirSettingsSetsAndOpenTheirEditorsInTheShell_LosingTheSetsIsReported()
        {
            IDictionary<string, string> facts = Run("NotificationVerbs");

            Assert.Equal("Night", facts["smsSelected"]);
            Assert.Equal("Ops", facts["emailSelected"]);
            Assert.Equal("NotificationSMSControl", facts["smsEditor"]);
            Assert.Equal("NotificationEmailControl", facts["emailEditor"]);
            // Troubles are matched by Contains after splitting on '|', so their order is free.
            Assert.Contains("SMS notification settings 'Night' not found", facts["troubles"].Split('|'));
            Assert.Contains("E-mail notification settings 'Ops' not found", facts["troubles"].Split('|'));
            // Only the e-mail notification was deleted, leaving Sms1 as the single entry on the
            // pump.
            Assert.Equal("Sms1", facts["afterDelete"]);
        }
    }

    /// <summary>
    /// Each scenario method builds its own project and reports through Fact; nothing is shared
    /// between scenarios besides the singletons they use.
    /// </summary>
    public class NotificationEditorsRunner : NotificationHostRunner
    {
        private static LocalProjectItem CreateItem(string file)
        {
            // A new project replaces any earlier one, and one Normal item is added so its services
            // hold the settings the scenario creates.
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item;
        }

        /// <summary>Opens the verb's editor, lets <paramref name="edit"/> work in it, and closes it with OK.</summary>
        private static void EditWithOk<TEditor>(ViewController controller, Guid verb, Action<TEditor> edit) where TEditor : Control
        {
            // The whole modal exchange happens inside UiThread.Run, since the dialog and its
            // controls belong to that thread.
            UiThread.Run(delegate
            {
                // ModalDriver.Run starts the verb and hands the PropertySheetSimpleDialog it shows
                // to the handler.
                ModalDriver.Run(() => controller.DoVerb(verb),
                    ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                    {
                        // The editor is the first control of type TEditor anywhere in the dialog's
                        // tree; if none exists, First throws and the scenario fails.
                        edit(All(dialog).OfType<TEditor>().First());
                        // The OK is posted with BeginInvoke, so it is set from the dialog's
                        // message queue after edit has finished; setting DialogResult on a shown
                        // modal form closes it.
                        dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                    }));
            });
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // Depth-first, parent before its children; lazy, so a caller taking First stops the
            // walk at the match.
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        private void ManagerVerbs(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            ViewController controller = ViewController.GetViewController(item.GetService(typeof(NotificationManager)));
            // Two verbs run on the manager; the facts below then show one settings set in each
            // service.
            controller.DoVerb(new Guid("44C9908B-8B72-43a2-9B8D-54FAD50D2B28"));
            controller.DoVerb(new Guid("138CC2D6-B5D1-492f-ADBF-22A66D2EBE02"));
            Fact("smsSettings", string.Join(",", sms.Settings.Cast<ISmsNotificationSettings>().Select(s => s.Name)));
            Fact("emailSettings", string.Join(",", email.Settings.Cast<IEmailNotificationSettings>().Select(s => s.Name)));
            // The Name column of the manager's two lists, as the list fills a cell (no columns are registered for them).
            Fact("listNames", string.Join("|", new object[] { sms.Settings.First(), email.Settings.First() }.Select(settings =>
            {
                // Column 1, row 0: a cell the list would fill, whose Value LoadPropertyValue sets
                // from the settings' view controller.
                var cell = new DataGridViewCellValueEventArgs(1, 0);
                new Ralvatix.Tools.SortFilterSelect.DefaultDescriptorType().LoadPropertyValue(cell, "Name", ViewController.GetViewController(settings));
                return cell.Value;
            })));

            // The add button is clicked once inside the server editor, and OK then commits the new
            // server to the service.
            EditWithOk<SmtpServersEditor>(controller, new Guid("34E3E9F0-AA52-4c17-897E-78846A0D7E1A"),
                editor => ModalDriver.Field<ToolStripButton>(editor, "_button_add").PerformClick());
            Fact("servers", string.Join(",", email.SMTPServers.Cast<ISMTPServerSettings>().Select(s => s.Name)));
        }

        private void SmsSettingsEdit(string file)
        {
            // The modem is disposed only after the facts are read, so the Test and Balance buttons
            // find its port open.
            using (var modem = new ScriptedModem())
            {
                LocalProjectItem item = CreateItem(file);
                var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
                // The device points at the scripted modem's port, and its balance command is what
                // the Balance button sends.
                sms.GSMDevices.Add(new GSMDeviceInfo { Name = "Modem1", PortName = modem.PortName, BaudRate = 9600, TimeOutMilliseconds = 2000, BalanceRequestCommand = "*100#" });
                var settings = new SMSNotificationSettings("Alarms");
                sms.Settings.Add(settings);

                EditWithOk<SMSNotificationSettingsEditor>(ViewController.GetViewController(settings), new Guid("CEDCF2AB-3F3A-4fcf-9EA1-2DF113250931"), editor =>
                {
                    ModalDriver.Field<ComboBox>(editor, "_comboBox_gsmDevice").SelectedIndex = 1;
                    ModalDriver.Field<ToolStripButton>(editor, "_button_addRecipient").PerformClick();
                    // The modem's Test and Balance buttons, as the user checks the modem at design time.
                    ModalDriver.Field<Button>(editor, "_button_test").PerformClick();
                    ModalDriver.Field<Button>(editor, "_button_balance").PerformClick();
                    // Read before the handler returns, because EditWithOk closes the dialog right
                    // after.
                    Fact("test", ModalDriver.Field<TextBox>(editor, "_textBox_test").Text);
                    Fact("balance", ModalDriver.Field<TextBox>(editor, "_textBox_balance").Text);
                });
                // Read after OK, so these show what the editor applied to the settings object.
                Fact("modem", settings.GsmDeviceName);
                Fact("recipients", settings.Recipients.Count());
            }
        }

        private void ManagerEditGsmVerify(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
            ViewController controller = ViewController.GetViewController(item.GetService(typeof(NotificationManager)));
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => controller.DoVerb(new Guid("{40CAF739-C3D0-40dd-911D-FE153BFFDA71}")),
                    ModalDriver.On<PropertySheetsDialog>(dialog =>
                    {
                        // Only the sheet type names are recorded; the dialog is then closed with
                        // Cancel so nothing it holds is applied.
                        Fact("sheets", string.Join(",", dialog.PropertySheetContainerControl.PropertySheets.Cast<Control>().Select(sheet => sheet.GetType().Name)));
                        dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.Cancel));
                    }));
            });

            EditWithOk<GSMDevicesEditor>(controller, new Guid("DEDF4343-1AC0-4561-878D-B0483A27ECD1"),
                editor => All(editor).OfType<ToolStrip>().First().Items[0].PerformClick());
            Fact("devices", string.Join(",", sms.GSMDevices.Select(d => d.Name + ":" + d.PortName)));

            // E-mail faults for the e-mail rule: a server without host and with a bad sender, a recipient with a bad address.
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            email.SMTPServers.Add(new SMTPServerSettings("Srv") { FromAddress = "scada" });
            var settings = new EmailNotificationSettings("Ops");
            settings.Recipients.Add(new EmailNotificationRecipient("Duty") { eMail = "ops@" });
            email.Settings.Add(settings);
            var verification = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            // The verification manager is a single instance, so its groups are cleared to count
            // only this verify run's troubles.
            verification.TroubleGroups.Clear();
            // Verifying from the manager's controller covers both services, the new GSM device
            // with no port and the e-mail server and recipient.
            controller.DoVerb(ViewController.VerifyVerbId);
            Fact("troubles", string.Join(",", verification.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Select(trouble => trouble.GetType().Name).OrderBy(name => name)));
        }

        /// <summary>Runs the notification's Select verb and ticks <paramref name="settings"/> in its list.</summary>
        private static void Select(object notification, Guid verb, string settings)
        {
            ModalDriver.Run(() => ViewController.GetViewController(notification).DoVerb(verb),
                ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    // The entry's text must equal the settings name exactly; First throws if no
                    // entry matches.
                    All(dialog).OfType<ListView>().First().Items.Cast<ListViewItem>().First(entry => entry.Text == settings).Checked = true;
                    dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                }));
        }

        private static string Edit(object notification)
        {
            // The edit verb opens a window in the shell; GetWnd finds it by the notification
            // object.
            ViewController.GetViewController(notification).DoVerb(Ralvatix.ObjectModel.ViewControllers.NotificationViewController.EditVerbId);
            Ralvatix.InterfaceProvider.Interfaces.IWnd window = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(notification);
            // A missing window or editor gives "none", so the assert names the failure instead of
            // throwing here.
            string editor = window == null || window.Editor == null ? "none" : window.Editor.GetType().Name;
            // The window is closed so the next Edit call starts without it.
            window?.Close();
            return editor;
        }

        private void NotificationVerbs(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
            sms.Settings.Add(new SMSNotificationSettings("Day"));
            sms.Settings.Add(new SMSNotificationSettings("Night"));
            ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).Settings.Add(new EmailNotificationSettings("Ops"));
            Ralvatix.ObjectModel.TaggedObject pump = Ralvatix.ObjectModel.TaggedObject.Create();
            // The pump is placed under the primary tree's root before its notifications are
            // created with it as owner.
            Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Pump", pump);
            var smsNotification = new Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS("Sms1", pump);
            var emailNotification = new Ralvatix.ObjectModel.NotificationManaging.NotificationEmail.NotificationEmail("Mail1", pump);
            pump.Notifications.Add(smsNotification);
            pump.Notifications.Add(emailNotification);

            UiThread.Run(delegate
            {
                // Edit needs a shown main frame to host its windows; the using block disposes the
                // frame once both edits are done.
                using (Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Notifications test"))
                {
                    frame.Show();
                    // DoEvents lets the new frame handle its pending messages before the first
                    // verb runs.
                    Application.DoEvents();
                    Select(smsNotification, new Guid("6D6D799C-04B4-428d-9321-C367F22251A5"), "Night");
                    Select(emailNotification, new Guid("9F7E44C4-E680-4355-A149-579A65136054"), "Ops");
                    Fact("smsEditor", Edit(smsNotification));
                    Fact("emailEditor", Edit(emailNotification));
                }
            });
            // Read after the UI work, so these show which sets each Select verb stored on the
            // notifications.
            Fact("smsSelected", string.Join(",", smsNotification.SMSsettings.Select(settings => settings.SettingsGroupName)));
            Fact("emailSelected", string.Join(",", emailNotification.EmailSettings));

            // The picked sets are deleted: verifying each notification names the set it lost.
            sms.Settings.Remove(sms.Settings.Cast<ISmsNotificationSettings>().First(settings => settings.Name == "Night"));
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            email.Settings.Remove(email.Settings.Cast<IEmailNotificationSettings>().First());
            var verification = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            verification.TroubleGroups.Clear();
            // The two notifications are verified directly, so only their troubles reach the
            // cleared groups.
            verification.Verify(new object[] { smsNotification, emailNotification });
            Fact("troubles", string.Join("|", verification.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Select(trouble => trouble.Name)));
            // The notification's Delete verb (the object's Notifications list, Bar delete).
            ViewController.GetViewController(emailNotification).DoVerb(ViewController.DeleteVerbId);
            Fact("afterDelete", string.Join(",", pump.Notifications.Select(notification => notification.Name)));
        }

        private void DeviceAndServerEdit(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var device = new GSMDeviceInfo { Name = "Modem1", PortName = "COM7", BaudRate = 9600 };
            ((ISmsNotificationService)item.GetService(typeof(ISmsNotificationService))).GSMDevices.Add(device);
            var server = new SMTPServerSettings("Srv");
            ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).SMTPServers.Add(server);

            // Each edit reaches its editor through the object's own controller; the baud rate is
            // set on the editor's numeric control and applied by OK.
            EditWithOk<GSMDeviceInfoEditor>(ViewController.GetViewController(device), new Guid("018E235D-1C0F-4703-A9E4-891B343577F7"),
                editor => ModalDriver.Field<NumericUpDown>(editor, "_numeric_baudRate").Value = 19200);
            EditWithOk<SmtpServerInfoEditor>(ViewController.GetViewController(server), new Guid("325C0336-19D1-4609-B20B-436310DA2E40"),
                editor => ModalDriver.Field<TextBox>(editor, "_textBoxSmtpServerName").Text = "mail.plant.local");
            Fact("baudRate", device.BaudRate);
            Fact("host", server.SmtpServerName);
        }

        private void BadPort(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var server = new SMTPServerSettings("Srv") { SmtpServerName = "mail.local" };
            ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).SMTPServers.Add(server);
            // Here the dialog's own OK button is clicked instead of setting DialogResult, so the
            // editor's check runs.
            UiThread.Run(() => ModalDriver.Run(() => ViewController.GetViewController(server).DoVerb(new Guid("325C0336-19D1-4609-B20B-436310DA2E40")),
                ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    var editor = (SmtpServerInfoEditor)ModalDriver.Find(dialog, "SmtpServerInfoEditor");
                    ModalDriver.Field<TextBox>(editor, "_textBoxSmtpServerName").Text = "mail.plant.local";
                    // A port of "abc" is not a number, which is what makes the editor's check
                    // answer.
                    ModalDriver.Field<TextBox>(editor, "_textBoxSmtpServerPort").Text = "abc";
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                }),
                // The first box that answers, then the dialog is left with Cancel.
                ModalDriver.On("MessageBoxForm", box =>
                {
                    // The box's text sits in a non-public msgbox_text field, read by reflection
                    // because the box is matched only by its type name.
                    Fact("box", box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box));
                    box.DialogResult = DialogResult.OK;
                }),
                ModalDriver.OnTop("PropertySheetSimpleDialog", dialog => dialog.DialogResult = DialogResult.Cancel)));
            Fact("host", server.SmtpServerName);
        }

        private void EmailSettingsEdit(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            email.SMTPServers.Add(new SMTPServerSettings("Srv1"));
            email.SMTPServers.Add(new SMTPServerSettings("Srv2"));
            var settings = new EmailNotificationSettings("Ops");
            email.Settings.Add(settings);

            EditWithOk<EmailNotificationSettingsEditor>(ViewController.GetViewController(settings), new Guid("A7F2829D-E9E2-4a2b-87FC-C0DB82EA8583"), editor =>
            {
                // Index 2 is the entry that, per the assert, names Srv2.
                ModalDriver.Field<ComboBox>(editor, "_comboBox_smtp").SelectedIndex = 2;
                ModalDriver.Field<ToolStripButton>(editor, "_button_add").PerformClick();
                // The binding source's Current is the recipient the add click just created, so its
                // fields are set directly.
                var recipient = (EmailNotificationRecipient)ModalDriver.Field<BindingSource>(editor, "_bindingSource_recipients").Current;
                recipient.Name = "Duty";
                recipient.eMail = "ops@example.com";
            });
            Fact("server", settings.SMTPServerName);
            Fact("recipients", string.Join(",", settings.Recipients.Select(r => r.eMail)));
        }

        /// <summary>The settings editor's button opens the server list, where the server above the chosen one is removed.</summary>
        private void ServerListEdit(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            email.SMTPServers.Add(new SMTPServerSettings("Srv1"));
            email.SMTPServers.Add(new SMTPServerSettings("Srv2"));
            var settings = new EmailNotificationSettings("Ops");
            email.Settings.Add(settings);

            UiThread.Run(() => ModalDriver.Run(() => ViewController.GetViewController(settings).DoVerb(new Guid("A7F2829D-E9E2-4a2b-87FC-C0DB82EA8583")),
                ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    // The editor is found by name within the settings dialog, then Srv2 is picked
                    // before the edit button opens the server list.
                    Control editor = ModalDriver.Find(dialog, "EmailNotificationSettingsEditor");
                    ModalDriver.Field<ComboBox>(editor, "_comboBox_smtp").SelectedIndex = 2;
                    ModalDriver.Click(ModalDriver.Field<Button>(editor, "_button_edit"));
                }),
                ModalDriver.OnTop("PropertySheetSimpleDialog", dialog =>
                {
                    // RemoveAt(0) drops Srv1, the server above the chosen one, in the nested
                    // server dialog.
                    ModalDriver.Field<BindingSource>(ModalDriver.Find(dialog, "SmtpServersEditor"), "_bindingSource").RemoveAt(0);
                    dialog.DialogResult = DialogResult.OK;
                }, dialog => ModalDriver.Find(dialog, "SmtpServersEditor") != null),
                ModalDriver.OnTop("PropertySheetSimpleDialog", dialog => dialog.DialogResult = DialogResult.OK,
                    dialog => ModalDriver.Find(dialog, "EmailNotificationSettingsEditor") != null)));
            Fact("server", settings.SMTPServerName);
        }
    }
}

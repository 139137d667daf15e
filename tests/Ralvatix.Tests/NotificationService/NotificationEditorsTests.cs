using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService;
using Ralvatix.ObjectModel.NotificationService.Design;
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
        private readonly string folder = Path.Combine(Path.GetTempPath(), "notifyide-" + Guid.NewGuid().ToString("N"));

        public NotificationEditorsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<NotificationEditorsRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void ManagerVerbsCreateSettingsSetsAndTheSmtpEditorAddsAServer()
        {
            IDictionary<string, string> facts = Run("ManagerVerbs");

            Assert.Equal("SMS notification settings", facts["smsSettings"]);
            Assert.Equal("E-mail notification settings", facts["emailSettings"]);
            Assert.Equal("SMTP server", facts["servers"]);
        }

        [Fact]
        public void SmsSettingsEditorPicksTheModemAndAddsARecipient()
        {
            IDictionary<string, string> facts = Run("SmsSettingsEdit");

            Assert.Equal("Modem1", facts["modem"]);
            Assert.Equal("1", facts["recipients"]);
        }
    }

    public class NotificationEditorsRunner : NotificationHostRunner
    {
        private static LocalProjectItem CreateItem(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item;
        }

        /// <summary>Opens the verb's editor, lets <paramref name="edit"/> work in it, and closes it with OK.</summary>
        private static void EditWithOk<TEditor>(ViewController controller, Guid verb, Action<TEditor> edit) where TEditor : Control
        {
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => controller.DoVerb(verb),
                    ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                    {
                        edit(All(dialog).OfType<TEditor>().First());
                        dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                    }));
            });
        }

        private static IEnumerable<Control> All(Control parent)
        {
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
            controller.DoVerb(new Guid("44C9908B-8B72-43a2-9B8D-54FAD50D2B28"));
            controller.DoVerb(new Guid("138CC2D6-B5D1-492f-ADBF-22A66D2EBE02"));
            Fact("smsSettings", string.Join(",", sms.Settings.Cast<ISmsNotificationSettings>().Select(s => s.Name)));
            Fact("emailSettings", string.Join(",", email.Settings.Cast<IEmailNotificationSettings>().Select(s => s.Name)));

            EditWithOk<SmtpServersEditor>(controller, new Guid("34E3E9F0-AA52-4c17-897E-78846A0D7E1A"),
                editor => ModalDriver.Field<ToolStripButton>(editor, "_button_add").PerformClick());
            Fact("servers", string.Join(",", email.SMTPServers.Cast<ISMTPServerSettings>().Select(s => s.Name)));
        }

        private void SmsSettingsEdit(string file)
        {
            LocalProjectItem item = CreateItem(file);
            var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
            sms.GSMDevices.Add(new GSMDeviceInfo { Name = "Modem1", PortName = "COM7", BaudRate = 19200 });
            var settings = new SMSNotificationSettings("Alarms");
            sms.Settings.Add(settings);

            EditWithOk<SMSNotificationSettingsEditor>(ViewController.GetViewController(settings), new Guid("CEDCF2AB-3F3A-4fcf-9EA1-2DF113250931"), editor =>
            {
                ModalDriver.Field<ComboBox>(editor, "_comboBox_gsmDevice").SelectedIndex = 1;
                ModalDriver.Field<ToolStripButton>(editor, "_button_addRecipient").PerformClick();
            });
            Fact("modem", settings.GsmDeviceName);
            Fact("recipients", settings.Recipients.Count());
        }
    }
}

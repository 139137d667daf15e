/*
 * Tests the notification plug-in through NotificationHostRunner, which starts the host with a list
 * of initializers and then runs the scenario method named by a string. Each scenario creates a
 * project with one item and configures its e-mail or SMS services. It then either calls the
 * runtime helpers against a local SMTP sink behind a front that refuses once or against a scripted
 * modem, invokes a verification rule or the SMS licence check, or saves and reopens the project.
 * Results come back as string facts. The class shares the "Ralvatix.Tools.Host" collection with
 * the play tests, so xUnit does not run these tests in parallel with them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tests.ReportingCore;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.VerificationServices;
using Xunit;

namespace Ralvatix.Tests.NotificationService
{
    /// <summary>
    /// The notification plug-in as the host loads it: the real ApplicationHost runs the initializers of
    /// Ralvatix.Tools, Ralvatix.DataBase, Ralvatix.ObjectModel, its AlarmService (runtime events) and
    /// Ralvatix.ObjectModel.NotificationService in an AppDomain of its own, creates a project with one item and works through the item's e-mail and SMS notification services.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class NotificationServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own project folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "notify-" + Guid.NewGuid().ToString("N"));

        public NotificationServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Every scenario except the licence one goes through Run and so starts with Run's
        /// initializer list.
        /// </summary>
        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<NotificationHostRunner>(runner => runner.Run(folder, scenario));
        }

        /// <summary>The server refuses the first attempt: the runtime's retry delivers the message.</summary>
        [Fact]
        public void ScriptFacadeSendsEmailThroughTheItemsSmtpServerAtRuntime()
        {
            IDictionary<string, string> facts = Run("Email");

            // init holds StartHost's result as recorded by Run.
            Assert.Equal("True", facts["init"]);
            Assert.Equal("EmailNotificationService", facts["service"]);
            // In design mode the service hands out no IEmailNotificationRuntime.
            Assert.Equal("False", facts["designRuntime"]);
            Assert.Equal("True", facts["delivered"]);
            // Sending through a server name the item does not have throws NotificationException
            // right away.
            Assert.Equal("NotificationException", facts["unknownServer"]);
        }

        [Fact]
        public void SmsRuntimeRejectsUnknownSettingsAndModemsAtOnce()
        {
            IDictionary<string, string> facts = Run("Sms");

            Assert.Equal("SMSNotificationService", facts["service"]);
            // The runtime is asked for only after IsDesignMode is set to false.
            Assert.Equal("True", facts["runtime"]);
            Assert.Equal("NotificationException", facts["unknownSet"]);
            Assert.Equal("NotificationException", facts["unsetModem"]);
            Assert.Equal("NotificationException", facts["unknownModem"]);
            // CheckGsmModem returns false for an unconfigured device name instead of throwing.
            Assert.Equal("False", facts["unknownModemConnected"]);
        }

        [Fact]
        public void ScriptSmsReachesTheModemForEachRecipient_ModemAnswersCheckAndBalance()
        {
            IDictionary<string, string> facts = Run("SmsModem");

            Assert.Equal("True", facts["connected"]);
            // The group's two recipients come first, in the order they were added, followed by the
            // number sent to directly.
            Assert.Equal("+12345678901:Tank 1 high|+10987654321:Tank 1 high|+15550001111:Pump stopped", facts["messages"]);
            Assert.Equal("Balance 12.50", facts["balance"]);
            // This requires an alarm event whose message contains "Modem1".
            Assert.Equal("True", facts["sentEvent"]);
        }

        /// <summary>An alarm's SMS text must fit one message: 160 characters of the GSM alphabet, 70 of another.</summary>
        [Fact]
        public void VerifyFindsAnAlarmSmsTextLongerThanOneMessage()
        {
            IDictionary<string, string> facts = Run("SmsLength");

            // Traced: 160 "a" gives "", 161 gives "SMS text is too long", 70 non-GSM characters
            // give "", 71 gives "SMS text is too long"; joined by "|" this is "|SMS text is too
            // long||SMS text is too long".
            Assert.Equal("|SMS text is too long||SMS text is too long", facts["troubles"]);
        }

        [Fact]
        public void SmsRuleFindsUnsetPortBadBaudRateAndBadPhoneNumber_ThenOnlyAMissingPort()
        {
            IDictionary<string, string> facts = Run("Verify");

            // The three troubles are the empty port, baud rate 0 and the phone number "+123".
            Assert.Equal("3", facts["troublesInvalid"]);
            // Once the baud rate and the number are valid, only the nonexistent port remains.
            Assert.Equal("1", facts["troublesMissingPort"]);
        }

        /// <summary>
        /// An empty registration in trial mode passes, while "Name=Plant" outside trial makes the
        /// licence refuse once an object has an SMS notification.
        /// </summary>
        [Theory]
        [InlineData("", true, "ok")]
        [InlineData("Name=Plant", false, "LicenseException")]
        public void SmsLicenceRefusesAnObjectWithAnSmsNotificationUnlessLicensed(string registration, bool isTrial, string expected)
        {
            // RunLicensed passes the registration and trial flag to StartHost, then runs the
            // "Licence" scenario.
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationHostRunner>(runner => runner.RunLicensed(folder, registration, isTrial, "Licence"));

            // Before any SMS notification exists, the check passes in both cases.
            Assert.Equal("ok", facts["withoutSms"]);
            Assert.Equal(expected, facts["withSms"]);
        }

        [Fact]
        public void SettingsGsmDevicesAndSmtpServersSurviveSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveReopen");

            // Each device appears as name, port, baud rate and balance command.
            Assert.Equal("Modem1:COM7:19200:*100#", facts["devices"]);
            Assert.Equal("Alarms:Modem1:+12345678901", facts["smsSettings"]);
            Assert.Equal("Srv:mail.local:2525", facts["servers"]);
            Assert.Equal("Ops:Srv:ops@example.com", facts["emailSettings"]);
        }
    }

    public class NotificationHostRunner : HostRunner
    {
        /// <summary>
        /// Troubles is the group that the rule's Check fills; each instance gets a new Guid, and
        /// its name is always "Notifications".
        /// </summary>
        private sealed class Troubles : TroubleGroup
        {
            public Troubles() : base(Guid.NewGuid())
            {
            }

            public override string Name
            {
                get { return "Notifications"; }
            }
        }

        public string[] Run(string folder, string scenario)
        {
            // StartHost receives the folder, a name and the assemblies whose initializers the host
            // runs; its result is recorded as "init".
            Fact("init", StartHost(folder, "Notification", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.Tools.Scripting", "Ralvatix.ObjectModel.NotificationService"));

            // RunScenario's result is returned to HostRunner.InDomain.
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// This variant adds a registration and a trial flag and leaves Ralvatix.Tools.Scripting
        /// out of the list.
        /// </summary>
        public string[] RunLicensed(string folder, string registration, bool isTrial, string scenario)
        {
            Fact("init", StartHost(folder, "Notification", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.NotificationService"));

            return RunScenario(folder, scenario);
        }

        /// <summary>Runs the licence's own check (as LicenseManager.CheckLicense does for each registered licence).</summary>
        private static string CheckLicence()
        {
            // With throwOnError set to true, a missing type throws TypeLoadException instead of
            // returning null; CreateInstance with true also accepts a non-public constructor.
            Type type = typeof(GSMDeviceInfo).Assembly.GetType("Ralvatix.ObjectModel.NotificationService.Licensing.SmsNotificationLicense", true);
            object licence = Activator.CreateInstance(type, true);
            try
            {
                // Reflection wraps any exception from CheckLicense in TargetInvocationException,
                // and the catch reports the inner type's name, such as "LicenseException".
                type.GetMethod("CheckLicense", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(licence, null);
                return "ok";
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                return e.InnerException.GetType().Name;
            }
        }

        private void Licence(string file)
        {
            LocalProjectItem item = CreateProject(file);
            Ralvatix.ObjectModel.TaggedObject taggedObject = Ralvatix.ObjectModel.TaggedObject.Create();
            Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Pump", taggedObject);
            // The licence is checked once before and once after the SMS notification is added,
            // with the same object in the same project.
            Fact("withoutSms", CheckLicence());
            taggedObject.Notifications.Add(new Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS("Sms1", taggedObject));
            Fact("withSms", CheckLicence());
        }

        /// <summary>
        /// Creates a new project file with one normal item, "Item1", and returns that item.
        /// </summary>
        private static LocalProjectItem CreateProject(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return item;
        }

        /// <summary>
        /// Returns "none" when the action completes, otherwise only the exception's type name, so
        /// tests can compare against "NotificationException".
        /// </summary>
        private static string Catch(Action action)
        {
            try
            {
                action();
                return "none";
            }
            catch (Exception e)
            {
                return e.GetType().Name;
            }
        }

        /// <summary>A server in front of the sink that refuses the first connection (421) and hands the later ones on.</summary>
        private static TcpListener RefuseOnce(SmtpSink sink)
        {
            // Port 0 lets the system choose a free port; Email reads it back from LocalEndpoint.
            var front = new TcpListener(IPAddress.Loopback, 0);
            front.Start();
            new Thread(delegate()
            {
                // A SocketException ends the thread, for example when Stop interrupts
                // AcceptTcpClient.
                try
                {
                    // The first client gets "421 busy\r\n" (10 bytes) and is closed, so the first
                    // delivery attempt fails and only a retry can get through.
                    using (TcpClient refused = front.AcceptTcpClient())
                        refused.GetStream().Write(Encoding.ASCII.GetBytes("421 busy\r\n"), 0, 10);
                    while (true)
                    {
                        // Each later client gets its own upstream connection to the sink.
                        TcpClient client = front.AcceptTcpClient();
                        var upstream = new TcpClient("127.0.0.1", sink.Port);
                        // The two CopyToAsync calls relay each direction and are not awaited, so
                        // the loop goes straight back to accepting.
                        client.GetStream().CopyToAsync(upstream.GetStream());
                        upstream.GetStream().CopyToAsync(client.GetStream());
                    }
                }
                catch (SocketException)
                {
                }
                catch (InvalidOperationException)
                {
                    // The test stopped the listener between two clients.
                }
            }) { IsBackground = true }.Start();
            return front;
        }

        /// <summary>
        /// Delivery passes through the RefuseOnce front, so the test only succeeds if the runtime
        /// retries after the 421.
        /// </summary>
        private void Email(string file)
        {
            using (var sink = new SmtpSink())
            {
                TcpListener front = RefuseOnce(sink);
                LocalProjectItem item = CreateProject(file);
                var service = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
                Fact("service", service.GetType().Name);
                // Unlike the play test's server, this one has a login and password.
                service.SMTPServers.Add(new SMTPServerSettings("Srv")
                {
                    SmtpServerName = "127.0.0.1", SmtpServerPort = ((IPEndPoint)front.LocalEndpoint).Port, SmtpLogin = "scada", SmtpPassword = "secret",
                    FromAddress = "scada@example.com"
                });
                // This check runs while the project is still in design mode.
                Fact("designRuntime", service.GetService(typeof(IEmailNotificationRuntime)) != null);
                Project.Instance.IsDesignMode = false;

                // The mail goes to "Srv", whose port is the front, not the sink.
                EmailNotificationHelper.AddEmailMessage(item, "Srv", false, "ops@example.com", "Tank 1", "Level high", 0, false);
                var watch = Stopwatch.StartNew();
                bool delivered = false;
                // The body goes out UTF-8 encoded, so the sink holds it in base64.
                string body = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Level high"));
                // Both the base64 body and the recipient must appear in the same message; the loop
                // sleeps first and gives up after 15 seconds.
                while (!delivered && watch.Elapsed < TimeSpan.FromSeconds(15))
                {
                    Thread.Sleep(100);
                    lock (sink.Messages)
                        delivered = sink.Messages.Any(m => m.Contains(body) && m.Contains("ops@example.com"));
                }
                Fact("delivered", delivered);
                // Checked after delivery, while still in play.
                Fact("unknownServer", Catch(() => EmailNotificationHelper.AddEmailMessage(item, "NoSuchServer", false, "ops@example.com", "s", "b", 0, false)));
                // The front stops before the using block disposes the sink.
                front.Stop();
            }
        }

        /// <summary>
        /// No devices or settings are configured here, so each send below has nothing to find.
        /// </summary>
        private void Sms(string file)
        {
            LocalProjectItem item = CreateProject(file);
            var service = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
            Fact("service", service.GetType().Name);
            Project.Instance.IsDesignMode = false;
            // The runtime is asked for only after leaving design mode.
            Fact("runtime", service.GetService(typeof(ISmsNotificationRuntime)) != null);

            // The two-text overload takes a settings group name; the three-text overload takes a
            // device name and one phone number.
            Fact("unknownSet", Catch(() => SmsNotificationHelper.SendMessage(item, "NoSuchSet", "Tank 1 high")));
            // The device name here is empty.
            Fact("unsetModem", Catch(() => SmsNotificationHelper.SendMessage(item, "", "+12345678901", "Tank 1 high")));
            Fact("unknownModem", Catch(() => SmsNotificationHelper.SendMessage(item, "NoSuchModem", "+12345678901", "Tank 1 high")));
            // Recorded as a bool rather than through Catch.
            Fact("unknownModemConnected", SmsNotificationHelper.CheckGsmModem(item, "NoSuchModem"));
        }

        private void SmsModem(string file)
        {
            using (var modem = new ScriptedModem())
            {
                LocalProjectItem item = CreateProject(file);
                var service = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
                // BalanceRequestCommand "*100#" is what GetBalance uses below; the scripted modem
                // answers it with "Balance 12.50".
                service.GSMDevices.Add(new GSMDeviceInfo { Name = "Modem1", PortName = modem.PortName, BaudRate = 9600, TimeOutMilliseconds = 2000, BalanceRequestCommand = "*100#" });
                var settings = new SMSNotificationSettings("Alarms") { GsmDeviceName = "Modem1" };
                settings.Recipients.Add(new SMSNotificationRecipient("Duty") { PhoneNumber = "+12345678901" });
                settings.Recipients.Add(new SMSNotificationRecipient("Chief") { PhoneNumber = "+10987654321" });
                service.Settings.Add(settings);
                // The read window starts a minute back, leaving slack around the clock that stamps
                // the events.
                DateTime start = DateTime.UtcNow.AddMinutes(-1);
                Project.Instance.IsDesignMode = false;

                // The modem is checked only after play has started.
                Fact("connected", SmsNotificationHelper.CheckGsmModem(item, "Modem1"));
                // As a script sends: to the named settings' recipients (an alarm event after sending), then to one number.
                SmsNotificationHelper.SendMessage(item, "Alarms", "Tank 1 high");
                SmsNotificationHelper.SendMessage(item, "Modem1", "+15550001111", "Pump stopped");
                // The balance is read while the loop below may still be waiting for messages.
                Fact("balance", SmsNotificationHelper.GetBalance(item, "Modem1"));
                var watch = Stopwatch.StartNew();
                // The loop checks before sleeping 50 ms and stops at three messages or after 10
                // seconds.
                while (watch.Elapsed < TimeSpan.FromSeconds(10))
                {
                    lock (modem.Messages)
                        if (modem.Messages.Count == 3)
                            break;
                    Thread.Sleep(50);
                }
                // Whatever arrived is recorded, even if the loop timed out.
                lock (modem.Messages)
                    Fact("messages", string.Join("|", modem.Messages));
                Fact("sentEvent", AlarmServiceHelper.ReadEvents(item, start, DateTime.UtcNow.AddMinutes(1))
                    .Any(e => e.Message != null && e.Message.Contains("Modem1")));
                Project.Instance.IsDesignMode = true;
            }
        }

        private void Verify(string file)
        {
            LocalProjectItem item = CreateProject(file);
            // The notification manager is passed to the rule's Check as its first argument.
            var manager = item.GetService(typeof(INotificationManager));
            var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
            // The empty port and baud rate 0, together with the number "+123" below, make the
            // three expected troubles.
            var device = new GSMDeviceInfo { Name = "Modem1", PortName = "", BaudRate = 0 };
            sms.GSMDevices.Add(device);
            var settings = new SMSNotificationSettings("Alarms") { GsmDeviceName = "Modem1" };
            var recipient = new SMSNotificationRecipient("Duty") { PhoneNumber = "+123" };
            settings.Recipients.Add(recipient);
            sms.Settings.Add(settings);

            // The rule is created through reflection; the true argument accepts a non-public
            // constructor.
            var rule = (Rule)Activator.CreateInstance(typeof(GSMDeviceInfo).Assembly.GetType(
                "Ralvatix.ObjectModel.NotificationService.VerificationServices.SMSNotificationServiceRule"), true);
            // Check is a non-public instance method on Rule; invoking it through the base
            // MethodInfo runs the rule's override.
            System.Reflection.MethodInfo check = typeof(Rule).GetMethod("Check", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // A new group is used for each run, so the count holds only this run's troubles.
            var invalid = new Troubles();
            check.Invoke(rule, new object[] { manager, invalid });
            Fact("troublesInvalid", invalid.Troubles.Count);

            // A port name no machine has, a baud rate and an 11-digit number: only the port is left.
            device.PortName = "COM-none";
            // With the port set to "COM-none", 9600 baud and an 11-digit number, only the port
            // should remain a trouble.
            device.BaudRate = 9600;
            recipient.PhoneNumber = "+12345678901";
            var missingPort = new Troubles();
            check.Invoke(rule, new object[] { manager, missingPort });
            Fact("troublesMissingPort", missingPort.Troubles.Count);
        }

        private void SmsLength(string file)
        {
            LocalProjectItem item = CreateProject(file);
            Ralvatix.ObjectModel.TaggedObject pump = Ralvatix.ObjectModel.TaggedObject.Create();
            Ralvatix.ObjectModel.ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId).RootNode, "Pump", pump);
            var notification = new Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS("Sms1", pump);
            pump.Notifications.Add(notification);
            // VerificationManager.Instance is shared, so its trouble groups are cleared before
            // each Verify.
            var verification = VerificationManager.Instance;
            Fact("troubles", string.Join("|", new[] { new string('a', 160), new string('a', 161), new string('\u0416', 70), new string('\u0416', 71) }.Select(text =>
            {
                // The same notification is reused, and only its SMSText changes between runs.
                notification.SMSText = text;
                // Without the clear, each text's result would include the troubles of the texts
                // before it.
                verification.TroubleGroups.Clear();
                verification.Verify(new object[] { notification });
                // A text that raises no trouble gives an empty string, which leaves the empty
                // slots between the "|" separators.
                return string.Join(",", verification.TroubleGroups.Cast<TroubleGroup>().SelectMany(group => group.Troubles.Cast<Trouble>()).Select(trouble => trouble.Name));
            })));
        }

        private void SaveReopen(string file)
        {
            LocalProjectItem item = CreateProject(file);
            // The item's id is kept so the same item can be found again after the reopen.
            Guid itemId = item.Id;
            var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
            sms.GSMDevices.Add(new GSMDeviceInfo { Name = "Modem1", PortName = "COM7", BaudRate = 19200, BalanceRequestCommand = "*100#" });
            var smsSettings = new SMSNotificationSettings("Alarms") { GsmDeviceName = "Modem1" };
            smsSettings.Recipients.Add(new SMSNotificationRecipient("Duty") { PhoneNumber = "+12345678901" });
            sms.Settings.Add(smsSettings);
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            email.SMTPServers.Add(new SMTPServerSettings("Srv") { SmtpServerName = "mail.local", SmtpServerPort = 2525 });
            var emailSettings = new EmailNotificationSettings("Ops") { SMTPServerName = "Srv" };
            emailSettings.Recipients.Add(new EmailNotificationRecipient("Duty") { eMail = "ops@example.com" });
            email.Settings.Add(emailSettings);
            // Saved, then disposed, so the reopen reads only what reached the file.
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(file);
            // The reopened item is looked up by the id saved above.
            IProjectItem reopened = Project.Instance.ProjectItems[itemId];
            sms = (ISmsNotificationService)reopened.GetService(typeof(ISmsNotificationService));
            email = (IEmailNotificationService)reopened.GetService(typeof(IEmailNotificationService));
            // Each fact joins the reopened entries' fields with ":" and multiple entries with ",",
            // so a lost or changed field shows up in the compared string.
            Fact("devices", string.Join(",", sms.GSMDevices.Select(d => d.Name + ":" + d.PortName + ":" + d.BaudRate + ":" + d.BalanceRequestCommand)));
            Fact("smsSettings", string.Join(",", sms.Settings.Cast<ISmsNotificationSettings>()
                .Select(s => s.Name + ":" + s.GsmDeviceName + ":" + string.Join("|", s.Recipients.Select(r => r.PhoneNumber)))));
            Fact("servers", string.Join(",", email.SMTPServers.Cast<ISMTPServerSettings>().Select(s => s.Name + ":" + s.SmtpServerName + ":" + s.SmtpServerPort)));
            Fact("emailSettings", string.Join(",", email.Settings.Cast<IEmailNotificationSettings>()
                .Select(s => s.Name + ":" + s.SMTPServerName + ":" + string.Join("|", s.Recipients.Select(r => r.eMail)))));
        }
    }
}

/*
 * Runs notification scenarios inside the host: each test hands HostRunner.InDomain a runner and a
 * scenario string that matches one of the runner's private methods, then asserts on the string
 * facts that method records with Fact. The runners build a project in the test's temporary folder
 * and give its item SMTP servers, GSM devices and notification settings. For play scenarios they
 * set IsDesignMode to false before writing tag values. Results arrive later, so play scenarios
 * poll a local SMTP sink, a scripted modem or the alarm event log for at most 15 seconds.
 * Save-and-reopen scenarios dispose the project and open the file again before reading anything
 * back.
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
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSms;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tests.ReportingCore;
using Ralvatix.Tools;
using Xunit;

namespace Ralvatix.Tests.NotificationService
{
    /// <summary>Play with an SMTP server that has no login (the server as its editor adds it): the e-mail runtime starts and sends.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class NotificationPlayTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// folder; the "N" format gives 32 hex digits with no hyphens, which fit in a file name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "notifyplay-" + Guid.NewGuid().ToString("N"));

        public NotificationPlayTests()
        {
            // The folder must exist before the scenario runs, because the runners create and save
            // their project files under it.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The true argument deletes recursively, taking the project files the scenario left
            // behind with the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ServerWithoutLoginStartsInPlayAndSends()
        {
            // Only the facts dictionary comes back from the host's domain; nothing else the
            // scenario built is visible here.
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationPlayRunner>(runner => runner.Run(folder, "NoLogin"));

            // Both facts are checked in one comparison so a failure shows both: "none" means
            // setting IsDesignMode to false threw nothing, and "True" means the sink saw a message
            // naming the recipient within 15 seconds.
            Assert.Equal("none True", facts["play"] + " " + facts["delivered"]);
        }

        /// <summary>An object's e-mail notification survives the project's Save and a new Open (the save once failed and broke the item's file).</summary>
        [Fact]
        public void ObjectsEmailNotificationSurvivesSaveAndReopen()
        {
            // The scenario builds the tank with AddTankMailingOps, saves, disposes, reopens and
            // lists the tank's e-mail notifications.
            IDictionary<string, string> facts = HostRunner.InDomain<ObjectNotificationRunner>(runner => runner.Run(folder, "ObjectNotificationSaveReopen", "Ralvatix.ObjectModel.NotificationService"));

            // The scenario records "none" when Save throws nothing; otherwise this fact holds the
            // exception's type name and message.
            Assert.Equal("none", facts["saved"]);
            // Each e-mail notification appears as type name, notification name and its
            // EmailSettings joined by "|", and the entries are joined by commas.
            Assert.Equal("NotificationEmail:Mail1:Ops", facts["reopened"]);
        }

        /// <summary>A notification added to a library part reaches the object linked to it when the project is opened again.</summary>
        [Fact]
        public void NotificationAddedToALibraryPartReachesTheLinkedObjectOnReopen()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ObjectNotificationRunner>(runner => runner.Run(folder, "LibraryNotification", "Ralvatix.ObjectModel.NotificationService"));

            // The value is the notification's name followed by its IsLibrary flag, read on the
            // "Pump" node of the reopened project.
            Assert.Equal("Mail1:True", facts["reopened"]);
        }

        [Fact]
        public void ObjectsEmailNotificationMailsItsRecipientWhenTheConditionBecomesActiveInPlay()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ObjectNotificationRunner>(runner => runner.Run(folder, "ObjectNotificationInPlay", "Ralvatix.ObjectModel.NotificationService"));

            Assert.Equal("True", facts["active"]);
            Assert.Equal("True", facts["delivered"]);
            // This is the first body line starting with "Active=", taken from the decoded base64
            // body of the delivered mail.
            Assert.StartsWith("Active=1 (", facts["activeLine"]);
        }

        /// <summary>The server refuses the recipient: the notification logs that its mail could not be sent.</summary>
        [Fact]
        public void ObjectsEmailNotificationLogsTheFailureWhenTheServerRefusesItsRecipient()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ObjectNotificationRunner>(runner => runner.Run(folder, "ObjectNotificationRefused", "Ralvatix.ObjectModel.NotificationService"));

            // The fact is True once the alarm event log holds an event whose message contains
            // "Mail1 could not be sent".
            Assert.Equal("True", facts["failedEvent"]);
        }

        /// <summary>An object's SMS notification made by its wizard is saved, reopened, and in Play its condition texts the set's recipient through the GSM device (a scripted modem on a pseudo-terminal).</summary>
        [Fact]
        public void ObjectsSmsNotificationMadeByItsWizardSurvivesReopenAndTextsItsRecipientThroughTheModemInPlay()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<ObjectNotificationRunner>(runner => runner.Run(folder, "ObjectSmsNotificationInPlay", "Ralvatix.ObjectModel.NotificationService"));

            // The value is the SMS notification's name and its settings group names, read after
            // reopening.
            Assert.Equal("Sms1:Alarms", facts["reopened"]);
            Assert.Equal("True", facts["active"]);
            // The scripted modem records each message as number, colon and text; only the start of
            // the text is compared.
            Assert.StartsWith("+12345678901:Item1.Tank[T1.Level] <- T1:Level", facts["message"]);
        }
    }

    /// <summary>
    /// Run is inherited from NotificationHostRunner, so the host starts with that class's
    /// initializer list before NoLogin runs.
    /// </summary>
    public class NotificationPlayRunner : NotificationHostRunner
    {
        private void NoLogin(string file)
        {
            // The sink stays open through the polling loop and is disposed when the scenario ends.
            using (var sink = new SmtpSink())
            {
                Project.Create(file);
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).SMTPServers.Add(
                    new SMTPServerSettings("Srv") { SmtpServerName = "127.0.0.1", SmtpServerPort = sink.Port, FromAddress = "scada@example.com" });
                // The server above has no SmtpLogin or SmtpPassword. play stays "none" unless
                // leaving design mode throws, in which case it holds the exception's type name and
                // message.
                string play = "none";
                try
                {
                    Project.Instance.IsDesignMode = false;
                }
                catch (Exception e)
                {
                    play = e.GetType().Name + ": " + e.Message;
                }
                Fact("play", play);
                // Nothing is asserted right after this call; delivery is detected by the polling
                // loop below.
                EmailNotificationHelper.AddEmailMessage(item, "Srv", false, "ops@example.com", "Tank 1", "Level high", 0, false);
                var watch = Stopwatch.StartNew();
                bool delivered = false;
                // The loop sleeps first and checks afterwards, for at most 15 seconds; delivered
                // stays false if the time runs out.
                while (!delivered && watch.Elapsed < TimeSpan.FromSeconds(15))
                {
                    Thread.Sleep(100);
                    // The list is read under a lock on the list itself, so the read is serialized
                    // with any code that locks the same list to add messages.
                    lock (sink.Messages)
                        delivered = sink.Messages.Any(m => m.Contains("ops@example.com"));
                }
                // False here means no message containing the recipient arrived within the 15
                // seconds.
                Fact("delivered", delivered);
            }
        }
    }

    /// <summary>Runs the object's e-mail notification with its conditions' scripts compiled, as the runtime does.</summary>
    public class ObjectNotificationRunner : Ralvatix.Tests.ObjectModel.RuntimeRunner
    {
        /// <summary>An object "Tank" with a level alarm whose e-mail notification "Mail1" mails the set "Ops": one recipient, through "Srv" on this machine.</summary>
        private static TaggedObjectHolderTreeNode AddTankMailingOps(string file, int port)
        {
            // The library item "Lib" is created alongside "Item1" because AddLevelTank takes both
            // items.
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // Names tie the parts together: the settings "Ops" point at server "Srv", and the
            // notification refers to "Ops".
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            email.SMTPServers.Add(new SMTPServerSettings("Srv") { SmtpServerName = "127.0.0.1", SmtpServerPort = port, FromAddress = "scada@example.com" });
            var settings = new EmailNotificationSettings("Ops") { SMTPServerName = "Srv" };
            settings.Recipients.Add(new EmailNotificationRecipient("Operator") { eMail = "operator@example.com" });
            email.Settings.Add(settings);
            // Play scenarios drive the returned tank node through DataAccess and ConditionsAccess,
            // using tag "T1" and condition "Level".
            TaggedObjectHolderTreeNode tank = AddLevelTank(library, item);
            var notification = new NotificationEmail("Mail1", tank.StoredObject);
            tank.StoredObject.Notifications.Add(notification);
            // EmailSettings holds settings group names rather than the groups themselves; "Ops"
            // names the group added above.
            notification.EmailSettings = new List<string> { "Ops" };
            return tank;
        }

        private void ObjectNotificationSaveReopen(string file)
        {
            // Port 25 is only stored and saved, because this scenario never leaves design mode.
            AddTankMailingOps(file, 25);
            string saved = "none";
            try
            {
                // The exception from Save is recorded instead of thrown, so the reopen below still
                // runs and the test gets both facts.
                Project.Instance.Save();
            }
            catch (Exception e)
            {
                saved = e.GetType().Name + ": " + e.Message;
            }
            Fact("saved", saved);
            // The project is disposed before Open, so the checks below read what was written to
            // the file rather than objects still in memory.
            Project.Instance.Dispose();
            Project.Open(file);
            // Single throws unless exactly one local item is named "Item1"; Nodes["Tank"] finds
            // the tank node by name.
            var tank = (ITaggedObjectTreeNode)Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single(item => item.Name == "Item1")
                .GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Tank"];
            // For the tank built by AddTankMailingOps this yields "NotificationEmail:Mail1:Ops".
            Fact("reopened", string.Join(",", tank.StoredObject.Notifications.OfType<NotificationEmail>()
                .Select(notification => notification.GetType().Name + ":" + notification.Name + ":" + string.Join("|", notification.EmailSettings))));
        }

        private void LibraryNotification(string file)
        {
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The part is placed in the library item's library tree, not in the primary tree.
            ObjectTreeNode part = library.GetTreeByTreeId(TaggedObjectLibraryTree.TreeId).RootNode.AddTaggedObject("PumpPart", TaggedObject.Create());
            // The item's "Pump" node is linked to the part before the part has any notification.
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddFromLibrary("Pump", part);
            ITaggedObject partObject = ((ITaggedObjectTreeNode)part).StoredObject;
            // The notification is added to the part's object only after the link exists; the test
            // expects it to appear on "Pump" after the reopen.
            partObject.Notifications.Add(new NotificationEmail("Mail1", partObject));
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var linked = (ITaggedObjectTreeNode)Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single(projectItem => projectItem.Name == "Item1")
                .GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Pump"];
            // For the single notification expected, the value is "Mail1:True".
            Fact("reopened", string.Join(",", linked.StoredObject.Notifications.OfType<NotificationEmail>().Select(notification => notification.Name + ":" + notification.IsLibrary)));
        }

        private void ObjectSmsNotificationInPlay(string file)
        {
            // The scripted modem supplies the port name and collects the messages sent through it;
            // it is disposed only after design mode is restored.
            using (var modem = new ScriptedModem())
            {
                Project.Create(file);
                LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var sms = (ISmsNotificationService)item.GetService(typeof(ISmsNotificationService));
                // Device "Modem1" is bound to the scripted modem's port, and the settings group
                // "Alarms" names that device and holds one recipient.
                sms.GSMDevices.Add(new GSMDeviceInfo { Name = "Modem1", PortName = modem.PortName, BaudRate = 9600, TimeOutMilliseconds = 2000 });
                var settings = new SMSNotificationSettings("Alarms") { GsmDeviceName = "Modem1" };
                settings.Recipients.Add(new SMSNotificationRecipient("Duty") { PhoneNumber = "+12345678901" });
                sms.Settings.Add(settings);
                TaggedObjectHolderTreeNode tank = AddLevelTank(library, item);
                // The wizard is found among those of the new-notification category. Single throws
                // unless exactly one SMS wizard is registered, and AddItem's result is cast to
                // NotificationSMS.
                var notification = (NotificationSMS)WizardBase.GetWizards(NewNotificationWizard.WizardCategory).OfType<NewNotificationSMSWizard>().Single().AddItem("Sms1", tank.StoredObject);
                // This links the notification to the settings group "Alarms" by name.
                notification.SMSsettings.Add(new SettingsInfo("Alarms"));
                Project.Instance.Save();
                Project.Instance.Dispose();
                // The project is reopened from the file before play, so the runtime works from
                // what was saved.
                Project.Open(file);
                var reopened = (ITaggedObjectTreeNode)Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single(projectItem => projectItem.Name == "Item1")
                    .GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Tank"];
                Fact("reopened", string.Join(",", reopened.StoredObject.Notifications.OfType<NotificationSMS>()
                    .Select(sent => sent.Name + ":" + string.Join("|", sent.SMSsettings.Select(info => info.SettingsGroupName)))));
                // Play starts only on the reopened project.
                Project.Instance.IsDesignMode = false;
                // H is set before Value, so the value 85 is written while H is already 80; the
                // test then expects the Level condition to be active.
                reopened.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
                reopened.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
                var watch = Stopwatch.StartNew();
                // Unlike the e-mail loops, this one checks before sleeping and leaves as soon as
                // one message is recorded, or after 15 seconds.
                while (watch.Elapsed < TimeSpan.FromSeconds(15))
                {
                    lock (modem.Messages)
                        if (modem.Messages.Count > 0)
                            break;
                    Thread.Sleep(100);
                }
                // The condition is read after the loop even if it timed out.
                Fact("active", reopened.ConditionsAccess.GetCondition("T1", "Level").Active);
                // FirstOrDefault gives null when the modem recorded nothing.
                lock (modem.Messages)
                    Fact("message", modem.Messages.FirstOrDefault());
                // Design mode is restored before the using block disposes the modem.
                Project.Instance.IsDesignMode = true;
            }
        }

        private void ObjectNotificationInPlay(string file)
        {
            using (var sink = new SmtpSink())
            {
                // The SMTP server settings point at the sink's port.
                TaggedObjectHolderTreeNode tank = AddTankMailingOps(file, sink.Port);
                Project.Instance.IsDesignMode = false;
                tank.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
                tank.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
                var watch = Stopwatch.StartNew();
                bool delivered = false;
                while (!delivered && watch.Elapsed < TimeSpan.FromSeconds(15))
                {
                    Thread.Sleep(100);
                    lock (sink.Messages)
                        delivered = sink.Messages.Any(m => m.Contains("operator@example.com"));
                }
                // Both facts are recorded even when nothing arrived.
                Fact("active", tank.ConditionsAccess.GetCondition("T1", "Level").Active);
                Fact("delivered", delivered);
                // The body (base64 after the headers) as the notification's default template fills it in.
                string message;
                lock (sink.Messages)
                    message = sink.Messages.FirstOrDefault(m => m.Contains("operator@example.com")) ?? "\n\n";
                // Everything after the first "\n\n" is taken as the body. Split() with no
                // arguments breaks on line breaks and other whitespace, so Concat rebuilds one
                // base64 string before it is decoded.
                string body = Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(message.Substring(message.IndexOf("\n\n")).Split())));
                // The test only checks that this line starts with "Active=1 (".
                Fact("activeLine", body.Split('\n').FirstOrDefault(line => line.StartsWith("Active=")));
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>An SMTP server on this machine that refuses every recipient (550).</summary>
        private static TcpListener RefuseRecipients()
        {
            // Port 0 lets the system choose a free port; the caller reads the port back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The thread is a background thread, so it does not keep the process alive after the
            // test.
            new Thread(delegate()
            {
                // Any exception ends the thread silently, including the one AcceptTcpClient raises
                // once Stop is called.
                try
                {
                    // Clients are served one at a time, and each is closed when its using block
                    // ends.
                    while (true)
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                        using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                        {
                            // The server greets with 220 and then answers line by line until QUIT
                            // or end of stream.
                            writer.WriteLine("220 localhost ready");
                            // Every RCPT line gets 550 and every other line gets 250, so only the
                            // recipient step fails.
                            for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase);)
                                writer.WriteLine(line.StartsWith("RCPT", StringComparison.OrdinalIgnoreCase) ? "550 no such user" : "250 ok");
                        }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private void ObjectNotificationRefused(string file)
        {
            // The listener is started before the project is built, so its port can go into the
            // server settings.
            TcpListener server = RefuseRecipients();
            TaggedObjectHolderTreeNode tank = AddTankMailingOps(file, ((IPEndPoint)server.LocalEndpoint).Port);
            // AddMessageToEventLog makes the send failure show up in the alarm events read below.
            tank.StoredObject.Notifications.OfType<NotificationEmail>().First().AddMessageToEventLog = true;
            // The read window starts a minute back and ends a minute ahead, leaving slack around
            // the clock that stamps the events.
            DateTime start = DateTime.UtcNow.AddMinutes(-1);
            Project.Instance.IsDesignMode = false;
            tank.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
            tank.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            bool failed = false;
            // Thread.Sleep sits in the for loop's iterator, so each check after the first waits
            // 100 ms; the loop stops at the first matching event or after 15 seconds.
            for (var watch = Stopwatch.StartNew(); !failed && watch.Elapsed < TimeSpan.FromSeconds(15); Thread.Sleep(100))
                failed = AlarmServiceHelper.ReadEvents(tank.ProjectItem, start, DateTime.UtcNow.AddMinutes(1))
                    .Any(e => e.Message != null && e.Message.Contains("Mail1 could not be sent"));
            Fact("failedEvent", failed);
            // Design mode is restored before the listener is stopped.
            Project.Instance.IsDesignMode = true;
            // Stopping the listener makes AcceptTcpClient throw, which ends the server thread.
            server.Stop();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tests.ReportingCore;
using Xunit;

namespace Ralvatix.Tests.NotificationService
{
    /// <summary>Play with an SMTP server that has no login (the server as its editor adds it): the e-mail runtime starts and sends.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class NotificationPlayTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "notifyplay-" + Guid.NewGuid().ToString("N"));

        public NotificationPlayTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ServerWithoutLoginStartsInPlayAndSends()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationPlayRunner>(runner => runner.Run(folder, "NoLogin"));

            Assert.Equal("none True", facts["play"] + " " + facts["delivered"]);
        }
    }

    public class NotificationPlayRunner : NotificationHostRunner
    {
        private void NoLogin(string file)
        {
            using (var sink = new SmtpSink())
            {
                Project.Create(file);
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).SMTPServers.Add(
                    new SMTPServerSettings("Srv") { SmtpServerName = "127.0.0.1", SmtpServerPort = sink.Port, FromAddress = "scada@example.com" });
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
                EmailNotificationHelper.AddEmailMessage(item, "Srv", false, "ops@example.com", "Tank 1", "Level high", 0, false);
                var watch = Stopwatch.StartNew();
                bool delivered = false;
                while (!delivered && watch.Elapsed < TimeSpan.FromSeconds(15))
                {
                    Thread.Sleep(100);
                    lock (sink.Messages)
                        delivered = sink.Messages.Any(m => m.Contains("ops@example.com"));
                }
                Fact("delivered", delivered);
            }
        }
    }
}

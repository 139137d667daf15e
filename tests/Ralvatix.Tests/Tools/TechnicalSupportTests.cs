using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // "send to support" zips the message and the version information into LocalSettingsPath and hands them to
    // the mail hand-off; the stand-in hand-off fails (no mail client here), so the dialog offering the files appears;
    // the temporary files are gone afterwards. Needs a display (Xvfb). Runs in an AppDomain with its own settings path.
    [Collection("Ralvatix.Tools.Host")]
    public class TechnicalSupportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ralvatix-support-" + Guid.NewGuid().ToString("N"));

        public TechnicalSupportTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        [Fact]
        public void FailedHandOffOffersTheZippedFiles_WhichAreDeletedAfter()
        {
            string config = Path.Combine(folder, "Plant.exe.config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""Plant"" groupNameFull=""Plant"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""true"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US"" startupType=""X, Y"" />
</configuration>");
            Directory.CreateDirectory(Path.Combine(folder, "settings"));
            AppDomain domain = AppDomain.CreateDomain("support", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var probe = (SupportProbe)domain.CreateInstanceAndUnwrap(typeof(SupportProbe).Assembly.FullName, typeof(SupportProbe).FullName);
                string[] seen = probe.SendMessage(config, "pump 3 stopped");
                Assert.Equal(new[] { "dialog", "AssemblyVersionInfo.zip", "MessageInfo.zip" }, seen);
                Assert.Empty(Directory.GetFiles(Path.Combine(folder, "settings"), "*.zip"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    public class SupportProbe : MarshalByRefObject
    {
        // While the dialog is open (a modal loop on this thread), a timer notes the dialog and the files, then closes it.
        public string[] SendMessage(string configPath, string message)
        {
            HostConfiguration.Create(configPath);
            // As in a program: the support utilities run inside the host (they read its registration).
            new ApplicationHost("", "", true, 30, 30, "", false);
            string folder = HostConfiguration.Instance.LocalSettingsPath;
            var seen = new List<string>();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "ErrorSendFilesDialog");
                if (dialog == null)
                    return;
                timer.Stop();
                seen.Add("dialog");
                foreach (string file in Directory.GetFiles(folder, "*.zip").OrderBy(f => f))
                    seen.Add(Path.GetFileName(file));
                dialog.Close();
            };
            timer.Start();
            TechnicalSupportUtilities.SendMessage(message, new string[0]);
            timer.Dispose();
            return seen.ToArray();
        }
    }
}

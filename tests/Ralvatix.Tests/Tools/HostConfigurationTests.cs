/*
 * Each test writes XML config files into its own temp folder and reads them through a
 * HostConfigurationProbe running in a separate AppDomain, so every read starts without a
 * configuration left by an earlier test. The probe flattens the configuration into a string array,
 * with nulls as empty strings, and the tests compare fixed positions. The collection attribute
 * keeps these tests from running in parallel with the other host tests.
 */
using System;
using System.IO;
using System.Threading;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // HostConfiguration reads hostConfiguration from the program's config file, the user's language from
    // <settings>/Settings/Language.config and hostConfigurationLocalized from <exe folder>/<language>/<config name>;
    // a missing section leaves the defaults. Each configuration is read in an AppDomain of its own (one instance
    // per domain).
    [Collection("Ralvatix.Tools.Host")]
    public class HostConfigurationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own folder,
        /// which Dispose removes with all its files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ralvatix-hostcfg-" + Guid.NewGuid().ToString("N"));

        public HostConfigurationTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        private static HostConfigurationProbe CreateProbe(string name)
        {
            // The new domain copies this domain's setup, so it loads the same assemblies.
            AppDomain domain = AppDomain.CreateDomain(name, null, AppDomain.CurrentDomain.SetupInformation);
            // The probe derives from MarshalByRefObject, so this returns a proxy and Read runs
            // inside the new domain.
            return (HostConfigurationProbe)domain.CreateInstanceAndUnwrap(typeof(HostConfigurationProbe).Assembly.FullName, typeof(HostConfigurationProbe).FullName);
        }

        [Fact]
        public void ConfigFileGivesItsValuesBack_UserLanguagePicksTheLocalizedFile()
        {
            string settings = Path.Combine(folder, "settings");
            string config = Path.Combine(folder, "Plant.exe.config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""Plant"" groupNameFull=""Plant suite"" settingsPath=""" + settings + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US"" retryCount=""7"" loginTimeout=""90""
      startupType=""Some.Type, Some"">
    <assemblies>
      <add name=""A"" vital=""true"" />
      <add name=""B"" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            // The user chose Russian: the localized section is read from <folder>/ru-RU/Plant.exe.config.
            Directory.CreateDirectory(Path.Combine(settings, "Settings"));
            File.WriteAllText(Path.Combine(settings, "Settings", "Language.config"), @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""language"" type=""Ralvatix.Tools.HostFramework.LanguageConfigurationSection, Ralvatix.Tools"" allowExeDefinition=""MachineToLocalUser"" />
  </configSections>
  <language value=""ru-RU"" />
</configuration>");
            Directory.CreateDirectory(Path.Combine(folder, "ru-RU"));
            File.WriteAllText(Path.Combine(folder, "ru-RU", "Plant.exe.config"), @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfigurationLocalized"" type=""Ralvatix.Tools.HostFramework.HostConfigurationLocalizedSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfigurationLocalized appName=""Завод"" helpFile=""plant.chm"" site=""http://plant.local"" selmeNixSite=""http://s.local""
      supportEmail=""help@plant.local"" supportEmail2=""help2@plant.local"" />
</configuration>");

            // Positions 0 to 8 come from hostConfiguration, 9 to 13 from the localized file, 14 to
            // 17 are paths under settingsPath, and 18 is the culture the language gives a thread.
            // The user's ru-RU replaces initialLanguage en-US, and only A is listed as vital.
            string[] values = CreateProbe("cfg1").Read(config);
            Assert.Equal(new[]
            {
                "Plant", "Plant suite", "False", "ru-RU", "Some.Type, Some", "7", "90", "A,B", "A",
                "Завод", "plant.chm", "http://plant.local", "help@plant.local", "help2@plant.local",
                settings, settings, Path.Combine(settings, "Settings", "x.xml"), Path.Combine(settings, "Settings", "ru-RU", "x.xml"),
                "ru-RU",
            }, values);
        }

        [Fact]
        public void MissingSectionsLeaveTheDefaults()
        {
            string config = Path.Combine(folder, "Empty.exe.config");
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration />");
            // An empty configuration element: no hostConfiguration, no language and no localized
            // section.
            string[] values = CreateProbe("cfg2").Read(config);
            // Name fields empty, UI on, no modules.
            Assert.Equal(new[] { "", "", "True" }, new[] { values[0], values[1], values[2] });
            // Index 7 is the joined assembly list and index 9 the localized name; both are empty
            // without their sections.
            Assert.Equal("", values[7]);
            Assert.Equal("", values[9]);
        }
    }

    public class HostConfigurationProbe : MarshalByRefObject
    {
        public string[] Read(string configPath)
        {
            // Create loads the given config file; Instance then returns the configuration built in
            // this domain.
            HostConfiguration.Create(configPath);
            HostConfiguration c = HostConfiguration.Instance;
            string culture = null;
            // The language is applied on a separate thread, so the calling thread's culture stays
            // untouched; the culture is read on that same thread.
            var thread = new Thread(() => { c.ApplyLanguageToThread(); culture = Thread.CurrentThread.CurrentUICulture.Name; });
            // Without a language the thread never starts, so culture stays null and is reported as
            // "".
            if (!string.IsNullOrEmpty(c.Language))
            {
                thread.Start();
                thread.Join();
            }
            // Passing true puts the global file under a folder named after the language, as the
            // expected settings/Settings/ru-RU/x.xml shows.
            return new[]
            {
                c.GroupName ?? "", c.GroupNameFull ?? "", c.IsUIEnabled.ToString(), c.Language ?? "", c.StartupType ?? "",
                c.RetryCount ?? "", c.LoginTimeout ?? "", string.Join(",", c.Assemblies ?? new string[0]),
                string.Join(",", c.VitalAssemblies ?? new string[0]),
                c.Name ?? "", c.HelpFile ?? "", c.Site ?? "", c.SupportEmail ?? "", c.SupportEmail2 ?? "",
                c.GlobalSettingsPath, c.LocalSettingsPath, c.GetLocalSettingsFileName("x.xml"), c.GetGlobalSettingsFileName("x.xml", true),
                culture ?? "",
            };
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests
{
    /// <summary>
    /// The work of a plug-in test inside an AppDomain of its own (each domain has its own host configuration,
    /// ApplicationHost and project): the real host started with the assemblies the test names, and the
    /// "name=value" facts the work found, handed back to the test.
    /// </summary>
    public abstract class HostRunner : MarshalByRefObject
    {
        private readonly List<string> m_facts = new List<string>();

        protected void Fact(string name, object value)
        {
            m_facts.Add(name + "=" + value);
        }

        protected string[] Facts
        {
            get { return m_facts.ToArray(); }
        }

        /// <summary>Creates a TRunner in a new AppDomain, calls it there and parses the facts it returns.</summary>
        public static IDictionary<string, string> InDomain<TRunner>(Func<TRunner, string[]> run) where TRunner : MarshalByRefObject
        {
            AppDomain domain = AppDomain.CreateDomain(typeof(TRunner).Name, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var runner = (TRunner)domain.CreateInstanceAndUnwrap(typeof(TRunner).Assembly.FullName, typeof(TRunner).FullName);
                return run(runner).Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Runs the test of that full name again in a child run whose root file system is a tmpfs of 64 MB, in a mount namespace
        /// of its own with every top-level folder bound in as it is (the free-space checks read the drive of a path's first
        /// character, "/" under Linux), and asserts that it passed. Returns false when "/" already has 500 MB free or less, so
        /// the caller does its work here.
        /// </summary>
        public static bool RerunOnASmallRoot(string test)
        {
            if (new DriveInfo("/").AvailableFreeSpace <= 500L * 1024 * 1024)
                return false;
            string root = Path.Combine(Path.GetTempPath(), "small-root-" + Guid.NewGuid().ToString("N"));
            // Mono lists as drives only the mounts whose source is a /dev path: the tmpfs is named like one.
            const string script = "set -e; mount --make-rprivate /; mount -t tmpfs -o size=64m /dev/small-root $0; " +
                "for entry in /*; do name=${entry#/}; if [ -L $entry ]; then cp -P $entry $0/$name; " +
                "elif [ -d $entry ]; then mkdir $0/$name; mount --rbind $entry $0/$name; fi; done; exec chroot $0 env -C $PWD \\\"$@\\\"";
            var start = new ProcessStartInfo("unshare", string.Join(" ", "-m bash -c \"" + script + "\"", root, "mono",
                Environment.GetCommandLineArgs()[0], typeof(HostRunner).Assembly.Location, "-noshadow -method", test))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            Directory.CreateDirectory(root);
            try
            {
                using (Process child = Process.Start(start))
                {
                    var error = child.StandardError.ReadToEndAsync();
                    string output = child.StandardOutput.ReadToEnd();
                    child.WaitForExit();
                    Assert.True(child.ExitCode == 0 && output.Contains("Total: 1, Errors: 0, Failed: 0"), output + error.Result);
                }
            }
            finally
            {
                Directory.Delete(root);
            }
            return true;
        }

        /// <summary>Writes the host configuration naming the assemblies and starts the real ApplicationHost on it, in trial mode.</summary>
        protected static bool StartHost(string folder, string name, params string[] assemblies)
        {
            return StartHost(folder, name, "", true, assemblies);
        }

        protected static bool StartHost(string folder, string name, string registration, bool isTrial, params string[] assemblies)
        {
            string config = Path.Combine(folder, name + ".config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""" + name + @"Test"" groupNameFull=""" + name + @" test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.ObjectModel.ObjectModelHostControl, Ralvatix.Tests"">
    <assemblies>
" + string.Concat(assemblies.Select(assembly => "      <add name=\"" + assembly + "\" />\n")) + @"    </assemblies>
  </hostConfiguration>
</configuration>");
            ObjectModelHostControl.InstanceName = "Ralvatix.Tests." + name + "." + Guid.NewGuid().ToString("N");
            HostConfiguration.Create(config);
            return new ApplicationHost(registration, "", isTrial, 30, 30, "", false).Init();
        }

        /// <summary>A library type "Level" with the level alarm its wizard makes, and an object "Tank" of the item with a tag T1 of that type.</summary>
        protected static TaggedObjectHolderTreeNode AddLevelTank(LocalProjectItem library, LocalProjectItem item)
        {
            var typeNode = new TagDescriptorTypeTreeNode("Level", new TagDescriptorType());
            library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
            WizardBase.GetWizards(NewAlarmConditionTypeWizard.WizardCategory).OfType<NewAlarmConditionTypeWizard>()
                .First(wizard => wizard.GetType().Name == "NewLevelConditionTypeWizard").AddItem("Level", typeNode.StoredObject);
            var node = (TaggedObjectHolderTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Tank", TaggedObject.Create());
            node.StoredObject.TagDescriptors.Add(new TagDescriptor("T1", typeNode.StoredObject));
            return node;
        }

        /// <summary>Runs this runner's scenario method of that name with (the folder and) a project file in the folder; the project is closed after.</summary>
        protected string[] RunScenario(string folder, string scenario)
        {
            string dir = Path.Combine(folder, "project");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "P.krproj");
            try
            {
                MethodInfo method = GetType().GetMethod(scenario, BindingFlags.NonPublic | BindingFlags.Instance);
                method.Invoke(this, method.GetParameters().Length == 1 ? new object[] { file } : new object[] { folder, file });
            }
            finally
            {
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return Facts;
        }
    }
}

/*
 * Runs runtime scenarios of the object model and checks what they report. Each xUnit test names
 * one scenario and hands it to RuntimeRunner inside HostRunner.InDomain, then asserts on the facts
 * that come back as name-value text. Most scenarios use CreateLevelAlarm to build a library type
 * and a Tank object with tag T1. They switch IsDesignMode to false to enter runtime, drive T1
 * across the limits from SetLimits, poll with WaitActive and record facts before switching back.
 * The remote scenarios open a second domain with RemoteClientRunner, which reaches the project
 * server over a TCP remoting channel on a port from FreePort. ExchangeQuery and SetConditions
 * write the binary queries that the exchange classes read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging.Wizards;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Sound;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// Runtime jobs of the object model (alarms and acknowledgement, runtime users, ...), each in the real host
    /// of a test's own AppDomain with the project switched to runtime.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class RuntimeTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, named with a hyphenless
        /// Guid, so scenarios never share project files; the constructor creates it and Dispose
        /// removes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "om-rt-" + Guid.NewGuid().ToString("N"));

        public RuntimeTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive because scenarios leave project files, a sounds folder, an
            // .rtdb export and CSV output under the folder.
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // The scenario runs through HostRunner.InDomain with a RuntimeRunner, and its facts
            // come back keyed by name; every test compares their text forms, such as "True",
            // "False" or a count.
            return HostRunner.InDomain<RuntimeRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void ValuePastTheLimitRaisesTheAlarm_APermittedUserAcksIt_OthersAreRefused()
        {
            IDictionary<string, string> facts = Run("Alarm");

            // With the limits from SetLimits, 50 lies between L 20 and H 80, so the condition
            // stays inactive; 85 passes H, so it turns active and is not yet acked.
            Assert.Equal("False", facts["activeBelowLimit"]);
            Assert.Equal("True", facts["active"]);
            Assert.Equal("False", facts["acked"]);
            // Guest has no role in the node's AckCondition security object, so the ack throws and
            // Throws records only the exception's type name.
            Assert.Equal("ProjectSecurityException", facts["guestAck"]);
            Assert.Equal("True", facts["ackedByOperator"]);
        }

        [Fact]
        public void ActiveAlarmStartsItsSoundNotificationWithTheItemsSoundFile_AckStopsIt()
        {
            IDictionary<string, string> facts = Run("Sound");

            Assert.Equal("True", facts["active"]);
            // Three parts joined by colons: whether the item still holds the sound task, the first
            // four characters of the task's file (the test file starts with RIFF), and the task's
            // producer name, built from item, object and notification names.
            Assert.Equal("True:RIFF:Item1.Tank.Beep", facts["playing"]);
            Assert.Equal("False", facts["afterAck"]);
        }

        [Fact]
        public void AlarmThatClearsUnackedIsLoggedAndTheLogSurvivesSaveAndLoad()
        {
            IDictionary<string, string> facts = Run("AlarmLog");

            // Each unacked alarm that cleared or changed its sub-condition is one entry (the value starts at 0, under the low limits).
            Assert.NotEqual("0", facts["logged"]);
            // The log count after the reopen must equal the count taken before the save, and the
            // first saved entry must name tag T1.
            Assert.Equal(facts["logged"], facts["reloaded"]);
            Assert.Equal("T1", facts["reloadedTag"]);
        }

        [Fact]
        public void TagValuesExportedToRtdbComeBackOnImport()
        {
            IDictionary<string, string> facts = Run("Rtdb");

            Assert.Equal("True", facts["file"]);
            // 5 was exported, 9 was then written over it, and the import brings 5 back.
            Assert.Equal("5", facts["imported"]);
        }

        [Fact]
        public void RuntimeServerAnswersAClientInAnotherDomainOnTheProjectPort()
        {
            IDictionary<string, string> facts = Run("Server");

            // A session id other than Guid.Empty shows that the client reached the server; the
            // item names are expected as added, library first.
            Assert.NotEqual(Guid.Empty.ToString(), facts["session"]);
            Assert.Equal("Lib,Item1", facts["items"]);
            Assert.Equal("True", facts["services"]);
        }

        [Fact]
        public void TrialTagLimitPassesUpToTenThousandAndRefusesMore()
        {
            IDictionary<string, string> facts = Run("Licence");

            // A count of exactly 10000 throws nothing ("none") and 10001 throws LicenseException,
            // so the limit includes 10000.
            Assert.Equal("none", facts["withinLimit"]);
            Assert.Equal("LicenseException", facts["pastLimit"]);
        }

        [Fact]
        public void VerifyReportsAMissingTagTypeABrokenBindingAndABrokenScript_ACompactedItemStillOpens()
        {
            IDictionary<string, string> facts = Run("Verification");

            // One trouble type is expected for each broken thing the scenario plants: the
            // condition script, the binding and the tag's type, as distinct type names in sorted
            // order.
            Assert.Equal("ConditionHandlerScriptNoCompileTrouble,TagBinderTrouble,TagDescriptorTagDescriptorTypeTrouble", facts["troubles"]);
            Assert.Equal("True", facts["compactedOpens"]);
        }

        [Fact]
        public void EmailNotificationTroublesAreReadableSentences()
        {
            IDictionary<string, string> facts = Run("EmailTroubles");

            // These are trouble names, not types, sorted and joined with "|": one for the empty
            // addresses, one for the emptied subject and one for the item's unset SMTP server.
            Assert.Equal("Notification email addresses are not valid|Notification email subject is not valid|The SMTP server of the project item is not set",
                facts["troubles"]);
        }

        [Fact]
        public void TagHandlerRunsWhenItsAttributeChanges_ABrokenOneIsReported()
        {
            IDictionary<string, string> facts = Run("TagHandler");

            // The handler computes Out = In * 2 and In was set to 4, so Out reads 8; only the
            // broken type forms a trouble group, named library.type.
            Assert.Equal("8", facts["out"]);
            Assert.Equal("Lib.Broken:TagScriptHandlerScriptNoCompileTrouble", facts["troubles"]);
        }

        [Fact]
        public void ObjectScriptRunsWhenRuntimeStartsAndStopsWithIt()
        {
            IDictionary<string, string> facts = Run("ObjectScript");

            // The script's state lives in an AppDomain data slot: unset in design, set by the
            // start section in runtime, and overwritten by the stop section once design mode
            // returns.
            Assert.Equal("none", facts["design"]);
            Assert.Equal("started", facts["runtime"]);
            Assert.Equal("stopped", facts["backInDesign"]);
        }

        // A script writing an argument whose "Starts script" is unticked ran itself again, without end.
        [Fact]
        public void ObjectScriptRunsOnEachChangeOfItsStartingArgumentAndNotOnItsOwnWriteOfAnUntickedOne()
        {
            IDictionary<string, string> facts = Run("ObjectScriptArguments");

            // Two changes of Value give two runs, each writing H + 1 from 0, so H is 2; if the
            // write of H also started the script, the cap in its code would stop it at runs=5 with
            // H at 4.
            Assert.Equal("runs=2 H=2", facts["runs"]);
        }

        [Fact]
        public void ObjectScriptExportsTheEventsFromItsConstructorWhenRuntimeStarts()
        {
            IDictionary<string, string> facts = Run("ObjectScriptExport");

            // The CSV is expected right after the switch to runtime, with no wait, so the start
            // section must have run by then.
            Assert.Equal("True", facts["exported"]);
        }

        /// <summary>Needs PostgreSQL on localhost (postgres/postgres, or RALVATIX_PG_SUPERUSER), as .ci/run starts it.</summary>
        [Fact]
        public void PostgreSqlStorageIsCreatedWithASuperuserAndThenChecksClean()
        {
            IDictionary<string, string> facts = Run("Storage");

            Assert.Equal("True", facts["created"]);
            // An empty string from the factory's Check means it found nothing to report.
            Assert.Equal("", facts["check"]);
        }

        [Fact]
        public void RemoteClientSeesTheTreeReadsAValueAndAcksAnAlarmOnTheServer()
        {
            IDictionary<string, string> facts = Run("Remote");

            Assert.Equal("Tank", facts["tree"]);
            // 85 is the value set on the server; with the alarm active and unacked, the highest
            // severity of active alarms is non-zero while that of inactive unacked ones is 0.
            Assert.Equal("85", facts["value"]);
            Assert.Equal("True", facts["activeOnClient"]);
            Assert.NotEqual("0", facts["maxSeverityActive"]);
            Assert.Equal("0", facts["maxSeverityInactiveUnacked"]);
            Assert.Equal("True", facts["ackedOnServer"]);
        }

        [Fact]
        public void ValueExchangeSkipsANodeTheServerDoesNotHave_AndStillSetsAndReadsTheNextOne()
        {
            IDictionary<string, string> facts = Run("Exchange");

            // The first node of both queries is a new Guid the server lacks; the set still reaches
            // Tank's T1.Value (33), and the read returns that one pair only.
            Assert.Equal("33", facts["set"]);
            Assert.Equal("T1.Value=33", facts["read"]);
        }

        [Fact]
        public void ActiveAlarmsListFollowsAnAlarmUntilItIsAckedAndCleared()
        {
            IDictionary<string, string> facts = Run("ActiveAlarms");

            Assert.Equal("0", facts["beforeAlarm"]);
            // The entry reads object name, tag name and condition name; the alarm is both acked
            // and brought back to 50 before the final count of 0.
            Assert.Equal("Tank.T1.Level", facts["listed"]);
            Assert.Equal("True", facts["newAlarmFlag"]);
            Assert.Equal("0", facts["afterAckAndClear"]);
        }

        [Fact]
        public void UnitedAlarmsSourceCountsTheAlarmsOfEveryFileItem()
        {
            IDictionary<string, string> facts = Run("UnitedAlarms");

            Assert.Equal("True", facts["bothItems"]);
            // The united source's own "active/unacked" counts must match the same two counts taken
            // from the list it returns.
            Assert.Equal(facts["listed"], facts["united"]);
        }

        [Fact]
        public void ClientsSetRequestDisablesTheConditionOnTheServer()
        {
            // The set request carries false for T1's Level condition, so the server's condition
            // must read Enabled as False.
            Assert.Equal("False", Run("SetConditions")["enabled"]);
        }

        [Fact]
        public void RightHashLogsIn_SameClientTwiceThrows_FifthWrongHashLocksTheAccount()
        {
            IDictionary<string, string> facts = Run("Users");

            Assert.Equal("op", facts["loggedIn"]);
            // A second login of op from the same client id gives a ProjectSecurityException
            // message, not "none".
            Assert.NotEqual("none", facts["again"]);
            // The first four wrong hashes give one and the same refusal; the fifth locks, and the right hash is then refused too.
            Assert.DoesNotContain("|", facts["wrong"]);
            Assert.NotEqual("none", facts["wrong"]);
            // The fifth wrong hash gives a different message, and the right hash then gets that
            // same message, so the account is locked rather than the password refused.
            Assert.NotEqual(facts["wrong"], facts["fifth"]);
            Assert.Equal(facts["fifth"], facts["rightWhileLocked"]);
            // CheckPassword for another user, with its right hash, succeeds while op is logged in.
            Assert.Equal("True", facts["checkPassword"]);
        }
    }

    public class RuntimeRunner : HostRunner
    {
        /// <summary>
        /// Condition, tag and object scripts are compiled against these assemblies; Run both
        /// declares them to the host and copies their DLLs into the local settings folder.
        /// </summary>
        private static readonly string[] ScriptAssemblies =
        {
            "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
            "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces", "Ralvatix.ObjectModel.NotificationServiceInterfaces"
        };

        /// <summary>Starts the host with the alarm service and the <paramref name="plugins"/> named, and runs the scenario.</summary>
        public string[] Run(string folder, string scenario, params string[] plugins)
        {
            // As in the runtime's config, the assemblies that scripts use are vital: condition and tag scripts are compiled against them.
            StartHost(folder, "ObjectModel", ScriptAssemblies.Select(name => name + "\" vital=\"true").Concat(new[] { "Ralvatix.ObjectModel.AlarmService" }).Concat(plugins).ToArray());
            // Scripts find the product's assemblies beside the program or in the local settings folder; under the
            // test runner the program is the runner, so they are put there (as in SCADACoreTests).
            string settings = HostConfiguration.Instance.LocalSettingsPath;
            // CreateDirectory does nothing when the folder exists, and File.Copy overwrites with
            // its third argument, so a folder left by an earlier run does not make the copy fail.
            Directory.CreateDirectory(settings);
            // Tag handlers also reference the OPC client assembly.
            foreach (string name in ScriptAssemblies.Concat(new[] { "Ralvatix.Clients.OPCClient" }))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), Path.Combine(settings, name + ".dll"), true);
            // RunScenario receives the folder and the scenario name and returns the recorded facts
            // as the array this method hands back.
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// Records "none" when the action returns and otherwise only the exception's type name, so
        /// tests match types such as LicenseException and never message text.
        /// </summary>
        private void Throws(string name, Action action)
        {
            try
            {
                action();
                Fact(name, "none");
            }
            catch (Exception e)
            {
                Fact(name, e.GetType().Name);
            }
        }

        /// <summary>
        /// The user gets a new Guid and the hash that SecurityHelper.HashPassword makes from the
        /// password's characters; the role ids (none when no role is passed) go into RolesId before
        /// the user joins the project's security settings.
        /// </summary>
        private static ProjectUser AddUser(string name, string password, params ProjectRole[] roles)
        {
            var user = new ProjectUser(Guid.NewGuid(), name, SecurityHelper.HashPassword(password.ToCharArray()));
            user.RolesId.AddRange(roles.Select(role => role.Id));
            Project.Instance.SecuritySettings.Users.Add(user);
            return user;
        }

        /// <summary>A library type with the level alarm its wizard makes, and an object "Tank" with a tag T1 of that type.</summary>
        private static TaggedObjectHolderTreeNode CreateLevelAlarm(string file, out LocalProjectItem item)
        {
            // Project.Create makes the project that every later Project.Instance call works on;
            // "Lib" and "Item1" are handed to AddLevelTank, whose node is returned with Item1
            // through the out parameter.
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return AddLevelTank(library, item);
        }

        /// <summary>
        /// Four limits on T1, from high to low: HH 95, H 80, L 20, LL 5. A value of 50 sits in the
        /// normal band, while 85 passes H but stays under HH.
        /// </summary>
        private static void SetLimits(ITaggedObjectTreeNode node)
        {
            node.DataAccess.SetValue("T1", "HH", new AttributeValue(95f));
            node.DataAccess.SetValue("T1", "H", new AttributeValue(80f));
            node.DataAccess.SetValue("T1", "L", new AttributeValue(20f));
            node.DataAccess.SetValue("T1", "LL", new AttributeValue(5f));
        }

        /// <summary>A level alarm made by its wizard; in runtime a value past the high limit makes it active and unacked.</summary>
        private void Alarm(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            // The AckCondition entry lists the Operators role id in its first array and nothing in
            // the other three; the guest user, who has no role, is then refused.
            var operators = new ProjectRole(Guid.NewGuid(), "Operators", "");
            Project.Instance.SecuritySettings.Roles.Add(operators);
            AddUser("op", "op1", operators);
            AddUser("guest", "guest1");
            node.SecurityObjects = new SecurityObjectCollection(new Dictionary<string, SecurityObject>
            {
                { "AckCondition", new SecurityObject(new[] { operators.Id }, new Guid[0], new Guid[0], new Guid[0]) }
            });

            Project.Instance.IsDesignMode = false;
            SetLimits(node);
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            // WaitActive returns the condition as last read even when its wait runs out, so a
            // condition that never settles still shows up in the fact.
            Fact("activeBelowLimit", WaitActive(node, false).Active);
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            IAlarmCondition condition = WaitActive(node, true);
            Fact("active", condition.Active);
            Fact("acked", condition.Acked);

            var services = (IAlarmAcknowledgementService)item.GetService(typeof(IAlarmAcknowledgementService));
            // The cast to the concrete RuntimeSecurityService gives access to LoginUser and
            // LogoffUser with a client id.
            var security = (Project.RuntimeSecurityService)Project.Instance.RunTimeSecurity;
            security.LoginUser(true, "127.0.0.1", Project.Instance.ClientId, "guest", SecurityHelper.HashPassword("guest1".ToCharArray()));
            Throws("guestAck", () => services.AckCondition(node, "T1", condition, "guest", "seen"));
            // Guest logs off before op logs in on the same ClientId, since the Users scenario
            // shows that a second login from one client is refused.
            security.LogoffUser(true, "guest", Project.Instance.ClientId);
            security.LoginUser(true, "127.0.0.1", Project.Instance.ClientId, "op", SecurityHelper.HashPassword("op1".ToCharArray()));
            // This ack is not wrapped in Throws, so a refusal here ends the scenario with an
            // exception instead of a fact.
            services.AckCondition(node, "T1", condition, "op", "seen");
            Fact("ackedByOperator", node.ConditionsAccess.GetCondition("T1", "Level").Acked);
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>A sound notification on the level alarm, bound by its argument as the editors bind it.</summary>
        private void Sound(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            // The sound file sits in a "sounds" folder beside the project file; its content only
            // needs to start with RIFF, which the fact later reads back.
            string wav = Path.Combine(Path.GetDirectoryName(file), "sounds", "alarm.wav");
            Directory.CreateDirectory(Path.GetDirectoryName(wav));
            File.WriteAllBytes(wav, System.Text.Encoding.ASCII.GetBytes("RIFF...."));
            var sound = (NotificationSound)WizardBase.GetWizards(NewNotificationWizard.WizardCategory).OfType<NewNotificationSoundWizard>().Single()
                .AddItem("Beep", node.StoredObject);
            // The editor's "file" choice: this sound rather than the one of the alarm's severity.
            sound.FromSeverityDictionary = false;
            sound.FileNameSound = wav;
            TagDescriptor tag = node.StoredObject.TagDescriptors["T1"];
            // The Alarm argument is bound through an AlarmConditionBinder to T1's Level condition
            // by absolute path, which is what links the notification to the alarm.
            sound.ArgumentEngine.Arguments.Add(new ArgumentBuilder(new Argument("Alarm", AttributeValue.TypeCode.Object))
            {
                ObjectBinder = new AlarmConditionBinder(AlarmConditionLocator.Load(tag, "Level", node, PathType.Absolute), new ExchangeStrategy())
            }.ToArgument());

            Project.Instance.IsDesignMode = false;
            SetLimits(node);
            // A normal value first: the condition's first quality change is not notified.
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            WaitActive(node, false);
            Thread.Sleep(300);
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            IAlarmCondition condition = WaitActive(node, true);
            Fact("active", condition.Active);
            // The tasks sit in the private field m_dictionarySoundTask, read by reflection; the
            // loop waits up to 50 times 100 ms for one, and Single throws if there are more.
            var tasks = (System.Collections.IDictionary)typeof(NotificationSound).GetField("m_dictionarySoundTask", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sound);
            for (int i = 0; i < 50 && tasks.Count == 0; i++)
                Thread.Sleep(100);
            SoundTask task = tasks.Values.Cast<SoundTask>().Single();
            Fact("playing", item.IsExistTask(task) + ":" + File.ReadAllText(task.FileName).Substring(0, 4) + ":" + task.ProducerName);
            var services = (IAlarmAcknowledgementService)item.GetService(typeof(IAlarmAcknowledgementService));
            services.AckCondition(node, "T1", condition, "op", "seen");
            // After the ack the task should leave the item; this loop waits up to about five
            // seconds before the fact records whether it is still there.
            for (int i = 0; i < 50 && item.IsExistTask(task); i++)
                Thread.Sleep(100);
            Fact("afterAck", item.IsExistTask(task));
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>An alarm that clears unacked is logged in the item's runtime store, and the log survives a save and load.</summary>
        private void AlarmLog(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            // Alarm logging is turned on while still in design mode; the item and node ids are
            // kept because the nodes are looked up again after the project is reopened.
            item.IsRecordingAlarmLog = true;
            Guid itemId = item.Id, nodeId = node.Id;
            Project.Instance.IsDesignMode = false;
            SetLimits(node);
            // T1 goes to 85, making the alarm active and unacked, then back to 50 with no ack: the
            // case the log records.
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            WaitActive(node, true);
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            WaitActive(node, false);
            var runtime = (TaggedObjectRuntime)node.DataAccess;
            Fact("logged", runtime.GetSavedConditions().Count);
            // Back in design mode before Save; the project is then disposed, so Project.Open
            // starts from the saved file.
            Project.Instance.IsDesignMode = true;
            Project.Instance.Save();
            Project.Instance.Dispose();

            Project.Open(Path.Combine(Path.GetDirectoryName(file), Path.GetFileName(file)));
            // The reopened node is found by the kept ids, through the item and its primary tree's
            // node map.
            node = (TaggedObjectHolderTreeNode)Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[nodeId];
            Project.Instance.IsDesignMode = false;
            List<IAlarmLogItem> saved = ((TaggedObjectRuntime)node.DataAccess).GetSavedConditions();
            Fact("reloaded", saved.Count);
            // saved[0] throws if nothing was reloaded, so an empty log ends the scenario with an
            // exception.
            Fact("reloadedTag", saved[0].TagName);
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>What the objects' "Export/Import RTDB" verbs do: tag values go to the item's .rtdb file and come back.</summary>
        private void Rtdb(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            // This scenario never leaves design mode; ExportRtdb and ImportRtdb take the item and
            // the ids of the nodes to write out or read back.
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(5f));
            Utilities.ExportRtdb(item, new[] { node.Id });
            Fact("file", File.Exists(Path.Combine(Path.GetDirectoryName(file), "Item1.rtdb")));
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(9f));
            Utilities.ImportRtdb(item, new[] { node.Id });
            Fact("imported", node.DataAccess.GetValue("T1", "Value").AsSingle);
        }

        /// <summary>With remote access on, runtime publishes the project server on the project's port; a client in another AppDomain reaches it.</summary>
        private void Server(string file)
        {
            LocalProjectItem item;
            CreateLevelAlarm(file, out item);
            // The port was free when FreePort asked; it and remote access are set before runtime
            // starts, since the server is published on that switch.
            int port = FreePort();
            Project.Instance.Port = port;
            Project.Instance.IsRemoteAccessEnabled = true;
            Project.Instance.IsDesignMode = false;
            // The client runs in a domain of its own, and each fact it returns is copied into this
            // runner's facts under the same name.
            foreach (KeyValuePair<string, string> fact in HostRunner.InDomain<RemoteClientRunner>(client => client.Connect(port)))
                Fact(fact.Key, fact.Value);
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>The tag-count gate that 022's connectors call before adding tags, in a trial install.</summary>
        private void Licence(string file)
        {
            Project.Create(file);
            // Only a project is created; the two checks straddle the 10000-tag limit of the trial
            // setup.
            Throws("withinLimit", () => new TagsSourcesLicense().Check(10000));
            Throws("pastLimit", () => new TagsSourcesLicense().Check(10001));
        }

        /// <summary>What the Verify verb finds in an item with a tag whose type is gone, a broken binding and a broken condition script; then CompactStorage.</summary>
        private void Verification(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode tank = CreateLevelAlarm(file, out item);
            // "Lib" is found by name among the project items; the root of its type tree is where
            // types are added and removed.
            LocalProjectItem library = (LocalProjectItem)Project.Instance.ProjectItems.Cast<IProjectItem>().First(i => i.Name == "Lib");
            ObjectTreeNode types = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode;
            // The type "Gone" exists only long enough for tag NoType to be made with it; removing
            // it afterwards leaves NoType without its type.
            var gone = new TagDescriptorTypeTreeNode("Gone", new TagDescriptorType());
            types.Nodes.Add(gone);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var other = (TaggedObjectHolderTreeNode)root.AddTaggedObject("Other", TaggedObject.Create());
            other.StoredObject.TagDescriptors.Add(new TagDescriptor("NoType", gone.StoredObject));
            other.StoredObject.TagDescriptors.Add(new TagDescriptor("Source", tank.StoredObject.TagDescriptors["T1"].TagDescriptorType));
            // Tank's T1 is bound to Source on Other; removing Source afterwards leaves that
            // binding with nothing to point at.
            tank.StoredObject.TagDescriptors["T1"].BindTags(other.StoredObject.TagDescriptors["Source"]);
            types.Nodes.Remove(gone);
            other.StoredObject.TagDescriptors.Remove(other.StoredObject.TagDescriptors["Source"]);
            // The Level type's Level condition; its first script handler gets code that does not
            // compile.
            var condition = (AttributeAlarmConditionType)((TagDescriptorTypeTreeNode)types.Nodes["Level"]).StoredObject.AlarmConditionTypes["Level"];
            // The handler's code as its editor sets it (the module class is internal).
            object module = condition.ScriptHandlers[0].ScriptModule;
            module.GetType().GetProperty("UserCode").SetValue(module, "this is not C#");

            Ralvatix.Tools.VerificationServices.VerificationManager manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            // The manager is reached through a static Instance, so its groups are cleared before
            // Verify to hold only this run's troubles.
            manager.TroubleGroups.Clear();
            manager.Verify(item);
            // Troubles of all groups are flattened, reduced to distinct type names and sorted, so
            // the fact does not depend on how many troubles or groups each planted problem gives.
            Fact("troubles", string.Join(",", manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Select(trouble => trouble.GetType().Name).Distinct().OrderBy(name => name)));

            // The ids are kept for the lookup after reopening; CompactStorage runs on the item's
            // persistence service before the save.
            Guid itemId = item.Id, tankId = tank.Id;
            ((IProjectItemPersistenceService)item.GetService(typeof(IProjectItemPersistenceService))).CompactStorage();
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var reopened = (ITaggedObjectTreeNode)Project.Instance.ProjectItems[itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[tankId];
            // The reopened Tank must still have its tag T1 after compaction.
            Fact("compactedOpens", reopened.StoredObject.TagDescriptors["T1"] != null);
        }

        /// <summary>Notification rules: the trouble texts of an e-mail notification made by its wizard, with no addresses and its subject emptied, in an item with no SMTP server.</summary>
        private void EmailTroubles(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            // The notification comes from the e-mail wizard, added on Tank's stored object; no
            // address is set, and the item has no SMTP server.
            var email = (Ralvatix.ObjectModel.NotificationManaging.NotificationEmail.NotificationEmail)WizardBase.GetWizards(NewNotificationWizard.WizardCategory)
                .OfType<NewNotificationEmailWizard>().Single().AddItem("Mail", node.StoredObject);
            email.EmailSubject = string.Empty;
            Ralvatix.Tools.VerificationServices.VerificationManager manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            manager.TroubleGroups.Clear();
            // Verify runs on the notification alone, and the fact joins the trouble names with "|"
            // after sorting them.
            manager.Verify(email);
            Fact("troubles", string.Join("|", manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Select(trouble => trouble.Name).OrderBy(name => name)));
        }

        /// <summary>A tag handler (as its collection editor adds one) compiles through the scripting assembly and runs when its start attribute changes; a broken one is reported by Verify.</summary>
        private void TagHandler(string file)
        {
            // Built by hand, with no level alarm: a library for the handler types and Item1 for
            // the object that uses one.
            Project.Create(file);
            LocalProjectItem library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
            Project.Instance.ProjectItems.Add(library);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode types = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode;
            TagDescriptorType calc = AddHandlerType(types, "Calc", "Out = In * 2;");
            var node = (TaggedObjectHolderTreeNode)item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj", TaggedObject.Create());
            node.StoredObject.TagDescriptors.Add(new TagDescriptor("T", calc));

            Project.Instance.IsDesignMode = false;
            // Setting In starts the handler, since In is its start argument; the loop then polls
            // Out up to 50 times, 100 ms apart, until it reads 8.0.
            node.DataAccess.SetValue("T", "In", new AttributeValue(4.0));
            AttributeValue result = node.DataAccess.GetValue("T", "Out");
            for (int i = 0; i < 50 && result.AsDouble != 8.0; i++, Thread.Sleep(100))
                result = node.DataAccess.GetValue("T", "Out");
            Fact("out", result.AsDouble);
            // Back to design mode before the broken type is added, so runtime only ever ran the
            // Calc handler.
            Project.Instance.IsDesignMode = true;

            // The handlers of a library compile as one assembly: a broken one is found by Verify before runtime.
            TagDescriptorType broken = AddHandlerType(types, "Broken", "Out = ;");
            Ralvatix.Tools.VerificationServices.VerificationManager manager = Ralvatix.Tools.VerificationServices.VerificationManager.Instance;
            manager.TroubleGroups.Clear();
            // Verify runs on both types; each group is written as its name and its distinct
            // trouble type names, joined with "|".
            manager.Verify(new object[] { calc, broken });
            Fact("troubles", string.Join(",", manager.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                .Select(group => group.Name + ":" + string.Join("|", group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>().Select(trouble => trouble.GetType().Name).Distinct()))));
        }

        /// <summary>
        /// Makes a type with Double attributes In and Out and one tag script handler named
        /// "Handler", adds it to the given type tree and returns it.
        /// </summary>
        private static TagDescriptorType AddHandlerType(ObjectTreeNode types, string name, string code)
        {
            var typeNode = new TagDescriptorTypeTreeNode(name, new TagDescriptorType());
            types.Nodes.Add(typeNode);
            TagDescriptorType type = typeNode.StoredObject;
            // Both attributes are Double, matching the AttributeValue(4.0) written and the
            // AsDouble read in TagHandler.
            type.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("In", AttributeValue.TypeCode.Double));
            type.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Out", AttributeValue.TypeCode.Double));
            var handler = new Ralvatix.ObjectModel.ScriptHandlers.TagScriptHandler("Handler");
            type.TagScriptHandlers.Add(handler);
            // What the handler's editor sets: its code (the module class is internal) and the attribute that starts it.
            handler.ScriptModule.GetType().GetProperty("UserCode").SetValue(handler.ScriptModule, code);
            ((Ralvatix.Tools.Scripting.Arguments.Argument)((INamedItemCollection)handler.ScriptModule.ArgumentEngine.Arguments)["In"]).IsStartScript = true;
            return type;
        }

        /// <summary>An object's script, made by the "New script" wizard, compiles and runs when runtime starts and stops with it.</summary>
        private void ObjectScript(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            // The script wizard is found by its category, and Single throws unless exactly one
            // NewScriptDescriptorWizard exists.
            var wizard = WizardBase.GetWizards(NewScriptDescriptorWizard.WizardCategory).OfType<NewScriptDescriptorWizard>().Single();
            var script = (Ralvatix.ObjectModel.ScriptManaging.ScriptDescriptor)wizard.AddItem("S1", node.StoredObject);
            var module = (Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)script.ScriptModule;
            // The script editor's start and stop sections.
            module.ConstructorUser = "System.AppDomain.CurrentDomain.SetData(\"scriptState\", \"started\");";
            module.DestructorUser = "System.AppDomain.CurrentDomain.SetData(\"scriptState\", \"stopped\");";
            // Before runtime the slot is unset, so ?? turns null into "none".
            Fact("design", AppDomain.CurrentDomain.GetData("scriptState") ?? "none");
            // Entering runtime runs the start section; leaving it runs the stop section, each
            // writing the slot read right after.
            Project.Instance.IsDesignMode = false;
            Fact("runtime", AppDomain.CurrentDomain.GetData("scriptState"));
            Project.Instance.IsDesignMode = true;
            Fact("backInDesign", AppDomain.CurrentDomain.GetData("scriptState"));
        }

        /// <summary>An object's script with two arguments bound to its tag's attributes: Value starts it, H (unticked) it writes;
        /// at most five runs, so that a script run again by its own write ends.</summary>
        private void ObjectScriptArguments(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            var script = (Ralvatix.ObjectModel.ScriptManaging.ScriptDescriptor)WizardBase.GetWizards(NewScriptDescriptorWizard.WizardCategory)
                .OfType<NewScriptDescriptorWizard>().Single().AddItem("S1", node.StoredObject);
            // One Single argument for each of Value and H, bound by absolute path to that
            // attribute of T1; only Value has IsStartScript set.
            foreach (string attribute in new[] { "Value", "H" })
                script.ScriptModule.ArgumentEngine.Arguments.Add(new ArgumentBuilder(attribute, AttributeValue.TypeCode.Single)
                {
                    ObjectBinder = new AttributeBinder(AttributeDescriptorLocator.Load(node.StoredObject.TagDescriptors["T1"], attribute, node, PathType.Absolute), new ExchangeStrategy()),
                    IsStartScript = attribute == "Value"
                }.ToArgument());
            ((Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)script.ScriptModule).UserCode =
                "int runs = (int)(AppDomain.CurrentDomain.GetData(\"runs\") ?? 0) + 1; AppDomain.CurrentDomain.SetData(\"runs\", runs); if (runs < 5) H = H + 1;";
            Project.Instance.IsDesignMode = false;
            // Two different values on the start argument should give exactly two runs.
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(60f));
            // Waits up to about five seconds for two runs; the extra half second after it lets any
            // run started by the script's own write of H show in the count.
            for (int i = 0; i < 50 && (int)(AppDomain.CurrentDomain.GetData("runs") ?? 0) < 2; i++) Thread.Sleep(100);
            Thread.Sleep(500);
            Fact("runs", "runs=" + AppDomain.CurrentDomain.GetData("runs") + " H=" + node.DataAccess.GetValue("T1", "H").AsSingle);
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>An object's script exports the events from its start (Constructor) section: the events store is open before the scripts run.</summary>
        private void ObjectScriptExport(string folder, string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            var wizard = WizardBase.GetWizards(NewScriptDescriptorWizard.WizardCategory).OfType<NewScriptDescriptorWizard>().Single();
            var script = (Ralvatix.ObjectModel.ScriptManaging.ScriptDescriptor)wizard.AddItem("S1", node.StoredObject);
            // The CSV goes into the scenario's folder; the start section passes the script's
            // Client and the Csv format to ExportEvents.
            string csv = Path.Combine(folder, "start.csv");
            ((Ralvatix.Tools.Scripting.BoundValueBasedScripting.BoundValueBasedScriptModule)script.ScriptModule).ConstructorUser =
                "Ralvatix.ObjectModel.AlarmServiceInterfaces.AlarmServiceHelper.ExportEvents(Client, @\"" + csv + "\", Ralvatix.ObjectModel.AlarmServiceInterfaces.ExportFileFormats.Csv, null);";
            Project.Instance.IsDesignMode = false;
            Fact("exported", File.Exists(csv));
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>The registered PostgreSQL storage factory (the "DataBase connections" editor's Create and Check) against the local server.</summary>
        private void Storage(string file)
        {
            Project.Create(file);
            // The superuser connection comes from RALVATIX_PG_SUPERUSER when set, otherwise
            // postgres/postgres on localhost.
            var superUser = new Npgsql.NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER") ?? "Host=localhost;Username=postgres;Password=postgres");
            // A unique database name, "romtest_" and ten hex characters of a Guid, with a user
            // named after it, so runs never collide and the cleanup knows what to drop.
            string dataBase = "romtest_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var connection = new Ralvatix.ObjectModel.ConnectionManaging.StorageConnection("Trends", new Npgsql.NpgsqlConnectionStringBuilder
            {
                Host = superUser.Host, Port = superUser.Port, Database = dataBase, Username = dataBase + "_user", Password = "pw1"
            }.ConnectionString, "", default(Ralvatix.ObjectModel.ConnectionManaging.ProviderType));
            Ralvatix.ObjectModel.ConnectionManaging.IStorageFactory factory = Ralvatix.ObjectModel.ConnectionManaging.StorageManager.FindFactory(Ralvatix.ObjectModel.ConnectionManaging.PostgreSQLStorageFactory.Id);
            Guid itemId = Guid.NewGuid();
            try
            {
                // The first Create gets the superuser's name with an empty password and the second
                // the real one; the fact holds only if the second result is non-empty and differs
                // from the first.
                string notCreated = factory.Create(connection, new KeyValuePair<string, string>(superUser.Username, ""), itemId);
                string created = factory.Create(connection, new KeyValuePair<string, string>(superUser.Username, superUser.Password), itemId);
                Fact("created", created.Length > 0 && created != notCreated);
                Fact("check", factory.Check(connection, itemId));
            }
            finally
            {
                // Pooled connections are cleared before the drop; WITH (FORCE) ends any session
                // still on the database, then its role is dropped, both names quoted as
                // identifiers.
                Npgsql.NpgsqlConnection.ClearAllPools();
                using (var admin = new Npgsql.NpgsqlConnection(new Npgsql.NpgsqlConnectionStringBuilder(superUser.ConnectionString) { Database = "postgres" }.ConnectionString))
                {
                    admin.Open();
                    using (var command = new Npgsql.NpgsqlCommand("DROP DATABASE IF EXISTS \"" + dataBase + "\" WITH (FORCE)", admin))
                        command.ExecuteNonQuery();
                    using (var command = new Npgsql.NpgsqlCommand("DROP ROLE IF EXISTS \"" + dataBase + "_user\"", admin))
                        command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>A remote client (built as 050's ConnectToRemoteProjectHelper builds it) in another AppDomain sees the tree, reads a value and acks an alarm.</summary>
        private void Remote(string folder, string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            int port = FreePort();
            Project.Instance.Port = port;
            Project.Instance.IsRemoteAccessEnabled = true;
            Project.Instance.IsDesignMode = false;
            SetLimits(node);
            // The alarm is made active on the server before the client connects, so the client
            // should find it active.
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            WaitActive(node, true);
            // The client gets the folder for its own host and the port of the server.
            foreach (KeyValuePair<string, string> fact in HostRunner.InDomain<RemoteClientRunner>(client => client.Client(folder, port)))
                Fact(fact.Key, fact.Value);
            // Read on the server after the client's ack, showing that the remote ack reached the
            // server's condition.
            Fact("ackedOnServer", node.ConditionsAccess.GetCondition("T1", "Level").Acked);
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>The value exchange as a remote client polls it, naming first a node the server does not have.</summary>
        private void Exchange(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            var exchange = new Ralvatix.ObjectModel.Server.AttributeValueExchange();
            // The first node is a new Guid the server has no node for, the second is Tank.
            Guid[] nodes = { Guid.NewGuid(), node.Id };
            // For a set, the value follows the tag and attribute names as its type code (an int)
            // and then its data.
            byte[] query = ExchangeQuery(nodes, writer =>
            {
                var value = new AttributeValue(33f);
                writer.Write((int)value.ValueType);
                value.WriteData(writer);
            });
            // SetValues takes the query by ref and reads it for item Item1 and the primary tree's
            // type id.
            exchange.SetValues(item.Id, node.Tree.TypeId, ref query);
            Fact("set", node.DataAccess.GetValue("T1", "Value").AsDouble);

            query = ExchangeQuery(nodes, null);
            var read = new List<string>();
            using (var reader = new BinaryReader(new MemoryStream(exchange.GetValues(item.Id, node.Tree.TypeId, ref query)), System.Text.Encoding.Unicode))
            {
                // The reply starts with an int, read and dropped; then, for each node until
                // Guid.Empty, tag and attribute pairs until an empty tag name, each followed by a
                // type code and data.
                reader.ReadInt32();
                while (Ralvatix.Tools.Utilities.StreamUtilities.ReadGuid(reader) != Guid.Empty)
                    for (string tag = reader.ReadString(), attribute = reader.ReadString(); tag.Length > 0; tag = reader.ReadString(), attribute = reader.ReadString())
                    {
                        var value = new AttributeValue((AttributeValue.TypeCode)reader.ReadInt32());
                        value.ReadData(reader);
                        read.Add(tag + "." + attribute + "=" + value.AsDouble);
                    }
            }
            Fact("read", string.Join(",", read));
        }

        /// <summary>A query as the remote item writes it: per node its id, for a read the non-template flag, then T1.Value.</summary>
        private static byte[] ExchangeQuery(Guid[] nodes, Action<BinaryWriter> value)
        {
            using (var stream = new MemoryStream())
            {
                // Unicode here must match the reader that parses the query, since BinaryWriter
                // encodes strings with this encoding.
                var writer = new BinaryWriter(stream, System.Text.Encoding.Unicode);
                // A query starts with the exchange's Version, then for each node: its id, the
                // false flag on reads only, the pair "T1"/"Value", the value on sets only, two
                // empty strings ending the pairs, and Guid.Empty after the last node.
                writer.Write(Ralvatix.ObjectModel.Server.AttributeValueExchange.Version);
                foreach (Guid id in nodes)
                {
                    Ralvatix.Tools.Utilities.StreamUtilities.Write(writer, id);
                    if (value == null)
                        writer.Write(false);
                    writer.Write("T1");
                    writer.Write("Value");
                    if (value != null)
                        value(writer);
                    writer.Write(string.Empty);
                    writer.Write(string.Empty);
                }
                Ralvatix.Tools.Utilities.StreamUtilities.Write(writer, Guid.Empty);
                // Flush before ToArray, so everything written is in the stream.
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>The item's active alarms manager, the source the active alarms window lists, follows an alarm until it is acked and clears.</summary>
        private void ActiveAlarms(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            // The active alarms manager is a service of the item, asked for by its interface type.
            var manager = (Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.IActiveAlarmsManager)item.GetService(
                typeof(Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.IActiveAlarmsManager));
            Project.Instance.IsDesignMode = false;
            SetLimits(node);
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            WaitActive(node, false);
            // At 50 the alarm is inactive, so the manager lists nothing yet.
            Fact("beforeAlarm", manager.GetActiveAlarmsCount());
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
            IAlarmCondition condition = WaitActive(node, true);
            Fact("listed", string.Join(",", manager.GetActiveAlarms().Select(alarm => alarm.OwnedNode.Name + "." + alarm.TagName + "." + alarm.Alarm.Name)));
            // The manager's NewActiveAlarm flag should be set once the alarm has become active.
            Fact("newAlarmFlag", manager.NewActiveAlarm);
            ((IAlarmAcknowledgementService)item.GetService(typeof(IAlarmAcknowledgementService))).AckCondition(node, "T1", condition, "op", "");
            // The ack came first, then the value returns to 50; only with both is the list
            // expected to be empty again.
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            WaitActive(node, false);
            Fact("afterAckAndClear", manager.GetActiveAlarmsCount());
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>Two file items each with unacked alarms, counted by the united source the alarm log opens.</summary>
        private void UnitedAlarms(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            LocalProjectItem second = LocalProjectItem.Create("Item2", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(second);
            // Item2 gets its own Tank, with T1 of the same library type as Item1's, so both items
            // carry the same level alarm.
            var other = (TaggedObjectHolderTreeNode)second.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Tank", TaggedObject.Create());
            other.StoredObject.TagDescriptors.Add(new TagDescriptor("T1", node.StoredObject.TagDescriptors["T1"].TagDescriptorType));
            Project.Instance.IsDesignMode = false;
            // Both tanks go to 85 and each is awaited, so two active unacked alarms exist before
            // the source is opened.
            foreach (TaggedObjectHolderTreeNode tank in new[] { node, other })
            {
                SetLimits(tank);
                tank.DataAccess.SetValue("T1", "Value", new AttributeValue(85f));
                WaitActive(tank, true);
            }
            using (var source = new Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.AlarmsUnitedSource())
            {
                // The source opens on Item1's id, and Freeze and UpdateSource come before the
                // counts and the list are read.
                source.Open(item.Id);
                source.Freeze();
                source.UpdateSource();
                var listed = source.GetActiveAlarms();
                // Counts as "active/unacked", to be compared with the same two numbers taken from
                // the listed alarms.
                Fact("united", source.ActiveAlarmsCount + "/" + source.UnAckedAlarmsCount);
                Fact("listed", listed.Count + "/" + listed.Count(alarm => !alarm.Acked));
                Fact("bothItems", source.GetActiveAlarms(item).Count > 0 && source.GetActiveAlarms(second).Count > 0);
            }
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>A set request as a remote client writes it (RemoteAlarmConditionTable's format), disabling T1's level condition.</summary>
        private void SetConditions(string file)
        {
            LocalProjectItem item;
            TaggedObjectHolderTreeNode node = CreateLevelAlarm(file, out item);
            Project.Instance.IsDesignMode = false;
            SetLimits(node);
            node.DataAccess.SetValue("T1", "Value", new AttributeValue(50f));
            WaitActive(node, false);
            // The query has the exchange Version, the node id, tag T1, condition Level, the false
            // value, two empty strings ending the pairs and Guid.Empty ending the nodes.
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream, System.Text.Encoding.Unicode);
                writer.Write(Ralvatix.ObjectModel.ConditionManaging.Server.AlarmConditionExchange.Version);
                Ralvatix.Tools.Utilities.StreamUtilities.Write(writer, node.Id);
                writer.Write("T1");
                writer.Write("Level");
                writer.Write(false);
                writer.Write(string.Empty);
                writer.Write(string.Empty);
                Ralvatix.Tools.Utilities.StreamUtilities.Write(writer, Guid.Empty);
                writer.Flush();
                byte[] query = stream.ToArray();
                new Ralvatix.ObjectModel.ConditionManaging.Server.AlarmConditionExchange().SetConditions(item.Id, node.Tree.TypeId, ref query);
            }
            // Read back on the server's condition after SetConditions has consumed the query.
            Fact("enabled", node.ConditionsAccess.GetCondition("T1", "Level").Enabled);
            Project.Instance.IsDesignMode = true;
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; the listener stops at once, so the
            // port is only known to have been free at that moment.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static IAlarmCondition WaitActive(ITaggedObjectTreeNode node, bool active)
        {
            // Polls T1's Level condition up to 50 times, 100 ms apart (about five seconds), and
            // returns it as last read whether or not it reached the wanted state.
            IAlarmCondition condition = node.ConditionsAccess.GetCondition("T1", "Level");
            for (int i = 0; i < 50 && condition.Active != active; i++, Thread.Sleep(100))
                condition = node.ConditionsAccess.GetCondition("T1", "Level");
            return condition;
        }

        /// <summary>
        /// Returns "none" when the action passes and the message of a ProjectSecurityException
        /// otherwise; any other exception passes through to the caller.
        /// </summary>
        private static string Message(Action action)
        {
            try
            {
                action();
                return "none";
            }
            catch (ProjectSecurityException e)
            {
                return e.Message;
            }
        }

        /// <summary>Runtime login with a password hash, a second login from the same client, and the lock after five wrong hashes.</summary>
        private void Users(string file)
        {
            // Two users without roles; op logs in on one client and other is used for the lock on
            // a second client.
            Project.Create(file);
            AddUser("op", "op1");
            AddUser("other", "other1");
            Project.Instance.IsDesignMode = false;
            var security = (Project.RuntimeSecurityService)Project.Instance.RunTimeSecurity;
            // The hashes are made as clients send them, from the password's characters.
            byte[] right = SecurityHelper.HashPassword("op1".ToCharArray()), wrong = SecurityHelper.HashPassword("x".ToCharArray());
            Guid client = Guid.NewGuid();
            security.LoginUser(false, "127.0.0.1", client, "op", right);
            Fact("loggedIn", security.GetCurrentUserPerClient(client).Name);
            // The same client id logs in again with the right hash.
            Fact("again", Message(() => security.LoginUser(false, "127.0.0.1", client, "op", right)));
            Fact("checkPassword", security.CheckPassword(false, "127.0.0.1", "other", SecurityHelper.HashPassword("other1".ToCharArray())));

            Guid second = Guid.NewGuid();
            // Four wrong logins on a new client; Distinct keeps one message if all four are the
            // same, which the test checks by finding no "|".
            string[] wrongs = Enumerable.Range(0, 4).Select(i => Message(() => security.LoginUser(false, "127.0.0.1", second, "other", wrong))).Distinct().ToArray();
            Fact("wrong", string.Join("|", wrongs));
            // The fifth wrong hash is expected to lock the account and change the message.
            Fact("fifth", Message(() => security.LoginUser(false, "127.0.0.1", second, "other", wrong)));
            // The right hash for the locked account is refused with the same message as the fifth
            // attempt.
            Fact("rightWhileLocked", Message(() => security.LoginUser(false, "127.0.0.1", second, "other", SecurityHelper.HashPassword("other1".ToCharArray()))));
            Project.Instance.IsDesignMode = true;
        }
    }

    /// <summary>A remote client as 050 connects one: a TCP client channel with the compression sink, then the project server by its URL.</summary>
    public class RemoteClientRunner : HostRunner, IAttributeChangedCallback
    {
        /// <summary>
        /// Empty on purpose: the runner passes itself to Advise as the callback, and nothing here
        /// reacts to changes.
        /// </summary>
        public void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
        {
        }

        private static Ralvatix.ObjectModel.Server.ProjectServer Connect(string url)
        {
            // The binary formatter hands messages on to the compression sink, whose threshold of 1
            // compresses every message.
            var formatter = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider
            {
                Next = new Ralvatix.Tools.RemotingCompression.CompressionClientChannelSinkProvider(new System.Collections.Hashtable { { "compressionThreshold", 1 } }, null)
            };
            // A TCP client channel with a 10000 ms timeout, registered without channel security
            // (false).
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(
                new System.Runtime.Remoting.Channels.Tcp.TcpClientChannel(new System.Collections.Hashtable { { "timeout", 10000 } }, formatter), false);
            // Returns a proxy to the ProjectServer at the URL; calls on it go over the channel
            // registered above.
            return (Ralvatix.ObjectModel.Server.ProjectServer)System.Runtime.Remoting.RemotingServices.Connect(typeof(Ralvatix.ObjectModel.Server.ProjectServer), url);
        }

        /// <summary>The remote runtime client: the host, then the project and its items made on the server's.</summary>
        public string[] Client(string folder, int port)
        {
            // A host of its own for the client, with the object model and the alarm service only.
            StartHost(folder, "Client", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService");
            Ralvatix.ObjectModel.Server.ProjectServer server = Connect("tcp://127.0.0.1:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId);
            // A new client id marks this client to the server.
            server.ClientId = Guid.NewGuid();
            var structure = (Ralvatix.ObjectModel.Server.ProjectStructure)server.GetService(typeof(Ralvatix.ObjectModel.Server.ProjectStructure));
            // Library items are skipped; each other item becomes a RemoteProjectItem on the server
            // at 127.0.0.1.
            var items = structure.ListProjectItems().Where(info => info.ProjectItemType != ProjectItemType.Library)
                .Select(info => new RemoteProjectItem(server, info.Id, "127.0.0.1", 1)).ToList();
            // The remote project is created before the items are added to it.
            Project.CreateRemote(server, false);
            try
            {
                Project.Instance.ServerIPAddress = "127.0.0.1";
                Project.Instance.IsDesignMode = false;
                items.ForEach(remote => Project.Instance.ProjectItems.Add(remote));
                // Single throws unless exactly one non-library item exists on the server, which is
                // Item1 here.
                RemoteProjectItem item = items.Single();
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                Fact("tree", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
                var tank = (ITaggedObjectTreeNode)root.Nodes["Tank"];
                // A client reads the values it is advised of (as a presentation advises its bound values).
                tank.DataAccess.Advise("T1", "Value", this);
                AttributeValue value = tank.DataAccess.GetValue("T1", "Value");
                // Polls up to 50 times, 100 ms apart, for the server's 85 to arrive.
                for (int i = 0; i < 50 && value.AsSingle != 85f; i++, Thread.Sleep(100))
                    value = tank.DataAccess.GetValue("T1", "Value");
                Fact("value", value.AsSingle);
                IAlarmCondition condition = tank.ConditionsAccess.GetCondition("T1", "Level");
                // The condition can still be null on the client, so the loop waits until it exists
                // and is active.
                for (int i = 0; i < 50 && (condition == null || !condition.Active); i++, Thread.Sleep(100))
                    condition = tank.ConditionsAccess.GetCondition("T1", "Level");
                Fact("activeOnClient", condition != null && condition.Active);
                var alarms = (Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.IActiveAlarmsManager)item.GetService(
                    typeof(Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.IActiveAlarmsManager));
                // Both severities are read while the alarm is active and unacked.
                Fact("maxSeverityActive", alarms.GetMaxSeverityActiveAlarms());
                Fact("maxSeverityInactiveUnacked", alarms.GetMaxSeverityUnActiveUnAckedAlarms());
                var acks = (Ralvatix.ObjectModel.ConditionManaging.IAlarmAcknowledgementService)item.GetService(typeof(Ralvatix.ObjectModel.ConditionManaging.IAlarmAcknowledgementService));
                // The ack goes through the item's acknowledgement service on the client; the
                // server's condition is checked afterwards by Remote.
                acks.AckCondition(tank, "T1", condition, "op", "seen from the client");
                Project.Instance.IsDesignMode = true;
            }
            finally
            {
                // The project is disposed even when a step throws, so the client's project does
                // not stay open.
                Project.Instance.Dispose();
            }
            return Facts;
        }

        public string[] Connect(int port)
        {
            // No host is started here: the proxy alone answers the session, structure and service
            // calls.
            Ralvatix.ObjectModel.Server.ProjectServer server = Connect("tcp://127.0.0.1:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId);
            Fact("session", server.GetSessionId());
            var structure = (Ralvatix.ObjectModel.Server.ProjectStructure)server.GetService(typeof(Ralvatix.ObjectModel.Server.ProjectStructure));
            Fact("items", string.Join(",", structure.ListProjectItems().Select(info => info.Name)));
            // True only if the server returns a non-null service for both requested types.
            Fact("services", server.GetServices(new[] { typeof(Ralvatix.ObjectModel.Server.MiscTasks), typeof(Ralvatix.ObjectModel.Server.AttributeValueExchange) }).All(service => service != null));
            return Facts;
        }
    }
}

/*
 * Tests the WideTrack connector module loaded into a host by a runner. The runner starts the host
 * with the listed modules, builds a project with the connector under an item's primary tree, and
 * records results as text facts for the test to compare. Run checks the wizard registration, the
 * default System tag, a refused polling interval, and the connector's settings after save and
 * reopen. RunHistorian works against a prepared historian database. It picks tags in the edit
 * dialog and checks the verification dialog's answers on renamed, removed and duplicated tags. It
 * then polls values in Run, reads history and the preview, and reopens the tag dialog. The
 * connector's types are reached through reflection by full name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.WideTrackConnector
{
    /// <summary>
    /// The WideTrack connector (017) as the host loads it: its initializer registers the wizard, and a connector's
    /// settings, applied through its polling page, survive the project's save and reopen, while an out-of-range polling interval is refused.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WideTrackConnectorTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, named with a Guid in "N" form, and Dispose
        /// deletes it with everything in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "wt-" + Guid.NewGuid().ToString("N"));

        public WideTrackConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HostRegistersWizard_ConnectorSettingsSurviveSaveAndReopen()
        {
            // Run returns its facts as key=value texts, which arrive here as a dictionary.
            IDictionary<string, string> facts = HostRunner.InDomain<WideTrackConnectorHostRunner>(runner => runner.Run(folder));

            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("System", facts["tags"]);
            // The out-of-range interval was refused with an ArgumentException, unwrapped from the
            // reflection call.
            Assert.Equal("ArgumentException", facts["badInterval"]);
            Assert.Equal("Data Source=wt;Initial Catalog=WT", facts["connectionString"]);
            // 2500 and False are the values set on the polling page before the save, so they are
            // read back from the reopened project.
            Assert.Equal("2500", facts["refreshInterval"]);
            Assert.Equal("False", facts["isInquiryEnabled"]);
        }

        [Fact]
        public void TagsPickedFromAWideTrackStorage_AreVerified_PolledAndGiveTheirHistory()
        {
            string connection = Ralvatix.Tests.DataBaseTools.WT12Historian.Connection;
            DateTime time = Ralvatix.Tests.DataBaseTools.WT12Historian.Time;
            // The connection string and the time of the stored points come from the database
            // helper. The time also bounds the history window and dates a later write.
            IDictionary<string, string> facts = HostRunner.InDomain<WideTrackConnectorHostRunner>(runner => runner.RunHistorian(folder, connection, time));

            // Each tag is named by its full WideTrack name: the keeper (a Guid), then the tag, dots made underscores.
            Assert.Matches("^System,[0-9a-f-]{36}_Pump1_Pressure,[0-9a-f-]{36}_Valve7_State$", facts["tags"]);
            // The dialog over a database that is no storage closed with Cancel, and no exception
            // was raised while it painted.
            Assert.Equal("Cancel:none", facts["notStorage"]);
            // OK over one error row drops the renamed valve: the dialog then reports no errors and
            // keeps only the pump.
            Assert.Equal("1 row, False:Pump1.Pressure", facts["errorsOK"]);
            // Ignore keeps the valve under its stored name, so the dialog reports errors and
            // returns both tags.
            Assert.Equal("1 row, True:Pump1.Pressure,Valve7.Old", facts["errorsIgnore"]);
            Assert.Equal("True:Pump1.Pressure,Valve7.State", facts["removedIgnore"]);
            Assert.Equal("False", facts["verifyErrors"]);
            // 2.5 is the pump's last stored point at the first poll; 4.5 is the point written
            // between the two runs.
            Assert.Equal("2.5", facts["polledValue"]);
            Assert.Equal("192", facts["polledQuality"]);
            Assert.Equal("False", facts["systemIsError"]);
            Assert.Equal("4.5", facts["polledAfterDesign"]);
            // The history window ends five minutes after the reference time, so the point written
            // ten minutes after it is left out. The preview reads all of today's points and
            // includes it.
            Assert.Equal("1.5;2.5", facts["history"]);
            Assert.Equal("1.5:192;2.5:192;4.5:192", facts["previewed"]);
            Assert.Equal("Item Value,Unit", facts["attributes"]);
            Assert.Equal("Exception", facts["unknownAttribute"]);
            // No checked row matches the mask, and selecting by it raised no exception.
            Assert.Equal("0", facts["maskSelected"]);
            Assert.Equal("Pump1.Pressure", facts["reverified"]);
            // Opened over both valve rows and the pump, the dialog reports errors and returns all
            // three tags.
            Assert.Equal("True:3", facts["reopened"]);
        }
    }

    public class WideTrackConnectorHostRunner : HostRunner
    {
        /// <summary>
        /// The prefix is joined with a type's name to find connector types in the module's
        /// assembly.
        /// </summary>
        private const string Namespace = "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.";

        /// <summary>
        /// Properties are read and written by name; an exception from a setter arrives wrapped in a
        /// TargetInvocationException.
        /// </summary>
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

        public string[] Run(string folder)
        {
            var facts = new List<string>();
            StartHost(folder, "WideTrack", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector");
            try
            {
                // Counting by type name shows whether the connector's initializer registered its
                // wizard, and how many times.
                facts.Add("wizards=" + WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "NewWideTrackConnectorWizard"));

                // First throws if StartHost did not load the module's assembly.
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector");
                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                var tree = (TaggedObjectTree)root.Tree;

                // Create is static, so it is invoked with no target.
                object connector = assembly.GetType(Namespace + "WideTrackConnectorObject").GetMethod("Create").Invoke(null, null);
                ObjectTreeNode connectorNode = tree.CreateNode("WT1", (ProjectItemBoundObject)connector);
                root.Nodes.Add(connectorNode);
                // A new connector has only the System tag.
                facts.Add("tags=" + string.Join(",", ((TaggedObject)connector).TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>().Select(t => t.Name)));
                Set(connector, "ConnectionString", "Data Source=wt;Initial Catalog=WT");
                // The Edit verb's polling page applies the interval and the polling switch to the connector.
                var page = (System.Windows.Forms.Control)Activator.CreateInstance(assembly.GetType(Namespace + "Design.InquirySettingsControl"),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { connector }, null);
                // The page was built through a constructor the binding flags allow to be
                // non-public, with the connector as its only argument; its controls are private
                // fields set below.
                Type pageType = page.GetType();
                ((System.Windows.Forms.NumericUpDown)pageType.GetField("m_refreshIntervalEdit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Value = 2500;
                ((System.Windows.Forms.CheckBox)pageType.GetField("m_enableRefreshCheck", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Checked = false;
                // The control values reach the connector only through ApplyChanges.
                pageType.GetMethod("ApplyChanges").Invoke(page, null);
                page.Dispose();
                try
                {
                    // 99 is out of range here, while 200 is accepted in RunHistorian. The setter's
                    // ArgumentException arrives wrapped by reflection.
                    Set(connector, "RefreshInterval", 99);
                    facts.Add("badInterval=none");
                }
                catch (TargetInvocationException e)
                {
                    facts.Add("badInterval=" + e.InnerException.GetType().Name);
                }

                // The node id is taken before the project is disposed, and it is the key for
                // finding the connector after reopening.
                Guid connectorId = connectorNode.Id;
                Project.Instance.Save();
                Project.Instance.Dispose();
                // Reopening from the saved file gives new objects, so the values below come from
                // the file and not from memory.
                Project.Open(Path.Combine(folder, "project", "P.krproj"));
                ObjectTree reopenedTree = Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
                // PeekObject yields the node's connector object for the property reads below.
                object reopened = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[connectorId]).PeekObject();
                facts.Add("connectionString=" + Get(reopened, "ConnectionString"));
                facts.Add("refreshInterval=" + Get(reopened, "RefreshInterval"));
                facts.Add("isInquiryEnabled=" + Get(reopened, "IsInquiryEnabled"));
            }
            finally
            {
                // The project is disposed even if a step fails, so the next test can create its
                // own.
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return facts.ToArray();
        }

        /// <summary>On a version 12 storage of the SQL Server stand-in: the Edit tags dialog checks all tags of the
        /// storage and OK applies them, while over a database that is no storage it shows no tags; the Verification verb's
        /// dialog finds no errors; in Run the connector polls the last points; its history reader reads the points of the pump's value.</summary>
        public string[] RunHistorian(string folder, string connectionString, DateTime time)
        {
            // This run also loads the scripting and alarm modules, beside those Run loads.
            StartHost(folder, "WideTrack", "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector");
            try
            {
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector");
                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                var tree = (TaggedObjectTree)root.Tree;
                var connector = (TaggedObject)assembly.GetType(Namespace + "WideTrackConnectorObject").GetMethod("Create").Invoke(null, null);
                ObjectTreeNode connectorNode = tree.CreateNode("WT1", (ProjectItemBoundObject)connector);
                root.Nodes.Add(connectorNode);
                Set(connector, "ConnectionString", connectionString);
                Set(connector, "RefreshInterval", 200);

                // Edit tags: once the dialog shows, its tag picker checks all tags of all branches, then OK.
                Type dialogType = assembly.GetType(Namespace + "Design.AddWideTrackTagsDialog");
                BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
                UiThread.Run(() =>
                {
                    // EditTagsVerb shows the tag dialog modally on this thread. The timer's ticks
                    // run inside that dialog's loop and check every 100 ms for the dialog to be
                    // visible.
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (s, e) =>
                    {
                        var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.GetType() == dialogType && f.Visible);
                        if (dialog == null) return;
                        // Stopping first keeps later ticks from acting again while the picker is
                        // driven.
                        timer.Stop();
                        object picker = dialogType.GetField("_selectWTTagsControl", hidden).GetValue(dialog);
                        var branches = (System.Windows.Forms.TreeView)picker.GetType().GetField("_branchesTreeView", hidden).GetValue(picker);
                        // With the first branch selected and sub-branch items shown, CheckAll
                        // covers the tags of all branches.
                        branches.SelectedNode = branches.Nodes[0];
                        ((System.Windows.Forms.ToolStripButton)picker.GetType().GetField("_showSubBranchesChildItemsToolStripButton", hidden).GetValue(picker)).Checked = true;
                        picker.GetType().GetMethod("CheckAll", hidden).Invoke(picker, null);
                        // Setting DialogResult closes the modal dialog, so the verb returns and
                        // the checked tags become the connector's tags.
                        dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
                    };
                    timer.Start();
                    assembly.GetType(Namespace + "ViewControllers.WideTrackConnectorViewController").GetMethod("EditTagsVerb").Invoke(null, new object[] { connector });
                    timer.Dispose();
                });
                // The names are read after the verb returns, so they reflect the tags it applied.
                string[] names = connector.TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>().Select(t => t.Name).ToArray();
                Fact("tags", string.Join(",", names));
                // The fallback "Pump" gives the later lookups a name even when no pump tag was
                // picked.
                string pump = names.FirstOrDefault(n => n.Contains("Pump")) ?? "Pump";

                // The wizard's tag dialog over a database that is no WideTrack storage (master, in the wizard's list of databases):
                // its tree stays empty, and the tag list paints without error until Cancel.
                string master = Ralvatix.Tests.DataBaseTools.SqlServerStandIn.Server.ConnectionString("master");
                string paintError = "none";
                // Any exception on the UI thread while the dialog is open is recorded by type
                // name, and the handler is removed once the dialog has closed.
                System.Threading.ThreadExceptionEventHandler failed = (s, e) => paintError = e.Exception.GetType().Name;
                UiThread.Run(() =>
                {
                    System.Windows.Forms.Application.ThreadException += failed;
                    Programs.ModalDriver.Run(() =>
                    {
                        // The tag type is known only at run time, so the empty list passed to the
                        // dialog is built through MakeGenericType.
                        using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(dialogType, master,
                            Activator.CreateInstance(typeof(List<>).MakeGenericType(assembly.GetType(Namespace + "TagManaging.WideTrackTagDescriptor"))), false))
                            Fact("notStorage", dialog.ShowDialog() + ":" + paintError);
                    }, Programs.ModalDriver.On("AddWideTrackTagsDialog", dialog =>
                    {
                        // DoEvents lets pending painting run before Cancel, so a paint failure
                        // would reach the handler.
                        System.Windows.Forms.Application.DoEvents();
                        dialog.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }));
                    System.Windows.Forms.Application.ThreadException -= failed;
                });

                // Verification builds the same dialog unshown, over the stored tags. While the valve's stored name
                // differs from the storage's, the errors dialog lists it: OK keeps only the good tags, Ignore keeps all.
                var tags = (System.Collections.IList)connector.GetType().GetMethod("GetWideTrackTags").Invoke(connector, null);
                object valve = tags.Cast<object>().First(t => ((string)Get(t, "WideTrackName")).StartsWith("Valve"));
                FieldInfo valveName = valve.GetType().GetField("m_wideTrackName", hidden);
                // With the stored name differing from the storage's, building the dialog brings up
                // the errors dialog for the valve.
                valveName.SetValue(valve, "Valve7.Old");
                // Each fact is named "errors" followed by the answer, giving errorsOK and
                // errorsIgnore.
                foreach (var answer in new[] { System.Windows.Forms.DialogResult.OK, System.Windows.Forms.DialogResult.Ignore })
                {
                    // Reset for each answer, so "-1 row" in a fact would show that the errors
                    // dialog never appeared.
                    int rows = -1;
                    UiThread.Run(() => Programs.ModalDriver.Run(() =>
                    {
                        using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(dialogType, connectionString, tags, false))
                            Fact("errors" + answer, rows + " row, " + Get(dialog, "HasErrors") + ":" + string.Join(",",
                                ((Array)dialogType.GetMethod("GetSelectedWideTrackTags").Invoke(dialog, null)).Cast<object>().Select(t => Get(t, "Name"))));
                    }, Programs.ModalDriver.On("ValidateWTTagsErrorsDialog", errors =>
                    {
                        // The errors list runs in virtual mode, so its size is the number of error
                        // rows.
                        rows = Programs.ModalDriver.Field<System.Windows.Forms.ListView>(errors, "m_listView").VirtualListSize;
                        errors.DialogResult = answer;
                    })));
                }
                // The name is restored before the id test, so only one thing differs at a time.
                valveName.SetValue(valve, "Valve7.State");
                // A stored tag removed from the storage since, answered Ignore: it is kept with its stored name.
                FieldInfo valveId = valve.GetType().GetField("m_wideTrackId", hidden);
                object id = valveId.GetValue(valve);
                // An id the storage does not hold makes the tag look removed from the storage.
                valveId.SetValue(valve, 999999);
                UiThread.Run(() => Programs.ModalDriver.Run(() =>
                {
                    using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(dialogType, connectionString, tags, false))
                        Fact("removedIgnore", Get(dialog, "HasErrors") + ":" + string.Join(",",
                            ((Array)dialogType.GetMethod("GetSelectedWideTrackTags").Invoke(dialog, null)).Cast<object>().Select(t => Get(t, "Name"))));
                }, Programs.ModalDriver.On("ValidateWTTagsErrorsDialog", errors => errors.DialogResult = System.Windows.Forms.DialogResult.Ignore)));
                // With the id back, the next dialog is built with no modal driver, so the check
                // expects no errors dialog to come up.
                valveId.SetValue(valve, id);
                using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(dialogType, connectionString, tags, false))
                    Fact("verifyErrors", dialogType.GetProperty("HasErrors").GetValue(dialog));

                // Run: the runtime polls the last point of each tag.
                Project.Instance.IsDesignMode = false;
                var runtime = (TaggedObjectRuntime)((ITaggedObjectTreeNode)connectorNode).DataAccess;
                // Waits up to 300 times 100 ms, that is 30 seconds, until the pump's value has a
                // non-zero quality.
                for (int i = 0; i < 300 && runtime.GetValue(pump, "Value").Quality == 0; i++)
                    System.Threading.Thread.Sleep(100);
                // The connector's error message is recorded beside the polled value.
                Fact("systemError", runtime.GetValue("System", "ErrorMessage").AsString);
                Fact("polledValue", runtime.GetValue(pump, "Value").AsString);
                Fact("polledQuality", runtime.GetValue(pump, "Value").Quality);
                Fact("systemIsError", runtime.GetValue("System", "IsError").AsString);

                // Run -> Design -> Run: the second run (a new runtime object) reads a point written meanwhile.
                Project.Instance.IsDesignMode = true;
                // The point is written with value 4.5, ten minutes after the reference time.
                Ralvatix.Tests.DataBaseTools.WT12Historian.WritePump(connectionString, time.AddMinutes(10), "4.5");
                Project.Instance.IsDesignMode = false;
                runtime = (TaggedObjectRuntime)((ITaggedObjectTreeNode)connectorNode).DataAccess;
                // Waits, again up to 30 seconds, for the new runtime to poll 4.5.
                for (int i = 0; i < 300 && runtime.GetValue(pump, "Value").AsString != "4.5"; i++)
                    System.Threading.Thread.Sleep(100);
                Fact("polledAfterDesign", runtime.GetValue(pump, "Value").AsString);

                // History: the trend reader of the pump's value.
                var source = (Ralvatix.ObjectModel.HistoricalServiceInterfaces.ICustomHistorySource)runtime;
                Ralvatix.Tools.AttributeValue[] values;
                // The window runs from one minute before to five minutes after the reference time.
                source.QueryHistorySyncReader(pump, "Value").ReadRaw(time.AddMinutes(-1), time.AddMinutes(5), false, out values);
                Fact("history", string.Join(";", values.Select(v => v.AsString)));
                try
                {
                    // The fact records the exception's type name, and the test expects exactly
                    // Exception.
                    source.QueryHistorySyncReader(pump, "NoSuchAttribute");
                    Fact("unknownAttribute", "none");
                }
                catch (Exception e)
                {
                    Fact("unknownAttribute", e.GetType().Name);
                }
                Project.Instance.IsDesignMode = true;

                // Load history: the tag's verb opens the preview (without reserve storages) over a runtime of the
                // connector; Load reads the pump's points (all of today's); the helper lists the tag's attributes.
                object descriptor = connector.TagDescriptors.Cast<object>().First(t => Get(t, "Name").Equals(pump));
                // The first handler clicks the load button once the preview is up. The second, on
                // the top form, waits until points are loaded, records them with their quality,
                // and closes the form.
                UiThread.Run(() => Programs.ModalDriver.Run(() => Ralvatix.Tools.ViewControllers.ViewController.GetViewController(descriptor).DoVerb(new Guid("9BA0F867-1D5D-4418-B510-B2A7A472979D")),
                    Programs.ModalDriver.On("PreviewHistoryForm", form => Programs.ModalDriver.Click(Programs.ModalDriver.Field<System.Windows.Forms.Button>(form, "GetHistoryBtn"))),
                    Programs.ModalDriver.OnTop("PreviewHistoryForm", form =>
                    {
                        Fact("previewed", string.Join(";", Programs.ModalDriver.Field<List<Ralvatix.Tools.AttributeValue>>(form, "m_pointsList").Select(v => v.AsString + ":" + v.Quality)));
                        form.Close();
                    }, form => Programs.ModalDriver.Field<List<Ralvatix.Tools.AttributeValue>>(form, "m_pointsList").Count != 0)));
                // The helper is built from a fresh runtime object of the connector and the pump's
                // descriptor, through a constructor the binding flags allow to be non-public.
                var helper = (Ralvatix.ObjectModel.HistoricalServiceInterfaces.ILoadHistoryHelper)Activator.CreateInstance(assembly.GetType(Namespace + "ViewControllers.WideTrackTagLoadHistoryHelper"),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { connector.CreateRuntimeObject((TaggedObjectPrimaryTreeNode)connectorNode), descriptor }, null);
                Fact("attributes", string.Join(",", helper.GetTagAttributesList()));

                // A tag renamed in the storage, kept (Ignore) under its old full name and checked again under its new one:
                // Verify, answered OK, drops both rows of that tag; the connector given both rows opens its tag dialog again.
                tags = (System.Collections.IList)connector.GetType().GetMethod("GetWideTrackTags").Invoke(connector, null);
                valve = tags.Cast<object>().First(t => ((string)Get(t, "WideTrackName")).StartsWith("Valve"));
                valve.GetType().GetField("m_wideTrackName", hidden).SetValue(valve, "Valve7.Old");
                FieldInfo valveFullName = valve.GetType().GetField("m_wideTrackFullName", hidden);
                // The full name gets the same change as the name, so the stored valve looks like a
                // tag kept under its old name.
                valveFullName.SetValue(valve, ((string)valveFullName.GetValue(valve)).Replace("Valve7.State", "Valve7.Old"));
                Array both = null;
                // Building the dialog raises the errors dialog for the old valve name, which the
                // On handler answers with Ignore. Verifying raises it again on top, and the OnTop
                // handler answers OK while it still has no result.
                UiThread.Run(() => Programs.ModalDriver.Run(() =>
                {
                    using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(dialogType, connectionString, tags, false))
                    {
                        object picker = dialogType.GetField("_selectWTTagsControl", hidden).GetValue(dialog);
                        var branches = (System.Windows.Forms.TreeView)picker.GetType().GetField("_branchesTreeView", hidden).GetValue(picker);
                        branches.SelectedNode = branches.Nodes[0];
                        ((System.Windows.Forms.ToolStripButton)picker.GetType().GetField("_showSubBranchesChildItemsToolStripButton", hidden).GetValue(picker)).Checked = true;
                        picker.GetType().GetMethod("CheckAll", hidden).Invoke(picker, null);
                        // After CheckAll, the selection holds the pump and the valve under both
                        // names; it is kept for the connector update below.
                        both = (Array)dialogType.GetMethod("GetSelectedWideTrackTags").Invoke(dialog, null);
                        // The checked list's mask box takes any text: a bracket is a plain character there.
                        Programs.ModalDriver.Field<System.Windows.Forms.ToolStripTextBox>(picker, "_checkedTagsMaskTextBox").Text = "*Valve7.(*";
                        try
                        {
                            // The mask matches no checked row, so the selection count is 0; an
                            // exception would be recorded by its type name instead.
                            picker.GetType().GetMethod("SelectCheckedTagsByMask", hidden).Invoke(picker, null);
                            Fact("maskSelected", Programs.ModalDriver.Field<System.Windows.Forms.DataGridView>(picker, "_checkedTagsDataGridView").SelectedRows.Count);
                        }
                        catch (TargetInvocationException e)
                        {
                            Fact("maskSelected", e.InnerException.GetType().Name);
                        }
                        try
                        {
                            // The handler is called directly with a null sender, and an exception
                            // from it is recorded by type name instead of ending the run.
                            picker.GetType().GetMethod("OnVerifyButtonClick", hidden).Invoke(picker, new object[] { null, EventArgs.Empty });
                            Fact("reverified", string.Join(",", ((Array)dialogType.GetMethod("GetSelectedWideTrackTags").Invoke(dialog, null)).Cast<object>().Select(t => Get(t, "Name"))));
                        }
                        catch (TargetInvocationException e)
                        {
                            Fact("reverified", e.InnerException.GetType().Name);
                        }
                    }
                }, Programs.ModalDriver.On("ValidateWTTagsErrorsDialog", errors => errors.DialogResult = System.Windows.Forms.DialogResult.Ignore),
                   Programs.ModalDriver.OnTop("ValidateWTTagsErrorsDialog", errors => errors.DialogResult = System.Windows.Forms.DialogResult.OK,
                       errors => errors.DialogResult == System.Windows.Forms.DialogResult.None)));
                // The connector takes all three rows, the valve twice, before the dialog is opened
                // again over its tags.
                connector.GetType().GetMethod("UpdateTagDescriptorsFromWideTrackTags").Invoke(connector, new object[] { both });
                tags = (System.Collections.IList)connector.GetType().GetMethod("GetWideTrackTags").Invoke(connector, null);
                UiThread.Run(() => Programs.ModalDriver.Run(() =>
                {
                    try
                    {
                        // An exception while building the dialog is recorded by type name, so the
                        // expected "True:3" would not match.
                        using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(dialogType, connectionString, tags, false))
                            Fact("reopened", Get(dialog, "HasErrors") + ":" + ((Array)dialogType.GetMethod("GetSelectedWideTrackTags").Invoke(dialog, null)).Length);
                    }
                    catch (TargetInvocationException e)
                    {
                        Fact("reopened", e.InnerException.GetType().Name);
                    }
                }, Programs.ModalDriver.On("ValidateWTTagsErrorsDialog", errors => errors.DialogResult = System.Windows.Forms.DialogResult.Ignore)));
            }
            finally
            {
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            // Facts holds everything recorded by Fact during this run.
            return Facts;
        }
    }
}

/*
 * Drives the service editor end to end inside a separate host domain. The test class gives each
 * run a fresh temporary folder. The runner starts the host with the listed assemblies, creates a
 * project with one item holding one service, and opens the editor through the Edit verb while
 * scripted handlers answer its dialogs. The runner records its results as named string facts, and
 * the test reads them back to check the dialog and sheet, the rename with its undo step count, and
 * the name after undo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.WebServiceBase
{
    /// <summary>
    /// The service editor as the designer opens it: the service's "Edit" verb shows the editor's sheets,
    /// an edit saved with OK is in the descriptor as one undo step, and undo takes it back.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ServiceEditorTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own folder, so runs never share project
        /// files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvce-" + Guid.NewGuid().ToString("N"));

        public ServiceEditorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes recursively so that the project files the host wrote go with the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EditVerbSavesTheServiceSheetsEditAsOneUndoStep()
        {
            // The scenario runs in its own domain, and only the string facts it recorded come
            // back, keyed by name.
            IDictionary<string, string> facts = HostRunner.InDomain<ServiceEditorHostRunner>(runner => runner.Run(folder, "Edit"));

            // The value joins the number that ModalDriver.Run returned with the type name of the
            // dialog's active sheet.
            Assert.Equal("1:WebServiceControl", facts["opened"]);
            // Expected "Svc2:1": the name set in the sheet is kept after OK, and exactly one undo
            // name is recorded under the editor id.
            Assert.Equal("Svc2:1", facts["edited"]);
            Assert.Equal("Svc1", facts["undone"]);
        }
    }

    public class ServiceEditorHostRunner : HostRunner
    {
        /// <summary>
        /// Passed to DoVerb on the service's view controller to ask for the Edit verb.
        /// </summary>
        private static readonly Guid EditVerb = new Guid("{FC5873F7-AC0C-4571-9263-4BC9C4D34A64}");

        public string[] Run(string folder, string scenario)
        {
            StartHost(folder, "WebSvcs", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.Tools.Scripting", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.WebServices");
            return RunScenario(folder, scenario);
        }

        private void Edit(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The cast expects the item's IWebSvcManager service to be a WebSvcManager; any other
            // implementation throws InvalidCastException here.
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            var service = new ServiceDescriptor(manager, "Svc1");
            manager.ServicesCollection.Add(service);

            // The designer's editor manager hands the open editor's undo policy to the model.
            Guid editor = Guid.NewGuid();
            // Set before the editor opens, so the rename made inside the dialog is recorded under
            // this editor id, which GetUndoNames and Undo use afterwards.
            UndoPolicy.Provider = new EditorUndo(editor);
            string active = null;
            int steps = 0;
            // The dialog is driven on the UI thread; active and steps are assigned inside the
            // delegate and read only after it returns.
            UiThread.Run(delegate
            {
                // ModalDriver.Run performs the verb and meets the dialogs it opens with the
                // handlers given: the sheets dialog first, then a question answered Yes.
                steps = ModalDriver.Run(() => ViewController.GetViewController(service).DoVerb(EditVerb), ModalDriver.On<ObjectSheetsDialog>(dialog =>
                {
                    // A dialog with no active sheet records "none", so the fact always has a
                    // value.
                    active = dialog.ActiveSheet == null ? "none" : dialog.ActiveSheet.GetType().Name;
                    // The service sheet's property grid sets the name through its property descriptor.
                    TypeDescriptor.GetProperties(service)["Name"].SetValue(service, "Svc2");
                    // Clicks the dialog's private OK button, so the edit is committed as a user's
                    // click would commit it.
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                }), ModalDriver.Answer(DialogResult.Yes));
            });
            Fact("opened", steps + ":" + active);
            Fact("edited", service.Name + ":" + UndoManager.Instance.GetUndoNames(editor).Length);
            // Undo under the same editor id should take the name back to "Svc1".
            UndoManager.Instance.Undo(editor);
            Fact("undone", service.Name);
        }

        /// <summary>
        /// Supplies a normal undo policy bound to the given editor id, so model edits land on that
        /// editor's undo stack.
        /// </summary>
        private sealed class EditorUndo : IUndoPolicyProvider
        {
            public EditorUndo(Guid editor)
            {
                UndoPolicy = new UndoPolicyNormal(editor);
            }

            public UndoPolicy UndoPolicy { get; }
        }
    }
}

/*
 * Drives the alarm service's internal groups editor through reflection. ExportAndRead writes one
 * manager's groups with the editor's writer and reads them back with its static reader. The object
 * it returns is handed, with a target manager's dictionaries, to the import state, which is then
 * told which join to run. Afterwards either the state's private result is read, or its SaveChanges
 * and the editor's ApplyChanges push the outcome into the manager. Code that creates the editor or
 * may show a message box runs inside UiThread.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Xunit;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// Export and import of a groups dictionary file: the editor's writer and reader and the four ways of joining the imported
    /// groups with the manager's, reached by reflection (the editor's types are internal).
    /// </summary>
    public class GroupsImportTests
    {
        /// <summary>
        /// Every internal type is looked up by full name in the assembly that defines AlarmManager;
        /// a name that no longer matches makes GetType return null, and the following call then
        /// fails.
        /// </summary>
        private static readonly Assembly Service = typeof(AlarmManager).Assembly;

        private static object CreateDictionaries(AlarmManager manager)
        {
            // The flags let Activator reach a non-public constructor that takes the manager alone;
            // the result is returned untyped because its type can't be named here.
            return Activator.CreateInstance(Service.GetType("Ralvatix.ObjectModel.AlarmService.AlarmManagerDictionaries"),
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { manager }, null);
        }

        /// <summary>The groups as the editor exports them (its Save button's writer), read back by its importer.</summary>
        private static object ExportAndRead(AlarmManager exporter)
        {
            var stream = new MemoryStream();
            // The editor is a WinForms control, so it is built, used and disposed on the UI
            // thread; only the writing needs it.
            UiThread.Run(delegate
            {
                Type editorType = Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryEditor");
                using (var editor = (System.Windows.Forms.Control)Activator.CreateInstance(editorType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null, new[] { CreateDictionaries(exporter), exporter }, null))
                    editorType.GetMethod("WriteDictionaryData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { stream, exporter.GroupsDictionary });
            });
            // Rewinds the stream that the writer left at its end; otherwise the reader would see
            // no data.
            stream.Position = 0;
            // ReadDictionaryData gives its result through an out parameter: after Invoke,
            // reflection leaves that value in args[1], which is what the method returns.
            var args = new object[] { stream, null };
            bool read = (bool)Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryEditor")
                .GetMethod("ReadDictionaryData", BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
            // A false return means the written bytes couldn't be read back, and the test fails
            // here before any join runs.
            Assert.True(read);
            return args[1];
        }

        /// <summary>
        /// The manager holds 1:A:1 and 2:B:1 and the import holds 2:B2:2 and 3:C:4, so key 2 is the
        /// one conflict each mode must settle.
        /// </summary>
        private static string Join(string mode)
        {
            var manager = new AlarmManager();
            manager.GroupsDictionary.Add(1, "A", 1);
            manager.GroupsDictionary.Add(2, "B", 1);
            var exporter = new AlarmManager();
            exporter.GroupsDictionary.Add(2, "B2", 2);
            exporter.GroupsDictionary.Add(3, "C", 4);
            object imported = ExportAndRead(exporter);

            object dictionaries = CreateDictionaries(manager);
            Type stateType = Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryImportState");
            object state = Activator.CreateInstance(stateType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                null, new[] { dictionaries, imported }, null);
            // The mode is a public parameterless method of the import state, named by the caller.
            stateType.GetMethod(mode).Invoke(state, null);
            // The join's outcome is read from the private field without calling SaveChanges.
            var result = (IGroupsDictionary)stateType.GetField("m_resultGroupsDict", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(state);
            // Sorting by key makes the string independent of the dictionary's enumeration order,
            // for example "1:A:1,2:B2:2".
            return string.Join(",", result.EventGroups.OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Value.Name + ":" + g.Value.EventType));
        }

        /// <summary>Replacing every group drops the dictionary's events once the user agrees; the editor's Apply hands both to the manager.</summary>
        [Fact]
        public void ReplacingAllGroupsDropsTheManagersEventsOnApply()
        {
            var manager = new AlarmManager();
            manager.GroupsDictionary.Add(1, "A", 1);
            manager.EventsDictionary.Add(10, "Valve stuck", 1, 800, 0);
            var exporter = new AlarmManager();
            exporter.GroupsDictionary.Add(3, "C", 4);
            object imported = ExportAndRead(exporter);
            // Runs on the UI thread because the editor is a control and the save step may show a
            // message box.
            UiThread.Run(delegate
            {
                object dictionaries = CreateDictionaries(manager);
                Type editorType = Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryEditor");
                using (var editor = (System.Windows.Forms.Control)Activator.CreateInstance(editorType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null, new[] { dictionaries, manager }, null))
                {
                    Type stateType = Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryImportState");
                    object state = Activator.CreateInstance(stateType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                        null, new[] { dictionaries, imported }, null);
                    // ReplaceAll leaves only group 3, so the save step asks whether to drop the
                    // manager's events; the Yes answer lets it go on.
                    stateType.GetMethod("ReplaceAll").Invoke(state, null);
                    Ralvatix.Tests.Programs.ModalDriver.Run(() => stateType.GetMethod("SaveChanges").Invoke(state, null),
                        Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.Yes));
                    // Without ApplyChanges the editor's changes would not reach the manager, and
                    // the assertions below would still see group 1 and event 10.
                    editorType.GetMethod("ApplyChanges").Invoke(editor, null);
                }
            });

            Assert.Equal("3:C", string.Join(",", manager.GroupsDictionary.EventGroups.Select(g => g.Key + ":" + g.Value.Name)));
            Assert.Empty(manager.EventsDictionary.Events);
        }

        /// <summary>Merging all after a replacing merge deletes no events, so Apply saves without asking to delete them.</summary>
        [Fact]
        public void MergingAllAfterAReplacingMergeSavesWithoutAskingToDeleteEvents()
        {
            var manager = new AlarmManager();
            manager.GroupsDictionary.Add(2, "B", 1);
            manager.EventsDictionary.Add(10, "Valve stuck", 1, 2, 2);
            var exporter = new AlarmManager();
            exporter.GroupsDictionary.Add(2, "B2", 2);
            object imported = ExportAndRead(exporter);
            // Starts at -1, so if the delegate never ran it can't pass for the 0 expected below.
            int asked = -1;
            bool saved = false;
            UiThread.Run(delegate
            {
                Type stateType = Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryImportState");
                object state = Activator.CreateInstance(stateType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null, new[] { CreateDictionaries(manager), imported }, null);
                // MergeAll runs after MergeWithReplace on the same state; the test checks that
                // this sequence leaves no event to delete.
                stateType.GetMethod("MergeWithReplace").Invoke(state, null);
                stateType.GetMethod("MergeAll").Invoke(state, null);
                // The No answer is there in case SaveChanges asks; the expected 0 and true below
                // mean it saved without that prompt being answered.
                asked = Ralvatix.Tests.Programs.ModalDriver.Run(() => saved = (bool)stateType.GetMethod("SaveChanges").Invoke(state, null),
                    Ralvatix.Tests.Programs.ModalDriver.Answer(System.Windows.Forms.DialogResult.No));
            });

            Assert.Equal(0, asked);
            Assert.True(saved);
        }

        [Fact]
        public void EachModeJoinsTheImportedGroupsItsOwnWay()
        {
            // ReplaceAll keeps only the import; MergeWithReplace keeps 1:A and lets the import win
            // key 2; MergeWithoutReplace keeps B at key 2 and adds only 3:C; MergeAll keeps both
            // sides, and with keys 1 to 3 taken the imported B2 ends up at key 4.
            Assert.Equal("2:B2:2,3:C:4", Join("ReplaceAll"));
            Assert.Equal("1:A:1,2:B2:2,3:C:4", Join("MergeWithReplace"));
            Assert.Equal("1:A:1,2:B:1,3:C:4", Join("MergeWithoutReplace"));
            Assert.Equal("1:A:1,2:B:1,3:C:4,4:B2:2", Join("MergeAll"));
        }
    }
}

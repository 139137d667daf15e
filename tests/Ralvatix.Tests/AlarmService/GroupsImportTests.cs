using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Xunit;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// Import of a groups dictionary file (job 3): the editor's reader and the four ways of joining the imported
    /// groups with the manager's, reached by reflection (the editor's types are internal).
    /// </summary>
    public class GroupsImportTests
    {
        private static readonly Assembly Service = typeof(AlarmManager).Assembly;

        private static object ReadFile(object[,] rows)
        {
            var stream = new MemoryStream();
            new SoapFormatter().Serialize(stream, rows);
            stream.Position = 0;
            var args = new object[] { stream, null };
            bool read = (bool)Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryEditor")
                .GetMethod("ReadDictionaryData", BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
            Assert.True(read);
            return args[1];
        }

        private static string Join(string mode)
        {
            var manager = new AlarmManager();
            manager.GroupsDictionary.Add(1, "A", 1);
            manager.GroupsDictionary.Add(2, "B", 1);
            object imported = ReadFile(new object[,] { { 2, "B2", 2 }, { 3, "C", 4 } });

            object dictionaries = Activator.CreateInstance(Service.GetType("Ralvatix.ObjectModel.AlarmService.AlarmManagerDictionaries"),
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { manager }, null);
            Type stateType = Service.GetType("Ralvatix.ObjectModel.AlarmService.Design.GroupsDictionaryImportState");
            object state = Activator.CreateInstance(stateType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                null, new[] { dictionaries, imported }, null);
            stateType.GetMethod(mode).Invoke(state, null);
            var result = (IGroupsDictionary)stateType.GetField("m_resultGroupsDict", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(state);
            return string.Join(",", result.EventGroups.OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Value.Name + ":" + g.Value.EventType));
        }

        [Fact]
        public void EachModeJoinsTheImportedGroupsItsOwnWay()
        {
            Assert.Equal("2:B2:2,3:C:4", Join("ReplaceAll"));
            Assert.Equal("1:A:1,2:B2:2,3:C:4", Join("MergeWithReplace"));
            Assert.Equal("1:A:1,2:B:1,3:C:4", Join("MergeWithoutReplace"));
            Assert.Equal("1:A:1,2:B:1,3:C:4,4:B2:2", Join("MergeAll"));
        }
    }
}

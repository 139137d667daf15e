/*
 * Tests the in-memory DataStore. Areas covered are tables built from TableDescriptions, row
 * selection by column value, removing and restoring rows, unique indexed columns, a column added
 * live and undone through UndoManager, saving to a compound file and loading back, data-type
 * registration for serialization, and merging tag rows from one store into another.
 * InitializeAsHost runs the assembly's initializer once per process, under a lock, before the
 * tests that need registered types and streams. CreateTagDescriptorTable and AddTag build one tag
 * layout shared by several tests, and CreateTagStore adds a value table keyed by tag id. Each
 * instance owns a temporary file path that Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using Ralvatix.DataBase;
using Ralvatix.DataBase.DataTypes;
using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UndoServices;
using Xunit;
using AccessMode = Ralvatix.Tools.CompoundFile.Storage.AccessMode;
using OpenMode = Ralvatix.Tools.CompoundFile.Storage.OpenMode;

namespace Ralvatix.Tests.DataBase
{
    public class DataStoreTests : IDisposable
    {
        /// <summary>
        /// Static, so every instance locks the same object, and the check inside the lock sees an
        /// initialization finished on another thread.
        /// </summary>
        private static readonly object InitSync = new object();
        private readonly string path = Path.Combine(Path.GetTempPath(), "db-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, so tests that never create the
            // file still dispose cleanly.
            File.Delete(this.path);
        }

        // As ApplicationHost does: logging first, then the initializer the assembly names, created and run once per process.
        private static void InitializeAsHost()
        {
            lock (InitSync)
            {
                // A registered type id for DataStore marks that the initializer has already run,
                // which makes later calls return at once.
                if (ObjectFactory.GetIdFromType(typeof(DataStore)) != null) return;
                if (Log.LogFileFolder == null) Log.Create();
                var assembly = typeof(DataStore).Assembly;
                // Single throws unless the assembly carries exactly one initializer attribute.
                var attribute = (AssemblyInitializerAttribute)assembly.GetCustomAttributes(typeof(AssemblyInitializerAttribute), false).Single();
                ((IInitializable)assembly.CreateInstance(attribute.FactoryType)).Initialize();
            }
        }

        // The tag descriptor table as 019's TagDescriptorTable makes it.
        private static Table CreateTagDescriptorTable(DataStore dataStore)
        {
            var table = new TableDescription("TagDescriptorTable");
            table.ColumnDescriptions.Add(new ColumnDescription("TaggedObjectTreeNodeGuid", new DataTypeGuid(), false));
            table.ColumnDescriptions.Add(new ColumnDescription("TagName", new DataTypeString(256), false));
            table.ColumnDescriptions.Add(new ColumnDescription("TagTypeGuid", new DataTypeGuid(), false));
            dataStore.TableDescriptions.Add(table);
            // Adding the description creates the table, so the name lookup right after finds it,
            // although the same lookup gave null before the add.
            return dataStore.Tables["TagDescriptorTable"];
        }

        /// <summary>
        /// Described columns start at index 1 because index 0 is RecordId, as the IndexByName
        /// asserts show. Setting column 2 before column 1 shows cells can be filled in any order.
        /// </summary>
        private static long AddTag(Table table, Guid nodeId, string name, Guid typeId)
        {
            long id = table.AddRow();
            table.SetCell(id, 2, name);
            table.SetCell(id, 1, nodeId);
            table.SetCell(id, 3, typeId);
            return id;
        }

        [Fact]
        public void TagDescriptorTableSelectsRowsByColumnAndHidesRemovedRows()
        {
            var dataStore = new DataStore();
            Assert.Null(dataStore.Tables["TagDescriptorTable"]);
            Table table = CreateTagDescriptorTable(dataStore);
            Guid nodeA = Guid.NewGuid(), nodeB = Guid.NewGuid(), type = Guid.NewGuid();

            long a1 = AddTag(table, nodeA, "T1", type);
            long a2 = AddTag(table, nodeA, "T2", type);
            long b1 = AddTag(table, nodeB, "T1", Guid.Empty);

            // Select returns matching row ids in ascending order. nodeA in column 1 matches a1 and
            // a2, and "T1" in column 2 matches a1 and b1 across different nodes.
            Assert.Equal(new[] { a1, a2 }, table.Select(1, nodeA));
            Assert.Equal(new[] { a1, b1 }, table.Select(2, "T1"));
            // The predicate overload is tested against every row. Only b1 was given Guid.Empty as
            // its type.
            Assert.Equal(new[] { b1 }, table.Select(i => table.GetColumn(3).GetGuid(i) == Guid.Empty));
            Assert.Equal("T2", table.GetCellString(a2, 2));
            Assert.Equal(type, table.GetCellGuid(a1, 3));
            Assert.Equal(0, table.Owner.ColumnDescriptions.IndexByName("RecordId"));
            Assert.Equal(2, table.Owner.ColumnDescriptions.IndexByName("TagName"));

            // RemoveRow only marks the row. Select skips it, SelectDeleted still finds it, and
            // GetRealRowsCount drops from 3 to 2. UndoRemoveRow puts it back in its old place.
            table.RemoveRow(a1);
            Assert.Equal(new[] { a2 }, table.Select(1, nodeA));
            Assert.Equal(new[] { a1 }, table.SelectDeleted(1, nodeA));
            Assert.Equal(2, table.GetRealRowsCount());
            table.UndoRemoveRow(a1);
            Assert.Equal(new[] { a1, a2 }, table.Select(1, nodeA));
            // Enumerating the table yields the live row ids in order, here all three again.
            Assert.Equal(new[] { a1, a2, b1 }, table.ToArray());
        }

        [Fact]
        public void IndexedColumnFindsRowByValueAndRefusesADuplicate()
        {
            var dataStore = new DataStore();
            var description = new TableDescription(Guid.NewGuid().ToString());
            // Created with two true flags, this column supports the single-row Select and refuses
            // a value another row already holds, as the asserts below show.
            description.ColumnDescriptions.Add(new ColumnDescription("TagId", new DataTypeInt64(), true, true));
            dataStore.TableDescriptions.Add(description);
            Table table = dataStore.Tables[description.Name];

            long first = table.AddRow();
            long second = table.AddRow();
            table.SetCell(first, 1, 100L);
            table.SetCell(second, 1, 200L);

            long found;
            Assert.True(table.Select(1, 200L, out found));
            Assert.Equal(second, found);
            Assert.False(table.Select(1, 300L, out found));
            // The refused write leaves the row at 200.
            Assert.Throws<DataBaseException>(() => table.SetCell(second, 1, 100L));
            Assert.Equal(200L, table.GetCellInt64(second, 1));

            // A value given up by one row may be taken by another, and is found there.
            table.SetCell(first, 1, 300L);
            // This succeeds only because first moved from 100 to 300 on the line above. The index
            // has to forget a row's old value when it changes for second to take it.
            table.SetCell(second, 1, 100L);
            Assert.True(table.Select(1, 100L, out found));
            Assert.Equal(second, found);
        }

        [Fact]
        public void SavedStoreLoadsBackWithEveryCellAfterAPartialRewrite()
        {
            InitializeAsHost();
            // 1100 is 512 + 512 + 76, so the last section is only partly filled. Row 1090, changed
            // later, lies in that last section, while row 5 lies in the first.
            const int rows = 1100; // three 512-row sections
            var dataStore = new DataStore();
            var description = new TableDescription("Values");
            description.ColumnDescriptions.Add(new ColumnDescription("Guid", new DataTypeGuid()));
            description.ColumnDescriptions.Add(new ColumnDescription("Name", new DataTypeString(16)));
            description.ColumnDescriptions.Add(new ColumnDescription("Int32", new DataTypeInt32(-1)));
            description.ColumnDescriptions.Add(new ColumnDescription("Int64", new DataTypeInt64()));
            description.ColumnDescriptions.Add(new ColumnDescription("Double", new DataTypeDouble()));
            description.ColumnDescriptions.Add(new ColumnDescription("Decimal", new DataTypeDecimal()));
            description.ColumnDescriptions.Add(new ColumnDescription("Time", new DataTypeDateTime()));
            description.ColumnDescriptions.Add(new ColumnDescription("Flag", new DataTypeBoolean()));
            dataStore.TableDescriptions.Add(description);
            Table table = dataStore.Tables["Values"];
            var guids = new Guid[rows];
            for (int i = 0; i < rows; i++)
            {
                long id = table.AddRow();
                table.SetCell(id, 1, guids[i] = Guid.NewGuid());
                table.SetCell(id, 2, "n" + i);
                table.SetCell(id, 3, i);
                table.SetCell(id, 4, i * 1000000000L);
                table.SetCell(id, 5, i / 4.0);
                table.SetCell(id, 6, i / 100m);
                table.SetCell(id, 7, new DateTime(2020, 1, 1).AddMinutes(i));
                table.SetCell(id, 8, i % 3 == 0);
            }
            // Row 7 is removed before saving, so the loaded table must still count 1100 rows but
            // only 1099 live ones.
            table.RemoveRow(7);

            // RuntimeDataBasePersistence: CreateNew, SaveAll, then SaveDataStore after one change.
            Storage.OpenCompoundFile(this.path, OpenMode.CreateNew, AccessMode.Write).Dispose();
            // The file was created and closed empty on the line above. Every save here reopens it
            // with OpenExisting.
            using (Storage s = Storage.OpenCompoundFile(this.path, OpenMode.OpenExisting, AccessMode.Write))
            {
                dataStore.SaveStructure(s, true);
                dataStore.SaveData(s);
                // IsDirty is cleared by hand after a save. The two SetCell calls below set it
                // again, as the asserts check.
                dataStore.IsDirty = false;
            }
            Assert.False(dataStore.IsDirty);
            table.SetCell(5, 3, 555);
            table.SetCell(1090, 2, "changed");
            Assert.True(dataStore.IsDirty);
            using (Storage s = Storage.OpenCompoundFile(this.path, OpenMode.OpenExisting, AccessMode.Write))
            {
                // Only data is saved the second time, over the earlier structure. The loaded
                // values prove that both changed cells, in the first and last sections, reached
                // the file.
                dataStore.SaveData(s);
                dataStore.IsDirty = false;
            }

            DataStore loaded;
            using (Storage s = Storage.OpenCompoundFile(this.path, OpenMode.OpenExisting, AccessMode.Read))
                loaded = DataStore.Load(s);

            Table back = loaded.Tables["Values"];
            // The loaded table keeps the description's Id. Its 9 columns are the 8 described ones
            // plus RecordId.
            Assert.Equal(description.Id, back.Id);
            Assert.Equal(9, back.Owner.ColumnDescriptions.Count);
            Assert.Equal(rows, back.Rows);
            Assert.Equal(rows - 1, back.GetRealRowsCount());
            Assert.True(back.IsRowDeleted(7));
            for (int i = 0; i < rows; i++)
            {
                Assert.Equal(guids[i], back.GetCellGuid(i, 1));
                Assert.Equal(i == 1090 ? "changed" : "n" + i, back.GetCellString(i, 2));
                Assert.Equal(i == 5 ? 555 : i, back.GetCellInt32(i, 3));
                Assert.Equal(i * 1000000000L, back.GetCellInt64(i, 4));
                Assert.Equal(i / 4.0, back.GetCellDouble(i, 5));
                Assert.Equal(i / 100m, back.GetCellDecimal(i, 6));
                Assert.Equal(new DateTime(2020, 1, 1).AddMinutes(i), back.GetCellDateTime(i, 7));
                Assert.Equal(i % 3 == 0, back.GetCellBoolean(i, 8));
            }
            // AddRow on the loaded table returns 1100, numbering on after the last saved row, with
            // deleted row 7 still counted.
            Assert.Equal(rows, back.AddRow());

            // As Utilities.ExportRtdb: a store loaded with only the structure takes the rows by ImportData and numbers on after them.
            string copyPath = this.path + ".rtdb";
            Storage.OpenCompoundFile(copyPath, OpenMode.CreateNew, AccessMode.Write).Dispose();
            // Only the structure is saved here, so the copy loads with no rows and takes them from
            // the in-memory table through ImportData.
            using (Storage s = Storage.OpenCompoundFile(copyPath, OpenMode.OpenExisting, AccessMode.Write))
                dataStore.SaveStructure(s, true);
            using (Storage s = Storage.OpenCompoundFile(copyPath, OpenMode.OpenExisting, AccessMode.Read))
                loaded = DataStore.Load(s);
            File.Delete(copyPath);
            loaded.Tables["Values"].ImportData(table);
            // After the import the next row id is again 1100, the source's row count.
            Assert.Equal(rows, loaded.Tables["Values"].AddRow());
        }

        [Fact]
        public void ColumnAddedToALiveTableIsUndone()
        {
            var dataStore = new DataStore();
            Table table = CreateTagDescriptorTable(dataStore);
            long row = AddTag(table, Guid.NewGuid(), "T1", Guid.Empty);
            Guid editorId = Guid.NewGuid();
            // Under this policy the column add below is recorded for editorId, so Undo(editorId)
            // reverses it. The finally block removes that editor's stack from the shared
            // UndoManager even when an assert fails.
            table.UndoPolicy = new UndoPolicyNormal(editorId);
            try
            {
                table.Owner.ColumnDescriptions.Add(new ColumnDescription("Comment", new DataTypeString(32, "none")));
                // The new column follows RecordId and the three described columns at index 4, and
                // the existing row reads the default "none".
                Assert.Equal(4, table.Owner.ColumnDescriptions.IndexByName("Comment"));
                Assert.Equal("none", table.GetCellString(row, 4));

                UndoManager.Instance.Undo(editorId);

                // After the undo the column is gone from both the description and the table, while
                // the earlier columns and cells are untouched.
                Assert.Null(table.Owner.ColumnDescriptions["Comment"]);
                Assert.Null(table.GetColumn(4));
                Assert.Equal("TagTypeGuid", table.GetColumn(3).Name);
                Assert.Equal("T1", table.GetCellString(row, 2));
            }
            finally
            {
                UndoManager.Instance.RemoveEditorStack(editorId);
            }
        }

        [Fact]
        public void InitializeRegistersDataTypesForSavedData()
        {
            InitializeAsHost();
            // Intersect keeps the order of GetStreamNames, so this also expects MetaInfo to be
            // registered ahead of Tables.
            Assert.Equal(new[] { "MetaInfo", "Tables" }, StorageRegistrator.GetStreamNames().Intersect(new[] { "MetaInfo", "Tables" }));

            foreach (DataType dataType in new DataType[] { new DataTypeInt32(42), new DataTypeInt64(7), new DataTypeString(16, "x"), new DataTypeObject() })
            {
                byte[] data = Write(dataType);
                // Read back by its registered name through ObjectFactory.Create.
                var read = new CustomSerializer().Deserialize<DataType>(new MemoryStream(data));
                Assert.IsType(dataType.GetType(), read);
                // Writing the read object again must give the same bytes as the first write, so
                // nothing is lost in the round trip.
                Assert.Equal(data, Write(read));
            }
        }

        private static byte[] Write(DataType dataType)
        {
            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, dataType);
            return stream.ToArray();
        }

        // A store saved from this one (the RTDB file) merged back for one object, as the project's RTDB import
        // calls DataStore.ImportTagData: a tag's missing row is added, an existing one overwritten only when forced,
        // a tag renamed in the source is left alone.
        [Fact]
        public void ImportedTagsGetTheSourceRowsAndOverwriteOnlyWhenForced()
        {
            Guid node = Guid.NewGuid(), type = Guid.NewGuid();
            long[] tags;
            // Both stores are new and number their rows alike, so the ids from the second call are
            // also the target's tag ids. The test relies on this.
            DataStore target = CreateTagStore(node, type, out tags), source = CreateTagStore(node, type, out tags);
            Table targetValues = target.Tables[type.ToString()], sourceValues = source.Tables[type.ToString()];
            AddValue(targetValues, tags[0], 1.0);
            AddValue(sourceValues, tags[0], 5.0);
            AddValue(sourceValues, tags[1], 7.0);
            AddValue(sourceValues, tags[2], 9.0);
            source.Tables["TagDescriptorTable"].SetCell(tags[2], 2, "Renamed");

            // Without force, tag 0 keeps the target's 1.0 over the source's 5.0, and tag 1 gains
            // 7.0 because the target had no row for it. Tag 2 gets nothing, since its source name
            // is now Renamed.
            target.ImportTagData(source, new[] { node }, false);
            Assert.Equal(new[] { 1.0 }, Values(targetValues, tags[0]));
            Assert.Equal(new[] { 7.0 }, Values(targetValues, tags[1]));
            Assert.Empty(Values(targetValues, tags[2]));
            long row; // an added tag is found by its indexed id, as 019's TagTable looks tags up
            Assert.True(targetValues.Select(1, tags[1], out row));
            Assert.Equal(7.0, targetValues.GetCellDouble(row, 2));

            // With force, 5.0 replaces 1.0, and tag 1 still has a single row, so a repeated import
            // adds no duplicate.
            target.ImportTagData(source, new[] { node }, true);
            Assert.Equal(new[] { 5.0 }, Values(targetValues, tags[0]));
            Assert.Equal(new[] { 7.0 }, Values(targetValues, tags[1]));
        }

        // Three tags of one object and their tag table (tag id, value), as 019's TagDescriptorTable and TagTable make them.
        private static DataStore CreateTagStore(Guid node, Guid type, out long[] tags)
        {
            var dataStore = new DataStore();
            Table descriptors = CreateTagDescriptorTable(dataStore);
            tags = new[] { AddTag(descriptors, node, "T1", type), AddTag(descriptors, node, "T2", type), AddTag(descriptors, node, "T3", type) };
            var values = new TableDescription(type.ToString());
            // The tag id column is made like the indexed column in
            // IndexedColumnFindsRowByValueAndRefusesADuplicate, so the out-parameter Select finds
            // a tag's row.
            values.ColumnDescriptions.Add(new ColumnDescription("TagId", new DataTypeInt64(), true, true));
            values.ColumnDescriptions.Add(new ColumnDescription("Value", new DataTypeDouble()));
            dataStore.TableDescriptions.Add(values);
            return dataStore;
        }

        private static void AddValue(Table table, long tag, double value)
        {
            long id = table.AddRow();
            table.SetCell(id, 1, tag);
            table.SetCell(id, 2, value);
        }

        private static double[] Values(Table table, long tag)
        {
            // Returns every value row of the tag, so the asserts can tell no row (empty) from one
            // row or duplicates.
            return table.Select(1, tag).Select(id => table.GetCellDouble(id, 2)).ToArray();
        }
    }
}

/*
 * Runs each test against a fresh database and role on a PostgreSQL server, reached through a
 * superuser connection string. xUnit builds a new instance per test, so every test gets its own
 * random database name, a storage user derived from it, and a storage connection string.
 * CreateStorage makes the database, the user and the trend storage for the project, in that order.
 * OpenStorage then opens a read-write PostgreSqlDataBaseStorage as that user. Dispose clears the
 * Npgsql pools and drops the database and the role, so nothing is left on the server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Npgsql;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    /// <summary>
    /// PostgreSQL trend storage against the local server: the storage is created through
    /// PostgreSQLStorageUtilities with a superuser login (env RALVATIX_PG_SUPERUSER), used through
    /// PostgreSqlDataBaseStorage as the storage user, and dropped afterwards.
    /// </summary>
    public class PostgreSqlStorageTests : IDisposable
    {
        /// <summary>
        /// When the environment variable is unset, a local postgres/postgres login is used.
        /// </summary>
        private static readonly string SuperUser = Environment.GetEnvironmentVariable("RALVATIX_PG_SUPERUSER")
            ?? "Host=localhost;Username=postgres;Password=postgres";

        private readonly NpgsqlConnectionStringBuilder m_super = new NpgsqlConnectionStringBuilder(SuperUser);
        /// <summary>
        /// "rtest_" followed by the first 10 hex digits of a new Guid: lower case and
        /// unquoted-safe, so it can serve as a database name.
        /// </summary>
        private readonly string m_dataBase = "rtest_" + Guid.NewGuid().ToString("N").Substring(0, 10);
        private readonly string m_user;
        private readonly string m_storage;
        private readonly Guid m_project = Guid.NewGuid();
        private readonly Guid m_group = Guid.NewGuid();

        public PostgreSqlStorageTests()
        {
            // The storage traces through Log.System, which a program creates at start.
            if (Log.System == null)
                Log.Create();
            m_user = m_dataBase + "_User";
            // Host and port come from the superuser login. The password holds a single quote, and
            // it is used both when the role is created and on every later login in these tests.
            m_storage = new NpgsqlConnectionStringBuilder
            {
                Host = m_super.Host, Port = m_super.Port, Database = m_dataBase, Username = m_user, Password = "pw'1"
            }.ConnectionString;
        }

        /// <summary>
        /// The utilities take the superuser name and password as a pair, apart from the storage
        /// connection string.
        /// </summary>
        private KeyValuePair<string, string> SuperUserLogin => new KeyValuePair<string, string>(m_super.Username, m_super.Password);

        private void CreateStorage()
        {
            // The database and its user must exist before the trend storage for m_project is
            // created inside it.
            Assert.True(PostgreSQLStorageUtilities.CreateStorageDataBaseWithUser(m_storage, SuperUserLogin));
            Assert.True(PostgreSQLStorageUtilities.CreateTrendStorage(m_storage, SuperUserLogin, m_project));
        }

        private PostgreSqlDataBaseStorage OpenStorage()
        {
            // The third test counts server sessions whose application_name starts with "Trends",
            // the same text passed here.
            var storage = new PostgreSqlDataBaseStorage(m_storage, "Trends", new TraceSource("PostgreSqlStorageTests"));
            storage.OpenInternal(AccessMode.ReadWrite);
            return storage;
        }

        [Fact]
        public void CreatedStorageChecksItsProjectGroupsAndTags()
        {
            CreateStorage();
            string message;
            // The message is passed to Assert.True, so a failed check shows why.
            Assert.True(PostgreSQLStorageUtilities.CheckStorage(m_storage, m_project, out message), message);
            // An unknown project fails the check, and the message names the database.
            Assert.False(PostgreSQLStorageUtilities.CheckStorage(m_storage, Guid.NewGuid(), out message));
            Assert.Contains(m_dataBase, message);

            var tag = new TagMetaData { NameId = "T1", Name = "Tag 1", AttributeType = AttributeValue.TypeCode.Double };
            using (var storage = OpenStorage())
            {
                storage.CreateStorageGroup(m_group, "Group");
                storage.CreateTag(tag, m_group);
                Assert.True(storage.CheckGroup(m_group));
                // A new storage reads format version 1, and writing 1 back leaves it unchanged.
                Assert.Equal(1, storage.ReadVersionFormat());
                storage.WriteVersionFormat(1);
                Assert.Equal(1, storage.ReadVersionFormat());
            }
            Assert.True(PostgreSQLStorageUtilities.CheckGroupStatus(m_storage, "Group", m_group, m_project, out message), message);
            Assert.False(PostgreSQLStorageUtilities.CheckGroupStatus(m_storage, "Other", Guid.NewGuid(), m_project, out message));
            Assert.Contains("Other", message);
            // The group with its one tag passes. A tag list naming an unknown tag T9 fails with a
            // message.
            Assert.True(PostgreSQLStorageUtilities.CheckGroup(m_storage, "Group", m_group, new List<TagMetaData> { tag }, m_project, out message, false), message);
            Assert.False(PostgreSQLStorageUtilities.CheckGroup(m_storage, "Group", m_group,
                new List<TagMetaData> { new TagMetaData { NameId = "T9", Name = "Tag 9" } }, m_project, out message, false));
            Assert.NotEmpty(message);
        }

        [Fact]
        public void PointsAreWrittenReadAndRemoved()
        {
            CreateStorage();
            // UTC timestamps one second apart: t0, t0+1s and t0+2s.
            var t0 = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var points = new List<Point> { new Point(1.5, t0), new Point(2.5, t0.AddSeconds(1)), new Point(3.5, t0.AddSeconds(2)) };
            var formatter = new PointFormatter();
            using (var storage = OpenStorage())
            {
                storage.CreateStorageGroup(m_group, "Group");
                storage.CreateTag(new TagMetaData { NameId = "T1", Name = "Tag 1", AttributeType = AttributeValue.TypeCode.Double }, m_group);

                Assert.True(storage.AppendRange("T1", points, formatter));
                // Both bounds are inclusive: t0..t0+1s returns the points at t0 and t0+1s, that is
                // 1.5 and 2.5.
                var read = storage.ReadRaw("T1", t0, t0.AddSeconds(1), 0, false, formatter);
                Assert.Equal(new[] { 1.5, 2.5 }, read.Select(p => p.Value));
                // Reading backwards from MaxValue with a count of 2 gives the two newest points,
                // newest first: 3.5, then 2.5.
                var backwards = storage.ReadRaw("T1", DateTime.MaxValue, DateTime.MinValue, 2, true, formatter);
                Assert.Equal(new[] { 3.5, 2.5 }, backwards.Select(p => p.Value));
                Assert.Equal(3L, storage.GetTrendPointsCount("T1", AttributeValue.TypeCode.Double));
                Assert.Equal(t0, storage.GetFirstPointTimeStamp("T1"));
                Assert.Equal(t0.AddSeconds(2), storage.GetLastPointTimeStamp("T1"));

                // The end is inclusive here too: removing t0+1s..t0+2s takes 2.5 and 3.5, leaving
                // 1.5, whose time t0 becomes the last timestamp.
                storage.RemoveRange("T1", t0.AddSeconds(1), t0.AddSeconds(2));
                Assert.Equal(new[] { 1.5 }, storage.ReadRaw("T1", t0, DateTime.MaxValue, 0, false, formatter).Select(p => p.Value));
                Assert.Equal(t0, storage.GetLastPointTimeStamp("T1"));
            }
        }

        [Fact]
        public void OpeningFromTwoThreadsAtOnceKeepsOneConnection()
        {
            CreateStorage();
            using (var storage = new PostgreSqlDataBaseStorage(m_storage, "Trends", new TraceSource("PostgreSqlStorageTests")))
            {
                // The other thread finds no connection and waits at the open lock while this one opens.
                object openLock = typeof(PostgreSqlDataBaseStorage).GetField("m_openLock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(storage);
                var other = new Thread(() => storage.OpenInternal(AccessMode.ReadWrite));
                lock (openLock)
                {
                    other.Start();
                    // Spins until the other thread is blocked; it is then waiting at the lock held
                    // here.
                    while ((other.ThreadState & System.Threading.ThreadState.WaitSleepJoin) == 0)
                        Thread.Sleep(10);
                    // The Monitor lock is reentrant, so this thread's own open can take the lock
                    // it already holds.
                    storage.OpenInternal(AccessMode.ReadWrite);
                }
                // After the lock is released, the other thread's open finds the connection this
                // thread made.
                other.Join();
                using (var connection = new NpgsqlConnection(SuperUser))
                {
                    connection.Open();
                    using (var command = new NpgsqlCommand("SELECT count(*) FROM pg_stat_activity WHERE datname = @d AND application_name LIKE 'Trends%'", connection))
                    {
                        command.Parameters.AddWithValue("d", m_dataBase);
                        // Exactly one server session for this database with that application name
                        // proves the two opens shared a connection.
                        Assert.Equal(1L, (long)command.ExecuteScalar());
                    }
                }
            }
        }

        public void Dispose()
        {
            // Pooled sessions of the storage user are closed first; WITH (FORCE) then ends any
            // that remain.
            NpgsqlConnection.ClearAllPools();
            // The maintenance database "postgres" is used, since a database cannot be dropped over
            // a connection to itself.
            using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(SuperUser) { Database = "postgres" }.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{m_dataBase}\" WITH (FORCE)", connection))
                    command.ExecuteNonQuery();
                // The role is dropped after the database, because a role that still owns objects
                // cannot be dropped.
                using (var command = new NpgsqlCommand($"DROP ROLE IF EXISTS \"{m_user}\"", connection))
                    command.ExecuteNonQuery();
            }
        }

        private sealed class Point
        {
            public Point(double value, DateTime time) { Value = value; Time = time; }
            public double Value { get; }
            public DateTime Time { get; }
        }

        private sealed class PointFormatter : IDataBaseTrendValueFormatter<Point>
        {
            /// <summary>
            /// Stored values always carry quality 192.
            /// </summary>
            public void Convert(Point point, out object value, out int quality, out DateTime timestamp)
            {
                value = point.Value;
                quality = 192;
                timestamp = point.Time;
            }

            public void ConvertToValue(object value, int quality, DateTime timestamp, out Point point)
            {
                // Assumes the column comes back as a double, matching the Double tag the tests
                // create.
                point = new Point((double)value, timestamp);
            }
        }
    }
}

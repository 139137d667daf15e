/*
 * Exercises the database tools: the connection-string and SQL-query wizards driven to completion
 * by timer clicks, the ODBC and MySQL connection controls, connection tests against an address
 * where nothing listens, the per-system factories and their tools, the proxy reaching those tools
 * through a stub, the storage edit control, and the failure paths of the historian readers and the
 * data manager. Wizards are answered by Windows Forms timers started before the modal Show. Their
 * Tick handlers run inside the dialog's message loop while Show blocks. Private handlers of the
 * controls are called by reflection through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataBase.Tools;
using DataBase.Tools.Data;
using SqlQueryInfo = DataBase.Tools.Data.SqlQueryInfo;
using TableInfo = DataBase.Tools.Data.TableInfo;
using DataBase.Tools.Forms;
using DataBase.Tools.MySQL;
using DataBase.Tools.ODBC;
using DataBase.Tools.Proxy;
using DataBase.Tools.WT;
using DataBase.Tools.WT.Design;
using DataBase.Tools.WT.MSSQL;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.Wizard;
using Xunit;

namespace Ralvatix.Tests.DataBaseTools
{
    public class DataBaseToolsTests
    {
        // Nothing listens on this port, so every SQL Server call fails fast with "connection refused".
        private const string UnreachableMSSQL = "Data Source=127.0.0.1,1;Initial Catalog=Plant;User ID=op;Password=pw;Connect Timeout=2";

        public DataBaseToolsTests()
        {
            if (Log.LogFileFolder == null) Log.Create();
        }

        // Clicks, in the wizard window once it shows, Next until OK is the way on, then OK.
        private static void AnswerWizard()
        {
            // A Windows Forms timer ticks on the UI thread's message loop, so it keeps firing
            // while wizard.Show blocks. Each tick looks up the visible wizard afresh because its
            // pages change between ticks.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<WizardBaseForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                var buttons = AllControls(form).OfType<Button>().Where(b => b.Visible && b.Enabled).ToList();
                // Buttons are told apart by their Tag, not their text. OK is preferred, so the
                // wizard ends as soon as OK is offered, and the timer stops only then so earlier
                // pages still get Next.
                var ok = buttons.FirstOrDefault(b => Equals(b.Tag, WizardAction.Ok));
                var next = buttons.FirstOrDefault(b => Equals(b.Tag, WizardAction.Next));
                if (ok == null && next == null) return;
                if (ok != null) timer.Stop();
                (ok ?? next).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Walks the control tree depth-first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var child in AllControls(c)) yield return child;
            }
        }

        [Fact]
        public void ConnectionStringWizard_ShowsTheDmsPage_AndGivesBackItsConnectionString()
        {
            var wizard = new ConnectionStringWizard("MSSQL", "Data Source=db.example;Initial Catalog=Plant;User ID=op;Password=pw", new[] { "MSSQL", "ORACLE" });
            wizard.ShowConfirmationWindow = false;
            AnswerWizard();

            Assert.Equal(DialogResult.OK, wizard.Show());
            Assert.Equal("MSSQL", wizard.DMSName);
            // The result is parsed with SqlConnectionStringBuilder, so key values are compared,
            // not the text or the key order.
            var builder = new SqlConnectionStringBuilder(wizard.ConnectionString);
            Assert.Equal("db.example", builder.DataSource);
            Assert.Equal("Plant", builder.InitialCatalog);
            Assert.Equal("op", builder.UserID);

            // With a null list of offered systems, MySQL is still kept, so null does not act as an
            // empty offer.
            wizard = new ConnectionStringWizard("MySQL", "Server=db.example;Database=plant;User Id=op;Password=pw", null);
            wizard.ShowConfirmationWindow = false;
            AnswerWizard();
            Assert.Equal(DialogResult.OK, wizard.Show());
            Assert.Equal("MySQL", wizard.DMSName);
            var mySql = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder(wizard.ConnectionString);
            Assert.Equal("db.example", mySql.Server);
            Assert.Equal("plant", mySql.Database);
            Assert.Equal("op", mySql.UserID);

            // A system the application does not offer falls back to the first one it offers.
            wizard = new ConnectionStringWizard("ORACLE", "Data Source=db.example;Initial Catalog=Plant;User ID=op;Password=pw", new[] { "MSSQL" });
            wizard.ShowConfirmationWindow = false;
            AnswerWizard();
            Assert.Equal(DialogResult.OK, wizard.Show());
            Assert.Equal("MSSQL", wizard.DMSName);
        }

        [Fact]
        public void ConnectionStringWizard_OLEDBPage_TakesTheStringFromDataLinks()
        {
            // The starting string is empty, so the result must come wholly from the Data Links
            // dialog.
            var wizard = new ConnectionStringWizard("OLEDB", string.Empty, new[] { "OLEDB" });
            wizard.ShowConfirmationWindow = false;
            // Answers the Data Links window (a timer does not tick again while its own handler waits on a dialog).
            var dataLinks = new Timer { Interval = 100 };
            dataLinks.Tick += (s, e) =>
            {
                // LastOrDefault takes the most recently opened matching modal form. Ticks are
                // skipped until that form has exactly one text box.
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Text == "Data Link Properties");
                if (dialog == null || AllControls(dialog).OfType<TextBox>().Count() != 1) return;
                // Stopped before clicking, so no later tick acts on the same dialog again.
                dataLinks.Stop();
                AllControls(dialog).OfType<TextBox>().Single().Text = "Provider=MSDASQL;DSN=Plant";
                ((Button)dialog.AcceptButton).PerformClick();
            };
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<WizardBaseForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // This timer stops once it sees the wizard and starts the Data Links timer just
                // before clicking the configure button, which opens that modal dialog. The OK
                // click after it runs only after the dialog has closed.
                timer.Stop();
                dataLinks.Start();
                AllControls(form).OfType<Button>().Single(b => b.Name == "m_btnConfigOLEDBConnectionString").PerformClick();
                AllControls(form).OfType<Button>().First(b => Equals(b.Tag, WizardAction.Ok)).PerformClick();
            };
            timer.Start();

            Assert.Equal(DialogResult.OK, wizard.Show());
            Assert.Equal("OLEDB", wizard.DMSName);
            Assert.Equal("Provider=MSDASQL;DSN=Plant", wizard.ConnectionString);
        }

        [Fact]
        public void ODBCConnectionStringControl_MarksThePageDirty_OnlyWhenTheStringChanged()
        {
            UiThread.Run(() =>
            {
                using (var form = new Form())
                {
                    // ConnectionString is set before the control is shown, so the loaded text is
                    // the baseline for the dirty check.
                    var page = new ODBCConnectionStringControl { ConnectionString = "DSN=Plant", Dock = DockStyle.Fill };
                    var next = new Button();
                    // The extra button gives the text box somewhere to lose focus to.
                    form.Controls.AddRange(new Control[] { next, page });
                    int dirty = 0;
                    page.SetDirtyEvent += () => dirty++;
                    form.Show();
                    var box = page.Controls.OfType<TextBox>().Single();

                    // Tabbing through the box as loaded changes nothing.
                    box.Focus();
                    next.Focus();
                    Assert.Equal(0, dirty);

                    box.Focus();
                    box.Text = "DSN=Line2";
                    // Leaving the box after a real change raises SetDirtyEvent exactly once and
                    // updates ConnectionString.
                    next.Focus();
                    Assert.Equal(1, dirty);
                    Assert.Equal("DSN=Line2", page.ConnectionString);
                }
            });
        }

        // Refuses the first login, as a server does for a wrong password, and lists one database after that.
        private class DataBasesCallback : IMySQLConnectionStringCallback
        {
            /// <summary>
            /// Counts calls so that only the first one fails.
            /// </summary>
            private int m_calls;

            public List<string> GetDataBasesNames(string connectionString)
            {
                // The post-increment compares the old count: the first call sees 0 and throws, and
                // every later call returns the list.
                if (m_calls++ == 0) throw new Exception("Access denied for user 'op'");
                return new List<string> { "plant" };
            }
        }

        [Fact]
        public void MySqlConnectionControl_FetchesTheDataBasesAgain_AfterAFailedFetch()
        {
            UiThread.Run(() =>
            {
                using (var control = new MySqlConnectionControl())
                {
                    control.SetCallback(new DataBasesCallback());
                    control.ConnectionString = "Server=db.example;Database=;User Id=op;Password=wrong";
                    // The private drop-down handler is called by reflection. The first call's
                    // failure surfaces as an exception. The second call must ask the callback
                    // again rather than keep the failed state.
                    Assert.ThrowsAny<Exception>(() => Invoke(control, "DataBaseComboBox_DropDown", null, EventArgs.Empty));
                    Invoke(control, "DataBaseComboBox_DropDown", null, EventArgs.Empty);
                    // The combo box then holds exactly the one name the callback returned.
                    Assert.Equal(new object[] { "plant" }, Programs.ModalDriver.Field<ComboBox>(control, "dataBaseComboBox").Items.Cast<object>().ToArray());
                }
            });
        }

        [Fact]
        public void ConnectionTest_AnswersNo_WhenTheServerCannotBeReached()
        {
            // The test's worker reports to the dialog's thread, as in the program.
            UiThread.Run(() =>
            {
                // StartTestConnection answers DialogResult.No when the connection cannot be made.
                using (var test = new ConnectionTest(UnreachableMSSQL, "MSSQL"))
                    Assert.Equal(DialogResult.No, test.StartTestConnection());
            });
        }

        [Fact]
        public void ConnectionTest_RefusesAnUnsupportedDms_AndTestDBConnectionHandlesMSSQLOnly()
        {
            // The constructor rejects an unknown system before any connection is tried.
            Assert.Throws<NotSupportedException>(() => new ConnectionTest(UnreachableMSSQL, "Sybase"));
            Assert.Throws<NotSupportedException>(() => TestConnection.TestDBConnection("ORACLE", "Data Source=x"));
            var error = Assert.Throws<Exception>(() => TestConnection.TestDBConnection("MSSQL", UnreachableMSSQL));
            // The thrown message contains the full connection string given.
            Assert.Contains(UnreachableMSSQL, error.Message);
        }

        [Fact]
        public void DMSTools_CheckNamesAndStrings_AndReportAnUnreachableServer()
        {
            IDMSTools tools = DMSFactories.GetFactory("MSSQL").CreateDMSTools();

            Assert.True(tools.CheckConnectionStringFormat("Data Source=srv;Initial Catalog=Plant"));
            // A key with no '=' and no value fails the format check.
            Assert.False(tools.CheckConnectionStringFormat("Data Source"));
            Assert.True(tools.CheckDBName("Plant_2"));
            // Letters, digits and an underscore pass, while a name with a bracket, semicolons and
            // spaces is refused.
            Assert.False(tools.CheckDBName("Plant]; DROP DATABASE x; --"));
            // Read from Connect Timeout=2 in the string.
            Assert.Equal(2, tools.GetConnectionTimeout(UnreachableMSSQL));
            Assert.False(tools.TestConnection(UnreachableMSSQL));
            Assert.Throws<Exception>(() => tools.VerifySqlQuery(UnreachableMSSQL, "SELECT 1"));

            IDMSTools mySql = DMSFactories.GetFactory("MySQL").CreateDMSTools();
            Assert.True(mySql.CheckDBName("plant_2"));
            // MySQL refuses a dot in a database name and treats an unknown key as an invalid
            // string.
            Assert.False(mySql.CheckDBName("plant.tags"));
            Assert.False(mySql.CheckConnectionStringFormat("Server=db;Bogus Key=1"));
            Assert.False(mySql.TestConnection("Server=127.0.0.1;Port=1;User Id=op;Password=pw;Connection Timeout=2"));
        }

        [Fact]
        public void DMSFactories_KnowMSSQLAndOracle_WithTheirStorages()
        {
            // Names are sorted ordinally, so the check does not depend on registration order.
            // MSSQL comes before MySQL because 'S' (0x53) is below 'y' (0x79).
            Assert.Equal(new[] { "MSSQL", "MySQL", "OLEDB", "ORACLE" }, DMSFactories.GetAllDMSNames().OrderBy(n => n, StringComparer.Ordinal));
            Assert.False(DMSFactories.IsSupported("Sybase"));
            Assert.Throws<NotSupportedException>(() => DMSFactories.GetFactory("Sybase"));
            Assert.Equal("Microsoft SQL Server", DMSFactories.GetVisibleNameByDMSName("MSSQL"));
            // Compared as a sequence, so the order the factory gives matters.
            Assert.Equal(new[] { "MSSQLWT12", "MSSQLWT11", "StorageEnergyCity" }, DMSFactories.GetWTFactory("MSSQL").GetWTStorageNames());
            Assert.Equal(new[] { "OraWT11" }, DMSFactories.GetWTFactory("ORACLE").GetWTStorageNames());
            // For an unknown system, GetWTFactory returns null, while GetFactory throws.
            Assert.Null(DMSFactories.GetWTFactory("Sybase"));
        }

        // Serves two tables from memory; the query text comes from the MSSQL tools.
        private class TablesCallback : ISqlQueryCallback
        {
            /// <summary>
            /// Query text comes from the MSSQL callback, while table names and columns come from
            /// memory, so the wizard needs no server.
            /// </summary>
            private readonly ISqlQueryCallback m_tools = DMSFactories.GetFactory("MSSQL").CreateSqlQueryCallback();

            public string Make(SqlQueryInfo sqlQueryInfo) { return m_tools.Make(sqlQueryInfo); }

            public List<string> GetTablesNames(string connectionString) { return new List<string> { "Tags", "Points" }; }

            public bool VerifyTable(string connectionString, string tableName) { return true; }

            public TableInfo GetTableInfo(string connectionString, string tableName)
            {
                return new TableInfo(tableName, new List<ColumnInfo> { new ColumnInfo("Name", typeof(string)), new ColumnInfo("Value", typeof(double)) }, 2);
            }
        }

        [Fact]
        public void SqlQueryWizard_RunsItsFourPages_AndMakesTheQuery()
        {
            var wizard = new SqlQueryWizard("Data Source=srv", new TablesCallback(), null);
            wizard.ShowConfirmationWindow = false;
            AnswerWizard();

            Assert.Equal(DialogResult.OK, wizard.Show());
            // The Next-and-OK run ends with Tags, the first name the callback lists.
            Assert.Equal("Tags", wizard.SqlQueryInfo.Name);
            Assert.StartsWith("SELECT ", wizard.SqlQuery);
            Assert.Contains(" FROM Tags", wizard.SqlQuery);
        }

        [Fact]
        public void MSSQLTools_Make_BuildsColumnsConditionAndOrder()
        {
            ISqlQueryCallback tools = DMSFactories.GetFactory("MSSQL").CreateSqlQueryCallback();
            var info = new SqlQueryInfo { Name = "Tags", ColumnsNames = new List<string> { "Name", "Value" }, ContitionColumnName = "Value", ConditionOperation = ConditionType.LargerOrEqual, ConditionValue = "5", OrderBy = "Name" };

            // Make joins the named columns with commas, writes LargerOrEqual as >=, puts the value
            // in unquoted and appends ORDER BY.
            Assert.Equal("SELECT Name, Value FROM Tags WHERE Value >= 5 ORDER BY Name", tools.Make(info));
            info.AllColumns = true;
            info.ContitionColumnName = null;
            info.OrderBy = null;
            // AllColumns gives * in place of the list. A null condition column and a null order
            // drop the WHERE and ORDER BY parts.
            Assert.Equal("SELECT * FROM Tags", tools.Make(info));
            // A null info throws a plain Exception.
            Assert.Throws<Exception>(() => tools.Make(null));
        }

        [Fact]
        public void DMSProxy_ReachesTheToolsThroughTheStub()
        {
            var stub = new DMSStub();
            // The proxy passes each call as a query string through this delegate to the stub and
            // reads back its response.
            using (var proxy = new DMSProxy((string query, out string response) => stub.Processing(query, out response)))
            {
                var dmsInfo = proxy.CreateConnectionStringCallback().GetDMSInfo();
                Assert.Contains(dmsInfo, i => i.DMSName == "MSSQL" && i.VisibleName == "Microsoft SQL Server" && i.ProviderName == "System.Data.SqlClient");
                Assert.Contains(dmsInfo, i => i.DMSName == "ORACLE");

                ISqlQueryCallback callback = proxy.CreateSqlQueryCallback("MSSQL");
                var info = new SqlQueryInfo { Name = "Tags", ColumnsNames = new List<string> { "Name" }, OrderBy = "Name" };
                Assert.Equal("SELECT Name FROM Tags ORDER BY Name", callback.Make(info));

                IDMSTools tools = proxy.CreateDMSTools("MSSQL");
                // Through the proxy, the connection test still answers false, as the tools do when
                // called directly.
                Assert.False(tools.TestConnection(UnreachableMSSQL));
                proxy.Dispose();
                // Disposing the channel releases the tools on the serving side.
                Assert.ThrowsAny<Exception>(() => tools.TestConnection(UnreachableMSSQL));
            }
        }
        [Fact]
        public void StorageEditControl_KeepsShowingTheFilteredTags_AndDeletesTheSelectedRows()
        {
            // A fresh database named for this test. The MSSQLWT12 storage is created in it, one
            // new keeper is registered, and four tags are inserted.
            string connection = SqlServerStandIn.NewDataBase("WT12Filter");
            IWTStorage storage = new MSSQLWTFactory().GetWTStorageVersion("MSSQLWT12").GetStorage();
            storage.Initialize(connection);
            storage.CreateDB();
            storage.RegisterDataKeeper(Guid.NewGuid());
            storage.PrepareForInsertTags();
            foreach (string name in new[] { "Pump1.Pressure", "Valve7.State", "Valve8.State", "Valve9.State" })
                storage.InsertTag(MSSQLStorageTests.NewTag(name));
            var shown = new List<string>();
            UiThread.Run(() => Programs.ModalDriver.Run(() =>
            {
                using (var control = new StorageEditControl())
                {
                    control.CreateControl();
                    // As after the connection wizard's OK (tsbCreateConnection_Click).
                    typeof(StorageEditControl).GetField("m_connectionInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, new ConnectionInfo("MSSQL", connection));
                    // FillTagList, called by reflection, reads the connection info placed in the
                    // private field just above.
                    Invoke(control, "FillTagList");
                    var keepers = Programs.ModalDriver.Field<ListBox>(control, "lbKeepers");
                    keepers.SelectedIndex = keepers.Items.Count - 1;
                    var grid = Programs.ModalDriver.Field<DataGridView>(control, "dgvTags");
                    Func<string> names = () => string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[1].Value));
                    // Valve* keeps the three Valve tags and leaves out Pump1.Pressure.
                    Programs.ModalDriver.Field<ToolStripTextBox>(control, "tstbFilter").Text = "Valve*";
                    Invoke(control, "FilterTags");
                    // Each repaint reads the rows again.
                    shown.Add(names());
                    shown.Add(names());
                    grid.ClearSelection();
                    // Rows 0 and 2 are Valve7.State and Valve9.State. After the Yes answer, only
                    // Valve8.State remains in the grid, and it remains in storage alongside
                    // Pump1.Pressure.
                    grid.Rows[0].Selected = true;
                    grid.Rows[2].Selected = true;
                    Invoke(control, "tsbDeleteTags_Click", null, EventArgs.Empty);
                    shown.Add(names());
                }
            }, Programs.ModalDriver.Answer(DialogResult.Yes)));
            Assert.Equal(new[] { "Valve7.State,Valve8.State,Valve9.State", "Valve7.State,Valve8.State,Valve9.State", "Valve8.State" }, shown);
            // The storage is read back directly, so the deletion is checked in the database, not
            // only in the grid.
            Assert.Equal(new[] { "Pump1.Pressure", "Valve8.State" }, storage.GetTagsOnMask("*").Select(t => t.Name).OrderBy(n => n).ToArray());
        }

        private static void Invoke(object owner, string method, params object[] arguments)
        {
            // Finds non-public instance methods by name only, so the arguments must match the
            // handler's parameters.
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, arguments);
        }

        [Fact]
        public void HistorianReaders_NeedAReachableStorage()
        {
            // Version detection returns null rather than throwing when the server cannot be
            // reached.
            Assert.Null(new MSSQLWTFactory().CheckWTStorageVersion(UnreachableMSSQL));
            var error = Assert.Throws<Exception>(() => WTTagsContainersManager.GetIWTReadContainer(UnreachableMSSQL));
            // The message goes to the connector's log and error text, so the password is masked.
            Assert.Equal("Cannot connect with connection string Data Source=127.0.0.1,1;Initial Catalog=Plant;User ID=op;Password=*****;Connect Timeout=2.", error.Message);
        }

        [Fact]
        public void DBDataManager_ReportsAFailedImport_ThroughItsMessages()
        {
            var messages = new List<string>();
            // WriteDB reports through SendMessageFunction, and each message is recorded as its
            // type followed by its text.
            IDBDataManager manager = new MSSQLDBDataManager { ConnectionString = UnreachableMSSQL };
            manager.SendMessageFunction = (text, type) => messages.Add(type + ": " + text);

            // WriteDB returns false rather than throwing, and its last message has the Error type.
            Assert.False(manager.WriteDB("no-such-export.xml", true));
            Assert.Equal("Error: The import found errors.", messages.Last());
        }
    }
}

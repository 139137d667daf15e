using Npgsql;
using Ralvatix.Tools.DataBaseTools.PostgreSQL.Design;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The PostgreSQL connection dialogs open (their designer default carries Integrated Security=True,
    // which Npgsql refuses under Mono) and give back the connection string that was typed in. Needs a display (Xvfb).
    public class PostgreSqlDialogTests
    {
        [Fact]
        public void ConnectionStringDialogReturnsTheStringItWasGiven()
        {
            using (var dialog = new PostgreSQLConnectionStringDialog("Host=db;Port=5433;Database=trends;Username=user;Password=secret"))
            {
                var result = new NpgsqlConnectionStringBuilder(dialog.ConnectionString);
                Assert.Equal("db", result.Host);
                Assert.Equal(5433, result.Port);
                Assert.Equal("trends", result.Database);
                Assert.Equal("user", result.Username);
                Assert.Equal("secret", result.Password);
                Assert.False(result.IntegratedSecurity);
            }
        }

        [Fact]
        public void DialogsOpenWithTheirDesignerDefaults()
        {
            using (var dialog = new PostgreSQLConnectionStringDialog(null))
            {
                // The default asks for Windows authentication: no name or password is handed on.
                var result = new NpgsqlConnectionStringBuilder(dialog.ConnectionString);
                Assert.Equal(5432, result.Port);
                Assert.True(string.IsNullOrEmpty(result.Username));
            }
            using (var dialog = new PostgreSQLCreateDataBaseDialog(null))
            {
                Assert.Equal("localhost", new NpgsqlConnectionStringBuilder(dialog.ConnectionString).Host);
            }
        }

        [Fact] // An empty storage password box would send the user name as the password, which Validate forbids.
        public void CreateStorageControlRefusesAnEmptyStorageUserPassword()
        {
            using (var control = new PostgreSQLDataBaseCreateStorageControl())
            {
                control.SuperUserPassword = "adminpw";
                control.DataBaseName = "trends";
                control.StorageUserName = "trenduser";
                string message;
                Assert.False(control.Validate(out message));
                Assert.NotEmpty(message);
                control.StorageUserPassword = "secret";
                Assert.True(control.Validate(out message));
            }
        }
    }
}

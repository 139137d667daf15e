/*
 * Binds #name# tags in SQL text to command parameters, using the SQL connector's string and
 * command helpers against ODBC. The first test works without a database. It builds a query from a
 * value collection and checks the rewritten text, the bound value and the error list. The second
 * test runs against a live PostgreSQL table. It checks that a quoted tag and a command's own
 * positional parameter both bind in the right order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Ralvatix.ObjectModel.SQLConnector;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ObjectModelSQLConnector
{
    // The SQL query data source binds each presentation parameter's value to a command parameter in place of its #name#
    // and gathers an error for each name the presentation does not hand in.
    public class SqlConnectorCommandHelperTests
    {
        public SqlConnectorCommandHelperTests()
        {
            // xUnit creates a new instance for each test, so the ODBC provider is registered
            // before either test builds a command.
            DataProviderBase.RegisterDataProvider(new OdbcDataProvider());
        }

        [Fact]
        public void QueryTakesPresentationValues_AMissingParameterIsGatheredAsAnError()
        {
            // The only presentation value is named "a" and holds 7, so any other tag name in a
            // query has no value.
            var values = new ParameterValuesCollection(new List<ParameterValue> { new ParameterValue(Guid.NewGuid(), "a", 7) });
            IList<string> errors = new List<string>();
            // Neither the command text nor the connection is used here: GetQuery only adds
            // parameters to the command, so the connection is never opened.
            var command = new OdbcCommand("", new OdbcConnection());

            Assert.Equal(new[] { "a" }, "SELECT * FROM t WHERE x = #a#".GetParametersFromQuery().ToArray());
            // The tag #a# becomes the ODBC positional marker ?, and the value 7 is added as the
            // command's first parameter.
            Assert.Equal("SELECT * FROM t WHERE x = ?", "SELECT * FROM t WHERE x = #a#".GetQuery(command, values, ref errors));
            Assert.Equal(7, command.Parameters[0].Value);
            Assert.Empty(errors);

            // For an unknown tag the text comes back unchanged, and one error naming "b" is
            // appended to the same list passed by ref.
            Assert.Equal("SELECT #b#", "SELECT #b#".GetQuery(command, values, ref errors));
            Assert.Single(errors);
            Assert.Contains("b", errors[0]);
        }

        // Needs PostgreSQL on localhost (postgres/postgres) and the ODBC driver "PostgreSQL Unicode".
        [Fact]
        public void QuotedTagTakesAValueWithAQuote_BeforeTheCommandsOwnParameter()
        {
            using (var connection = new OdbcConnection(SQLConnectorHostRunner.OdbcConnectionString))
            using (var command = new OdbcCommand("DROP TABLE IF EXISTS sqlconnector_tagged; CREATE TABLE sqlconnector_tagged (id integer, name text);"
                + " INSERT INTO sqlconnector_tagged VALUES (1, 'O''Brien'), (2, 'Smith'), (3, 'O''Brien');", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
                // The quoted tag comes before the ?, so its parameter must be bound ahead of
                // Parameter1, because ODBC binds markers by position.
                command.CommandText = "SELECT id FROM sqlconnector_tagged WHERE name = '#who#' AND id > ?";
                command.Parameters.Add(new OdbcParameter { ParameterName = "Parameter1" });
                var values = new ParameterValuesCollection(new List<ParameterValue> { new ParameterValue(Guid.NewGuid(), "who", "O'Brien") });

                command.CreateCommandRuntime(new List<IDataParameter> { new DbDataParameter(new OdbcParameter("Parameter1", 1)) }, values);

                // Rows 1 and 3 hold O'Brien, and id > 1 leaves only 3. This works only if the
                // quote in the value was bound and not spliced into the text.
                Assert.Equal(3, command.ExecuteScalar());
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.SQLConnector;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.ObjectModelSQLConnector
{
    // The SQL query data source puts each presentation parameter's value in place of its #name# and gathers
    // an error for each name the presentation does not hand in.
    public class SqlConnectorCommandHelperTests
    {
        [Fact]
        public void QueryTakesPresentationValues_AMissingParameterIsGatheredAsAnError()
        {
            var values = new ParameterValuesCollection(new List<ParameterValue> { new ParameterValue(Guid.NewGuid(), "a", 7) });
            IList<string> errors = new List<string>();

            Assert.Equal(new[] { "a" }, "SELECT * FROM t WHERE x = #a#".GetParametersFromQuery().ToArray());
            Assert.Equal("SELECT * FROM t WHERE x = 7", "SELECT * FROM t WHERE x = #a#".GetQuery(values, ref errors));
            Assert.Empty(errors);

            Assert.Equal("SELECT #b#", "SELECT #b#".GetQuery(values, ref errors));
            Assert.Single(errors);
            Assert.Contains("b", errors[0]);
        }
    }
}

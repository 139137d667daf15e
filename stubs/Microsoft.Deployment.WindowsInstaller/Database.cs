// Stand-in for Database of the WiX DTF installer library (Microsoft.Deployment.WindowsInstaller): the
// installer package's tables, held in memory, each field as text (numbers are stored in their text form).
// OpenView answers the plain queries "select * from Table" and "select * from Table where Column=value".
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Deployment.WindowsInstaller
{
    public class Database
    {
        private static readonly Regex Query = new Regex(@"^select \* from (\w+)(?: where (\w+)=(\S+))?$", RegexOptions.IgnoreCase);

        private readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();

        // Defines a table of the package by its column names, in field order.
        public void AddTable(string name, params string[] columns)
        {
            this.tables.Add(name, new Table(columns));
        }

        public View OpenView(string sql)
        {
            Match match = Query.Match(sql);
            Table table;
            if (!match.Success || !this.tables.TryGetValue(match.Groups[1].Value, out table))
            {
                throw new ArgumentException("Bad query syntax or unknown table: " + sql);
            }
            if (!match.Groups[2].Success)
            {
                return new View(table, -1, null);
            }
            int column = Array.IndexOf(table.Columns, match.Groups[2].Value);
            if (column < 0)
            {
                throw new ArgumentException("Unknown column: " + sql);
            }
            return new View(table, column, match.Groups[3].Value);
        }

        internal class Table
        {
            public readonly string[] Columns;
            public readonly List<string[]> Rows = new List<string[]>();

            public Table(string[] columns)
            {
                this.Columns = columns;
            }
        }
    }
}

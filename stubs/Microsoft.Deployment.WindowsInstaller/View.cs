// Stand-in for View and ViewModifyMode of the WiX DTF installer library (Microsoft.Deployment.WindowsInstaller):
// a query over one table of the in-memory Database; Execute runs it, Fetch hands on the rows one by one
// (null after the last), Modify inserts a record as a row; Dispose closes the view.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ViewModifyMode
    {
        InsertTemporary
    }

    public class View : IDisposable
    {
        private readonly Database.Table table;
        private readonly int column;
        private readonly string value;
        private List<string[]> result;
        private int position;

        internal View(Database.Table table, int column, string value)
        {
            this.table = table;
            this.column = column;
            this.value = value;
        }

        public void Execute()
        {
            this.result = this.table.Rows.FindAll(row => this.column < 0 || row[this.column] == this.value);
            this.position = 0;
        }

        public Record Fetch()
        {
            if (this.result == null)
            {
                throw new InvalidOperationException("The view is not executed.");
            }
            if (this.position >= this.result.Count)
            {
                return null;
            }
            string[] row = this.result[this.position++];
            Record record = new Record(row.Length);
            for (int i = 0; i < row.Length; i++)
            {
                record[i + 1] = row[i];
            }
            return record;
        }

        // Rows inserted here live as long as the Database object, as temporary rows live for the session.
        public void Modify(ViewModifyMode mode, Record record)
        {
            string[] row = new string[this.table.Columns.Length];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = Convert.ToString(record[i + 1], CultureInfo.InvariantCulture);
            }
            this.table.Rows.Add(row);
        }

        public void Dispose()
        {
            this.result = null;
        }
    }
}

/*
 * Two serializable value types carry what a report needs: the RDL text and, for each data source,
 * its name with a schema copy of a DataTable. A DataSourceDefinition is built from a live table,
 * and a ReportInfo pairs the RDL with a collection of such definitions. Their fields are readonly
 * and only set in the constructors.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ralvatix.ObjectModel.Reports.Server
{
    [Serializable]
    internal struct DataSourceDefinition
    {
        private readonly string _dataSourceName;
        private readonly DataTable _dataTablePrototype;

        public DataSourceDefinition(string dataSourceName, DataTable dataTable)
        {
            _dataSourceName = dataSourceName;
            // Clone copies the column structure and constraints but no rows, so the prototype
            // describes the table's shape only; a null dataTable throws a NullReferenceException
            // here.
            _dataTablePrototype = dataTable.Clone();
            // The clone is set to binary remoting format, which the DataTable then uses when it is
            // serialized.
            _dataTablePrototype.RemotingFormat = SerializationFormat.Binary;
        }

        public string DataSourceName
        {
            get { return _dataSourceName; }
        }

        public DataTable DataTablePrototype
        {
            get { return _dataTablePrototype; }
        }
    }

    [Serializable]
    internal struct ReportInfo
    {
        private readonly string _rdlDefinition;
        private readonly ICollection<DataSourceDefinition> _dataSourcesNames;

        public ReportInfo(string rdlDefinition, ICollection<DataSourceDefinition> dataSourcesNames)
        {
            _rdlDefinition = rdlDefinition;
            _dataSourcesNames = dataSourcesNames;
        }

        public string RdlDefinition
        {
            get { return _rdlDefinition; }
        }

        public ICollection<DataSourceDefinition> DataSourcesNames
        {
            get { return _dataSourcesNames; }
        }
    }
}

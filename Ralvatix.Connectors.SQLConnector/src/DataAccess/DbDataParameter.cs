/*
 * Holds a detached copy of another IDataParameter's settings as plain get/set properties over
 * private fields.
 */
using System;
using System.Data;
using Ralvatix.Tools;

namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
    [Serializable()]
    public class DbDataParameter : IDataParameter
    {
        #region Initialization

        /// <summary>
        /// Copies six values from parameter at construction. For Value the object reference is
        /// copied, not the object itself. A null parameter throws NullReferenceException on the
        /// first read.
        /// </summary>
        public DbDataParameter(IDataParameter parameter)
        {
            m_dbType = parameter.DbType;
            m_direction = parameter.Direction;
            m_parameterName = parameter.ParameterName;
            m_sourceColumn = parameter.SourceColumn;
            m_sourceVersion = parameter.SourceVersion;
            m_value = parameter.Value;
        }

        #endregion

        #region IDbDataParameter Members

        public DbType DbType
        {
            get { return m_dbType; }
            set { m_dbType = value; }
        }

        public ParameterDirection Direction
        {
            get { return m_direction; }
            set { m_direction = value; }
        }

        /// <summary>
        /// Always reports true, whatever the source parameter said, and has no setter.
        /// </summary>
        public Boolean IsNullable
        {
            get { return true; }
        }

        public String ParameterName
        {
            get { return m_parameterName; }
            set { m_parameterName = value; }
        }

        public String SourceColumn
        {
            get { return m_sourceColumn; }
            set { m_sourceColumn = value; }
        }

        public DataRowVersion SourceVersion
        {
            get { return m_sourceVersion; }
            set { m_sourceVersion = value; }
        }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
        #endregion

        #region Fields
        private DbType m_dbType;
        private ParameterDirection m_direction;
        private String m_parameterName;
        private String m_sourceColumn;
        private DataRowVersion m_sourceVersion;
        private object m_value;
        #endregion
    }
}

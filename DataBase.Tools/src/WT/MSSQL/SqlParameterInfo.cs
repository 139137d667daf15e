/*
 * Holds a SQL parameter's name, its value and, if given, an explicit SqlDbType, and builds a
 * SqlParameter from them through Make. Both constructors turn an sbyte value into an Int16 before
 * storing it.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DataBase.Tools.WT.MSSQL.StorageVersion12;


namespace DataBase.Tools.WT.MSSQL
{
    public struct SqlParameterInfo
    {
        readonly string m_name;
        readonly bool m_isType;
        readonly SqlDbType m_type;
        readonly object m_value;


        public SqlParameterInfo(string name, object value)
        {
            m_name = name;
            if(value is sbyte)
            {
                value = Convert.ToInt16(value);
            }
            m_value = value;
            m_isType = false;
            // The cast of -1 fills the field in the untyped case; Make reads m_type only when
            // m_isType is true.
            m_type = (SqlDbType)(-1);
        }


        public SqlParameterInfo(string name, SqlDbType type, object value)
        {
            m_name = name;
            m_isType = true;
            m_type = type;
            if(value is sbyte)
            {
                value = Convert.ToInt16(value);
            }
            m_value = value;

        }


        public SqlParameter Make()
        {
            // With an explicit type, the parameter is built with that type and the value is
            // assigned after. Otherwise SqlParameter works out the type from the value itself.
            if (m_isType)
                return new SqlParameter(m_name, m_type) { Value = m_value };

            return new SqlParameter(m_name, m_value);
        }
    }
}

/*
 * Static helpers that map a KeeperValueType to a value table name or to a SqlDbType.
 * GetValueTableName picks the naming scheme from the keeper version string. MSSQLWT12 uses the
 * bare type name, while MSSQLWT11 and OraWT11 share a scheme with a Value prefix. An unmatched
 * version or type, including NotSupported, throws NotFoundException carrying the unmatched value's
 * text.
 */
using System;
using System.Data;
using DataBase.Tools.WT.Data;
using Ralvatix.TDS.Tools.Exceptions;

namespace DataBase.Tools.WT
{
    public sealed class WTStorageTools
    {
        ///<summary>
        /// Получить имя таблицы.
        ///</summary>
        ///<exception cref="NotFoundException"></exception>
        public static string GetValueTableName(string keeperVersion, KeeperValueType dataType)
        {
            // Equals here is ordinal and case-sensitive, so "mssqlwt12" falls through to the
            // exception. A null keeperVersion throws NullReferenceException on this line.
            if (keeperVersion.Equals("MSSQLWT12"))
            {
                return GetValueTableName12(dataType);
            }
            else if (keeperVersion.Equals("MSSQLWT11") || keeperVersion.Equals("OraWT11"))
            {
                // Oracle and MS SQL version 11 keepers share one table naming, so Float gives
                // "ValueFloat" for either.
                return GetValueTableName11(dataType);
            }
            else
            {
                throw new NotFoundException(keeperVersion);
            }
        }

        ///<exception cref="NotFoundException"></exception>
        private static string GetValueTableName12(KeeperValueType dataType)
        {
            // For example, KeeperValueType.String yields "String", while NotSupported (-1) reaches
            // the default branch and throws.
            switch (dataType)
            {
                case KeeperValueType.Int:
                    {
                        return "Int";
                    }
                case KeeperValueType.Float:
                    {
                        return "Float";
                    }
                case KeeperValueType.String:
                    {
                        return "String";
                    }
                case KeeperValueType.DateTime:
                    {
                        return "DateTime";
                    }
                default:
                    throw new NotFoundException(dataType.ToString());
            }
        }

        ///<exception cref="NotFoundException"></exception>
        private static string GetValueTableName11(KeeperValueType dataType)
        {
            switch (dataType)
            {
                case KeeperValueType.Int:
                    {
                        return "ValueInt";
                    }
                case KeeperValueType.Float:
                    {
                        return "ValueFloat";
                    }
                case KeeperValueType.String:
                    {
                        return "ValueString";
                    }
                case KeeperValueType.DateTime:
                    {
                        return "ValueDateTime";
                    }
                default:
                    throw new NotFoundException(dataType.ToString());
            }
        }

        /// <summary>
        /// Получить тип данных SQL Server.
        /// </summary>
        public static SqlDbType GetSqlDbType(KeeperValueType dataType)
        {
            // This mapping does not depend on the keeper version: the same SqlDbType is returned
            // for either table naming scheme.
            switch (dataType)
            {
                case KeeperValueType.Int:
                    {
                        return SqlDbType.Int;
                    }
                case KeeperValueType.Float:
                    {
                        return SqlDbType.Float;
                    }
                case KeeperValueType.String:
                    {
                        // Strings map to NVarChar, the Unicode variable-length SQL Server type.
                        return SqlDbType.NVarChar;
                    }
                case KeeperValueType.DateTime:
                    {
                        return SqlDbType.DateTime;
                    }
                default:
                    throw new NotFoundException(dataType.ToString());
            }
        }
    }
}

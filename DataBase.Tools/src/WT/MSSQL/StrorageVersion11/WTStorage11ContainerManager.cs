/*
 * Reuses the version-12 container manager for version-11 storage while changing two lookups.
 * Attributes are read with the version-11 SelectAttrs query. A tag ID is read from the first row
 * returned for a tag name and keeper GUID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataBase.Tools.WT.Data;
using DataBase.Tools.WT.MSSQL.StorageVersion12;
using DataBase.Tools.WT.TagMap;

namespace DataBase.Tools.WT.MSSQL.StrorageVersion11
{


    internal class WTStorage11ContainerManager : WTStorage12ContainerManager
    {
        /// <summary>
        /// Each row is read positionally: column 0 holds the ID, 1 the name, 2 the KeeperValueType
        /// code and 3 the storage type. The attribute counts as general when its name equals
        /// GeneralAttributeName, and the last flag is set only when the storage type is 1.
        /// </summary>
        internal override List<WTTagAttribute> GetAttribites(int idTag, string connectionString)
        {
            var pars = new[]
                {
                    new SqlParameterInfo("@IDTag", SqlDbType.Int, idTag)
                };

            var attributes = new List<WTTagAttribute>();
            var dbHelper = new MsSqlDbHelper();
            dbHelper.Initialize(connectionString);
            foreach (var attrs in dbHelper.ExecuteReader(SQLQueryText11.SelectAttrs, pars))
            {
                var type = (KeeperValueType) Convert.ToInt32(attrs[2]);
                var attrName = (string) attrs[1];

                var general = attrName.Equals(GeneralAttributeName);
                var storageType = Convert.ToInt32(attrs[3]);
                attributes.Add(new WTTagAttribute(Convert.ToInt32(attrs[0]), attrName, general, type, storageType == 1));
            }

            return attributes;
        }

        /// <summary>
        /// Returns -1 when the query yields no rows. Otherwise it returns the first column of the
        /// first row, so duplicate matches are resolved by row order. The catch rethrows unchanged.
        /// </summary>
        internal override int GetTagId(string connectionString, string tagName, SQLKeeperDescription storageVersion)
        {
            int idTag = -1;

            try
            {
                var mssqlHelper = new MsSqlDbHelper();
                mssqlHelper.Initialize(connectionString);
                // The keeper is matched by storageVersion.GuidKeeper as a uniqueidentifier.
                var pars = new[]
                    {
                        new SqlParameterInfo("TagName", SqlDbType.NVarChar, tagName),
                        new SqlParameterInfo("KeeperName", SqlDbType.UniqueIdentifier, storageVersion.GuidKeeper)
                    };

                var ids = mssqlHelper.ExecuteReader(SQLQueryText12.SelectIdTag, pars);

                if (ids != null && ids.Any())
                {
                    var id = ids.First();
                    idTag = Convert.ToInt32(id[0]);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return idTag;
        }
    }
}

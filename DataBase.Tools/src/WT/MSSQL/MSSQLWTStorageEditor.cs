/*
 * Inspects and edits an SQL Server store of keepers, keeper properties, tags, tag attributes and
 * points using ADO.NET commands. Each public operation opens its own connection through
 * OpenConnection, which needs ConnectionString to be set first, and most operations wrap a
 * DbException in DBQueryException. CheckDB finds the work mode by looking for the prefixed Tag
 * table and keeps it in _workMode. The update and delete methods read that field to decide whether
 * to repeat every change on the prefixed tables, so until CheckDB has found ODB they touch only
 * the plain tables. UpdateTags works out which attributes are gone and hands them to
 * DeleteAttributes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using Ralvatix.TDS.Tools.DataKeeper;
using DataBase.Tools.Exceptions;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Keeps no connection open between calls; its only state is the connection string and the
    /// detected work mode.
    /// </summary>
    internal class MSSQLWTStorageEditor : IWTStorageEditor
    {
        #region IWTStorageEditor Members

        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                // A null or empty value, or one equal to the current string, is ignored, so once a
                // string is set it can be replaced but not cleared.
                if (!string.IsNullOrEmpty(value) && !value.Equals(_connectionString))
                {
                    _connectionString = value;
                }
            }
        }

        public bool CheckDB()
        {
            //определяем режим работы
            using (SqlConnection connect = OpenConnection())
            {
                using (SqlCommand cmd = new SqlCommand(String.Empty, connect))
                {
                    // OBJECT_ID returns NULL when no object named prefix + "Tag" exists, and then
                    // no sysobjects row matches; so the count is 1 when the prefixed table exists
                    // and 0 when it does not.
                    cmd.CommandText = string.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  OBJECT_ID('{0}Tag')", SQLQueryText.ODBPrefix);

                    // This value stays in _workMode for the later calls on this instance, so
                    // CheckDB decides whether the edit methods also write the prefixed tables.
                    _workMode = ((Convert.ToInt32(cmd.ExecuteScalar()) == 1) ? KeeperWorkMode.ODB : KeeperWorkMode.Standard);
                }

            }

            // The structural check itself is done by a fresh MSSQLWTStorage given the same mode
            // and connection string. Only a DbException from that check becomes false; a failure
            // to open the connection or run the mode query above reaches the caller.
            MSSQLWTStorage db = new MSSQLWTStorage();
            db.WorkMode = _workMode;
            db.ConnectionString = ConnectionString;
            try
            {
                return db.CheckDB(false);
            }
            catch (DbException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs four COUNT queries in turn on one reused command. WorkMode reports what CheckDB
        /// last found, or Standard if CheckDB has not run.
        /// </summary>
        public WTStorageInfo GetStorageInfo()
        {
           WTStorageInfo info = new WTStorageInfo();

           using (SqlConnection connection = OpenConnection())
           {
               try
               {
                   using (SqlCommand cmd = new SqlCommand(string.Empty, connection))
                   {
                       cmd.CommandText = "SELECT COUNT(*) FROM Keeper";
                       info.KeeperCount = Convert.ToInt32(cmd.ExecuteScalar());

                       cmd.CommandText = "SELECT COUNT(*) FROM Tag";
                       info.TagCount = Convert.ToInt32(cmd.ExecuteScalar());

                       cmd.CommandText = "SELECT COUNT(*) FROM Attribute";
                       info.AttributeCount = Convert.ToInt32(cmd.ExecuteScalar());

                       cmd.CommandText = "SELECT COUNT(*) FROM Point";
                       info.PointCount = Convert.ToInt64(cmd.ExecuteScalar());

                       info.WorkMode = _workMode;
                   }
               }
               catch (DbException e)
               {
                   throw new DBQueryException(e.Message, e);
               }
           }

           return info;
        }

        /// <summary>
        /// Maps each keeper's KeeperName, read as a Guid, to its IDKeeper. Dictionary.Add throws
        /// ArgumentException on a repeated name, and the Guid cast throws InvalidCastException on a
        /// NULL; neither is a DbException, so neither is wrapped.
        /// </summary>
        public Dictionary<Guid, int> GetStorageKeeper()
        {
            Dictionary<Guid, int> keepersNames = new Dictionary<Guid, int>();

            using (SqlConnection connection = OpenConnection())
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT * FROM Keeper", connection))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataSet ds = new DataSet())
                            {
                                da.Fill(ds);

                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    keepersNames.Add((Guid)ds.Tables[0].Rows[i]["KeeperName"], Convert.ToInt32(ds.Tables[0].Rows[i]["IDKeeper"]));
                                }
                            }
                        }
                    }
                }
                catch (DbException e)
                {
                    throw new DBQueryException(e.Message, e);
                }
            }

            return keepersNames;
        }

        /// <summary>
        /// Returns the keeper's properties by name. A NULL value becomes an empty string through
        /// ToString, and a repeated property name makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, string> GetKeeperOptions(int keeperID)
        {
            Dictionary<string, string> res = new Dictionary<string, string>();

            using (SqlConnection connection = OpenConnection())
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(String.Format("SELECT * FROM KeepersProperties WHERE IDKeeper = {0}", keeperID), connection))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            using (DataSet ds = new DataSet())
                            {
                                da.Fill(ds);

                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    res.Add(ds.Tables[0].Rows[i]["PropertieName"].ToString(),
                                        ds.Tables[0].Rows[i]["PropertieValue"].ToString());
                                }
                            }
                        }
                    }
                }
                catch (DbException e)
                {
                    throw new DBQueryException(e.Message, e);
                }
            }

            return res;
        }

        /// <summary>
        /// Replaces the keeper's stored property set with the given dictionary: existing rows are
        /// deleted first, so names missing from options are gone afterwards. A null value is stored
        /// as an empty string. Database errors here are not wrapped in DBQueryException.
        /// </summary>
        public void SetKeeperOptions(int keeperID, Dictionary<string, string> options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            using (SqlConnection connection = OpenConnection())
            {
                using (SqlCommand cmd = new SqlCommand(string.Empty, connection))
                {
                    cmd.CommandText = String.Format("DELETE FROM KeepersProperties WHERE IDKeeper = {0}", keeperID);
                    cmd.ExecuteNonQuery();

                    foreach (string key in options.Keys)
                    {
                        // The command is reused for every key, so the parameters are cleared
                        // before @name and @value are added again for the current pair.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@name", key);
                        cmd.Parameters.AddWithValue("@value", options[key] ?? string.Empty);

                        cmd.CommandText = String.Format("SELECT COUNT(*) FROM KeepersProperties WHERE IDKeeper = {0} AND PropertieName = @name", keeperID);
                        // For each name the row count picks the statement: 0 leads to an INSERT,
                        // and any other count leads to an UPDATE of the value.
                        if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
                        {
                            cmd.CommandText = String.Format("INSERT INTO KeepersProperties (IDKeeper , PropertieName , PropertieValue) VALUES({0},@name,@value);", keeperID);
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            cmd.CommandText = String.Format("UPDATE KeepersProperties SET PropertieValue = @value WHERE IDKeeper = {0} AND PropertieName = @name ",
                                keeperID);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Loads the keeper's tags and then, for each tag, runs its own Attribute query on the same
        /// open connection, which means one extra round trip per tag.
        /// </summary>
        public List<KeeperTag> GetStorageTag(int keeperID)
        {
            List<KeeperTag> tags = new List<KeeperTag>();
            using (SqlConnection connection = OpenConnection())
            {
                try
                {
                    using (SqlDataAdapter tagsda = new SqlDataAdapter(String.Format("SELECT * FROM Tag WHERE IDKeeper = {0}", keeperID), connection))
                    {
                        using (DataTable tagst = new DataTable())
                        {
                            tagsda.Fill(tagst);
                            for (int i = 0; i < tagst.Rows.Count; i++)
                            {
                                KeeperTag tag = new KeeperTag();
                                tag.Code = tagst.Rows[i]["Code"].ToString();
                                tag.Name = tagst.Rows[i]["Name"].ToString();
                                tag.ID = Convert.ToInt32(tagst.Rows[i]["IDtag"]);

                                using (SqlDataAdapter attdapter = new SqlDataAdapter(String.Format("SELECT * FROM Attribute WHERE IDtag = '{0}'", tag.ID), connection))
                                {
                                    using (DataTable atttable = new DataTable())
                                    {
                                        attdapter.Fill(atttable);
                                        for (int j = 0; j < atttable.Rows.Count; j++)
                                        {
                                            KeeperTagAttribute att = new KeeperTagAttribute();
                                            // IDattr and Type are unboxed directly, so the column
                                            // types must match int and the enum's underlying type,
                                            // or an InvalidCastException is thrown; Trend goes
                                            // through Convert, which accepts any convertible
                                            // value.
                                            att.ID = (int)atttable.Rows[j]["IDattr"];
                                            att.Name = atttable.Rows[j]["Name"].ToString();
                                            att.IsTrend = Convert.ToBoolean(atttable.Rows[j]["Trend"]);
                                            // Every attribute loaded from storage is marked as
                                            // saved.
                                            att.IsSave = true;
                                            att.Type = (KeeperValueType)atttable.Rows[j]["Type"];
                                            bool temp;
                                            // The out flag from AddAttribute is discarded.
                                            tag.AddAttribute(att, out temp);
                                        }
                                    }
                                } 
                                tags.Add(tag);
                            }
                        }
                    }
                }
                catch (DbException e)
                {
                    throw new DBQueryException(e.Message, e);
                }
            }

            return tags;
        }


        /// <summary>
        /// For each tag, statements run in order from references to owners: the tag's last-point
        /// link is nulled, then its points, its attributes and finally the tag row are deleted.
        /// There is no transaction, so if a statement fails, the tags already handled stay deleted.
        /// </summary>
        public void DeleteTags(List<int> tagsID)
        {
            using (SqlConnection connection = OpenConnection())
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(String.Empty, connection))
                    {
                        for (int i = 0; i < tagsID.Count; i++)
                        {
                            cmd.CommandText = String.Format("UPDATE Tag SET IDlastpoint = NULL WHERE IDTag = {0}", tagsID[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = String.Format("DELETE FROM Point WHERE IDTag = {0}", tagsID[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = String.Format("DELETE FROM Attribute WHERE IDTag = {0}", tagsID[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = String.Format("DELETE FROM Tag WHERE IDTag = {0}", tagsID[i]);
                            cmd.ExecuteNonQuery();
                            
                            // In ODB mode the same four steps are repeated on the prefixed tables
                            // with the same tag ID.
                            if (_workMode == KeeperWorkMode.ODB)
                            {
                                cmd.CommandText = String.Format("UPDATE {0}Tag SET IDlastpoint = NULL WHERE IDTag = {1}", SQLQueryText.ODBPrefix, tagsID[i]);
                                cmd.ExecuteNonQuery();
                                cmd.CommandText = String.Format("DELETE FROM {0}Point WHERE IDTag = {1}", SQLQueryText.ODBPrefix, tagsID[i]);
                                cmd.ExecuteNonQuery();
                                cmd.CommandText = String.Format("DELETE FROM {0}Attribute WHERE IDTag = {1}", SQLQueryText.ODBPrefix, tagsID[i]);
                                cmd.ExecuteNonQuery();
                                cmd.CommandText = String.Format("DELETE FROM {0}Tag WHERE IDTag = {1}", SQLQueryText.ODBPrefix, tagsID[i]);
                                cmd.ExecuteNonQuery();
                            }

                        }
                    }
                }
                catch (DbException e)
                {
                    throw new DBQueryException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// For each tag it updates the name and code, updates every attribute the tag still lists,
        /// and gathers the stored attributes it no longer lists. Example: storage holds attributes
        /// 5, 6 and 7 and the tag lists 5 and 7, so 6 is deleted at the end. A listed attribute
        /// whose ID is not in storage matches no row, and nothing is inserted for it.
        /// </summary>
        public void UpdateTags(List<KeeperTag> tagsInfo)
        {
            List<int> attributesToDelete = new List<int>();

            using (SqlConnection connection = OpenConnection())
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(String.Empty, connection))
                    {
                        for (int i = 0; i < tagsInfo.Count; i++)
                        {
                            // The parameters are rebuilt for each tag. @attrName is added with an
                            // empty value here so the attribute loop can set it through the
                            // indexer.
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@name", tagsInfo[i].Name ?? string.Empty);
                            cmd.Parameters.AddWithValue("@code", tagsInfo[i].Code ?? string.Empty);
                            cmd.Parameters.AddWithValue("@attrName", string.Empty);

                            cmd.CommandText = String.Format("UPDATE Tag SET Name = @name, Code = @code WHERE IDTag = {0}", tagsInfo[i].ID);
                            cmd.ExecuteNonQuery();

                            if (_workMode == KeeperWorkMode.ODB)
                            {
                                cmd.CommandText = String.Format("UPDATE {0}Tag SET Name = @name, Code = @code WHERE IDTag = {1}", SQLQueryText.ODBPrefix, tagsInfo[i].ID);
                                cmd.ExecuteNonQuery();
                            }


                            List<int> attributesID = new List<int>();
                            cmd.CommandText = String.Format("SELECT IDattr FROM Attribute WHERE IDTag = {0}", tagsInfo[i].ID);

                            // The reader is disposed before the next ExecuteNonQuery on this
                            // connection, because SqlClient allows only one open reader per
                            // connection unless MARS is on.
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    attributesID.Add(reader.GetInt32(0));
                                }
                            }

                            for (int j = 0; j < tagsInfo[i].AttributesCount; j++)
                            {
                                cmd.Parameters["@attrName"].Value = tagsInfo[i][j].Name ?? string.Empty;

                                // Trend becomes 0 or 1 and Type its integer value. Example:
                                // IsTrend true, Type value 2 and ID 15 give "UPDATE Attribute SET
                                // Trend = 1, Type = 2, Name = @attrName WHERE IDattr = 15".
                                cmd.CommandText = String.Format("UPDATE Attribute SET Trend = {0}, Type = {1}, Name = @attrName WHERE IDattr = {2}", Convert.ToInt32(tagsInfo[i][j].IsTrend), Convert.ToInt32(tagsInfo[i][j].Type), tagsInfo[i][j].ID);
                                cmd.ExecuteNonQuery();

                                if (_workMode == KeeperWorkMode.ODB)
                                {
                                    cmd.CommandText = String.Format("UPDATE {0}Attribute SET Trend = {1}, Type = {2}, Name = @attrName WHERE IDattr = {3}", SQLQueryText.ODBPrefix, Convert.ToInt32(tagsInfo[i][j].IsTrend), Convert.ToInt32(tagsInfo[i][j].Type), tagsInfo[i][j].ID);
                                    cmd.ExecuteNonQuery();
                                }

                                // The handled ID is taken off the stored list, so only stored IDs
                                // the tag no longer lists stay in it; List.Remove does nothing
                                // when the ID is absent.
                                attributesID.Remove(tagsInfo[i][j].ID);
                            }

                            attributesToDelete.AddRange(attributesID);
                        }
                    }
                }
                catch (DbException e)
                {
                    throw new DBQueryException(e.Message, e);
                }
            }

            // Runs after the first connection has been disposed; DeleteAttributes opens its own.
            // With an empty list it still opens a connection but sends no statement.
            DeleteAttributes(attributesToDelete);
        }

        /// <summary>
        /// Joins the DELETE statements into one command text and sends it each time the buffer
        /// reaches 1000 characters. With five-digit IDs each plain line is a little over 40
        /// characters, so in Standard mode a batch goes out about every 23 IDs, and about half as
        /// often in ODB mode, where each ID adds two lines.
        /// </summary>
        public void DeleteAttributes(List<int> attributesID)
        {
            using (SqlConnection connection = OpenConnection())
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(String.Empty, connection))
                    {
                        StringBuilder request = new StringBuilder();
                        for (int i = 0; i < attributesID.Count; i++)
                        {
                            request.AppendLine(String.Format("DELETE FROM Attribute WHERE IDattr = {0}", attributesID[i]));
                            if (_workMode == KeeperWorkMode.ODB)
                            {
                                request.AppendLine(String.Format("DELETE FROM {0}Attribute WHERE IDattr = {1}", SQLQueryText.ODBPrefix, attributesID[i]));
                            }

                            if (request.Length >= 1000)
                            {
                                cmd.CommandText = request.ToString();
                                cmd.ExecuteNonQuery();
                                // The buffer is emptied after each send so those statements are
                                // not sent again with the next batch.
                                request.Remove(0, request.Length);
                            }
                        }

                        // Sends the last batch, which is under the threshold; an empty list leaves
                        // the buffer empty and sends nothing.
                        if (request.Length > 0)
                        {
                            cmd.CommandText = request.ToString();
                            cmd.ExecuteNonQuery();
                        }

                    }
                }
                catch (DbException e)
                {
                    throw new DBQueryException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Uses the same batching as DeleteAttributes but removes only point history: each tag's
        /// last-point link is nulled before its Point rows are deleted, and the tag and attribute
        /// rows stay.
        /// </summary>
        public void DeleteAllPoint(List<int> tagID)
        {
            using (SqlConnection connection = OpenConnection())
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(String.Empty, connection))
                    {
                        StringBuilder request = new StringBuilder();
                        for (int i = 0; i < tagID.Count; i++)
                        {
                            request.AppendLine(String.Format("UPDATE Tag SET IDlastpoint = NULL WHERE IDTag = {0}", tagID[i]));
                            request.AppendLine(String.Format("DELETE FROM Point WHERE IDTag = {0}", tagID[i]));
                            if (_workMode == KeeperWorkMode.ODB)
                            {
                                request.AppendLine(String.Format("UPDATE {0}Tag SET IDlastpoint = NULL WHERE IDTag = {1}", SQLQueryText.ODBPrefix, tagID[i]));
                                request.AppendLine(String.Format("DELETE FROM {0}Point WHERE IDTag = {1}", SQLQueryText.ODBPrefix, tagID[i]));
                            }

                            if (request.Length >= 1000)
                            {
                                cmd.CommandText = request.ToString();
                                cmd.ExecuteNonQuery();
                                request.Remove(0, request.Length);
                            }
                        }

                        if (request.Length > 0)
                        {
                            cmd.CommandText = request.ToString();
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (DbException e)
                {
                    throw new DBQueryException(e.Message, e);
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns an already opened connection that the caller owns and disposes through its using
        /// block. An empty ConnectionString raises ArgumentException before any connection is made,
        /// and a DbException from Open is wrapped in DBConnectionErrorException.
        /// </summary>
        private SqlConnection OpenConnection()
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                throw new ArgumentException("ConnectionString");
            }

            SqlConnection connection = new SqlConnection(ConnectionString);
            try
            {
                connection.Open();
            }
            catch (DbException e)
            {
                throw new DBConnectionErrorException(e.Message, e);
            }

            return connection;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Starts empty, so OpenConnection throws until the property is given a value.
        /// </summary>
        private string _connectionString = string.Empty;
        /// <summary>
        /// Stays Standard until CheckDB finds the prefixed Tag table.
        /// </summary>
        private KeeperWorkMode _workMode = Ralvatix.TDS.Tools.DataKeeper.KeeperWorkMode.Standard;
        #endregion
    }
}

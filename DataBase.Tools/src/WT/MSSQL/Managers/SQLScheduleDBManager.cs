/*
 * Reads and writes schedule records in the SQL Server tables Schedule, ProjectSchedule and
 * Project. Each public interface method passes a delegate to the inherited InitConnection, which
 * hands it a DBManager. The delegate calls a same-named overload that does the work with that
 * manager's command, data adapter, command builder and data set, and stores the result in a
 * captured local. The local's starting value (0, true, an empty list or null) is what the caller
 * gets back if the delegate never assigns it. Schedules are linked to projects by ProjectSchedule
 * rows that pair a ScheduleID with an IDproject.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using Ralvatix.ControlService.DBSettingsInterfaces;
using Ralvatix.ControlService;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.Schedule;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    /// <summary>
    /// The DBManager overloads reuse one _sqlCommand and one _dataSet for several statements, so
    /// each step resets CommandText, and where needed the parameters, before running.
    /// </summary>
    class SQLScheduleDBManager : SQLCommonDBManager, IScheduleDBManager
    {
        #region IScheduleDBManager Members

        public int AddSchedule(string scheduleName)
        {
            // Stays 0 unless the delegate runs and the insert returns an identity value.
            int scheduleID = 0;

            InitConnection(
            delegate(DBManager dbComp)
            {
                scheduleID = AddSchedule(scheduleName, dbComp);
            }
            );

            return scheduleID;
        }

        public void SetScheduleInfo(ScheduleInfo scheduleInfo, string[] projectName)
        {
            InitConnection(
            delegate(DBManager dbComp)
            {
                SetScheduleInfo(scheduleInfo, projectName, dbComp);
            }
            );
        }

        public void SetScheduleInfo(ScheduleInfo scheduleInfo)
        {
            InitConnection(
            delegate(DBManager dbComp)
            {
                SetScheduleInfo(scheduleInfo, dbComp);
            }
            );
        }

        public void GetScheduleInfo(int ID, out ScheduleInfo scheduleInfo, out string[] projectName)
        {
            // An out parameter cannot be used inside an anonymous method, so the results go into
            // these locals and are copied to the out parameters after InitConnection returns.
            ScheduleInfo tmpInfo = null;
            string[] tmpProject = null;
            InitConnection(
            delegate(DBManager dbComp)
            {
                GetScheduleInfo(ID, out tmpInfo, out tmpProject, dbComp);
            }
            );

            scheduleInfo = tmpInfo;
            projectName = tmpProject;
        }

        public void RemoveSchedule(int ID)
        {
            InitConnection(
            delegate(DBManager dbComp)
            {
                RemoveSchedule(ID, dbComp);
            }
            );
        }

        public bool IsUniqueName(string newName)
        {
            // Starts as true, so a name is reported unique if the delegate never runs.
            bool isUnique = true;
            InitConnection(
            delegate(DBManager dbComp)
            {
                isUnique = IsUniqueName(newName, dbComp);
            }
            );

            return isUnique;
        }

        public void ChangeEnable(int scheduleID, bool newStatus)
        {
            InitConnection(
            delegate(DBManager dbComp)
            {
                ChangeEnable(scheduleID, newStatus, dbComp);
            }       
            );
        }

        public void ChangeStarted(int scheduleID, bool isStarted)
        {
            InitConnection(
            delegate(DBManager dbComp)
            {
                ChangeStarted(scheduleID, isStarted, dbComp);
            }
            );
        }

        public List<ScheduleInfo> GetScheduleList()
        {
            // Replaced by the list built inside the delegate; the empty list is returned only if
            // the delegate does not run.
            List<ScheduleInfo> scheduleList = new List<ScheduleInfo>();

            InitConnection(
            delegate(DBManager dbComp)
            {
                scheduleList = GetScheduleList(dbComp);
            }
            );

            return scheduleList;
        }

        public List<string> GetScheduleProjects(int ID)
        {
            List<string> projectList = new List<string>();
            InitConnection(
            delegate(DBManager dbComp)
            {
                projectList = GetScheduleProjects(ID, dbComp);
            }
            );

            return projectList;
        }

        public List<String> GetScheduleSystemProject(int ID)
        {
            List<string> projectList = new List<string>();
            InitConnection(
            delegate(DBManager dbComp)
            {
                projectList = GetScheduleSystemProject(ID, dbComp);
            }
            );

            return projectList;
        }

        public List<string> GetAllProjectList()
        {
            List<string> projectList = new List<string>();
            InitConnection(
            delegate(DBManager dbComp)
            {
                projectList = GetAllProjectList(dbComp);
            }
            );

            return projectList;
        }

        #endregion

        #region Private members

        #region AddSchedule

        /// <summary>
        /// Inserts one Schedule row through the data adapter and command builder, then reads back
        /// the database-assigned ID.
        /// </summary>
        private int AddSchedule(string scheduleName, DBManager dbManager)
        {
            // Every column except ID takes whatever value the ScheduleInfo constructor gives for a
            // schedule with this name.
            ScheduleInfo tmpInfo = new ScheduleInfo(scheduleName);

            dbManager._sqlCommand.CommandText =
                 "SELECT * FROM Schedule;";

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlCmdBuilder.DataAdapter = dbManager._sqlDataAdapter;

            // Loads only the column layout of Schedule, with no rows, so NewRow below produces a
            // row with the table's columns and types.
            dbManager._sqlDataAdapter.FillSchema(dbManager._dataSet, SchemaType.Source);

            // ID is not set here; the database supplies it on insert, and it is read back
            // afterwards.
            DataRow tmpRow = dbManager._dataSet.Tables[0].NewRow();

            tmpRow["Name"] = tmpInfo.Name;
            tmpRow["Enable"] = tmpInfo.Enable;
            tmpRow["Started"] = tmpInfo.Started;
            tmpRow["AutoStart"] = tmpInfo.AutoStart;
            tmpRow["AutoStop"] = tmpInfo.AutoStop;
            tmpRow["Repeat"] = tmpInfo.Repeat;
            tmpRow["StartDateTime"] = tmpInfo.StartDateTime;
            tmpRow["StopDateTime"] = tmpInfo.StopDateTime;

            dbManager._dataSet.Tables[0].Rows.Add(tmpRow);

            // The command builder attached to the adapter generates the INSERT for the one added
            // row when Update runs.
            dbManager._sqlDataAdapter.Update(dbManager._dataSet);

            dbManager._sqlCommand.CommandText = "SELECT @@IDENTITY;";

            // The new schedule's ID is the last identity value generated on this connection by the
            // insert above, so inserts made through other connections do not affect it.
            int ID = Convert.ToInt32(dbManager._sqlCommand.ExecuteScalar());

            return ID;
        }

        #endregion

        /// <summary>
        /// Writes the schedule's fields and then replaces all of its project links with links to
        /// the given project names.
        /// </summary>
        private void SetScheduleInfo(ScheduleInfo scheduleInfo, string[] projectName, DBManager dbManager)
        {

            dbManager._sqlCommand.CommandText = String.Format("SELECT * FROM Schedule WHERE ID = '{0}';",scheduleInfo.ID);;

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlCmdBuilder.DataAdapter = dbManager._sqlDataAdapter;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            // A missing ID gives zero rows, so no field is changed and Update sends nothing for
            // Schedule, but the link rewrite below still runs for that ID.
            if (dbManager._dataSet.Tables[0].Rows.Count == 1)
            {
                dbManager._dataSet.Tables[0].Rows[0]["Name"] = scheduleInfo.Name;
                dbManager._dataSet.Tables[0].Rows[0]["Enable"] = scheduleInfo.Enable;
                dbManager._dataSet.Tables[0].Rows[0]["Started"] = scheduleInfo.Started;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStart"] = scheduleInfo.AutoStart;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStop"] = scheduleInfo.AutoStop;
                dbManager._dataSet.Tables[0].Rows[0]["Repeat"] = scheduleInfo.Repeat;
                dbManager._dataSet.Tables[0].Rows[0]["StartDateTime"] = scheduleInfo.StartDateTime;
                dbManager._dataSet.Tables[0].Rows[0]["StopDateTime"] = scheduleInfo.StopDateTime;
            }

            // The command builder derives the UPDATE statement from the SELECT above.
            dbManager._sqlDataAdapter.Update(dbManager._dataSet);

            // All existing links for this schedule are removed first, so after the loop the links
            // are exactly the names that were matched.
            dbManager._sqlCommand.CommandText = String.Format("DELETE FROM ProjectSchedule WHERE ScheduleID = '{0}'", scheduleInfo.ID);

            dbManager._sqlCommand.ExecuteNonQuery();

            // Example: for names {"A", "B"}, where "A" matches one Project row and "B" matches
            // none, one ProjectSchedule row linking this schedule to A's ID is inserted.
            for (int i = 0; i < projectName.Length; i++)
            {
                // Removes the previous iteration's @UserName before it is added again.
                dbManager._sqlCommand.Parameters.Clear();
                // A null name is looked up as the empty string.
                dbManager._sqlCommand.Parameters.AddWithValue("@UserName", projectName[i] ?? String.Empty);
                dbManager._sqlCommand.CommandText =
                    "SELECT COUNT(ID) FROM Project WHERE UserName = @UserName;";
                int tmpCount = Convert.ToInt32(dbManager._sqlCommand.ExecuteScalar());
                // A name matching no project, or more than one, is skipped and gets no link.
                if(tmpCount == 1)
                {
                    dbManager._sqlCommand.CommandText = "SELECT ID FROM Project WHERE UserName = @UserName;";
                    int tmpProjectID = (int)dbManager._sqlCommand.ExecuteScalar();
                    // The INSERT is built as plain text and needs no parameters.
                    dbManager._sqlCommand.Parameters.Clear();

                    dbManager._sqlCommand.CommandText =
                        String.Format(@"INSERT INTO ProjectSchedule(ScheduleID , IDProject) VALUES({0},{1});", scheduleInfo.ID, tmpProjectID);
                    dbManager._sqlCommand.ExecuteNonQuery();
                }
                dbManager._sqlCommand.Parameters.Clear();
            }

        }
        /// <summary>
        /// Same field update as the overload above, without changing any ProjectSchedule links.
        /// </summary>
        private void SetScheduleInfo(ScheduleInfo scheduleInfo, DBManager dbManager)
        {
            dbManager._sqlCommand.CommandText = String.Format("SELECT * FROM Schedule WHERE ID = '{0}';", scheduleInfo.ID); ;

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlCmdBuilder.DataAdapter = dbManager._sqlDataAdapter;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            if (dbManager._dataSet.Tables[0].Rows.Count == 1)
            {
                dbManager._dataSet.Tables[0].Rows[0]["Name"] = scheduleInfo.Name;
                dbManager._dataSet.Tables[0].Rows[0]["Enable"] = scheduleInfo.Enable;
                dbManager._dataSet.Tables[0].Rows[0]["Started"] = scheduleInfo.Started;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStart"] = scheduleInfo.AutoStart;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStop"] = scheduleInfo.AutoStop;
                dbManager._dataSet.Tables[0].Rows[0]["Repeat"] = scheduleInfo.Repeat;
                dbManager._dataSet.Tables[0].Rows[0]["StartDateTime"] = scheduleInfo.StartDateTime;
                dbManager._dataSet.Tables[0].Rows[0]["StopDateTime"] = scheduleInfo.StopDateTime;
            }

            dbManager._sqlDataAdapter.Update(dbManager._dataSet);
        }

        /// <summary>
        /// Fills a ScheduleInfo from the Schedule row with this ID, then collects the UserName of
        /// every project linked to it.
        /// </summary>
        private void GetScheduleInfo(int ID, out ScheduleInfo scheduleInfo, out string[] projectName, DBManager dbManager)
        {
            scheduleInfo = new ScheduleInfo();

            dbManager._sqlCommand.CommandText = String.Format("SELECT * FROM Schedule WHERE ID = {0};", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            // With no matching row, Rows[0] throws, so the ID must exist; each cast also needs a
            // non-null value in its column.
            scheduleInfo.ID = (int)dbManager._dataSet.Tables[0].Rows[0]["ID"];
            scheduleInfo.Name = (string)dbManager._dataSet.Tables[0].Rows[0]["Name"];
            scheduleInfo.Enable = (bool)dbManager._dataSet.Tables[0].Rows[0]["Enable"];
            scheduleInfo.Started = (bool)dbManager._dataSet.Tables[0].Rows[0]["Started"];
            scheduleInfo.AutoStart = (bool)dbManager._dataSet.Tables[0].Rows[0]["AutoStart"];
            scheduleInfo.AutoStop = (bool)dbManager._dataSet.Tables[0].Rows[0]["AutoStop"];
            scheduleInfo.Repeat = (bool)dbManager._dataSet.Tables[0].Rows[0]["Repeat"];
            scheduleInfo.StartDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[0]["StartDateTime"];
            scheduleInfo.StopDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[0]["StopDateTime"];

            // Clears the Schedule rows so that the next Fill leaves only ProjectSchedule rows in
            // Tables[0] for the count and loop below.
            dbManager._dataSet.Clear();

            dbManager._sqlCommand.CommandText = String.Format("SELECT * FROM ProjectSchedule WHERE ScheduleID = '{0}';", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            // The array has one slot per link row, in the order the rows were returned.
            projectName = new string[dbManager._dataSet.Tables[0].Rows.Count];

            for (int i = 0 ; i < dbManager._dataSet.Tables[0].Rows.Count ; i++)
            {
                // One extra query per link row resolves its IDproject to the project's UserName.
                dbManager._sqlCommand.CommandText = String.Format("SELECT UserName FROM Project WHERE ID = {0};",dbManager._dataSet.Tables[0].Rows[i]["IDproject"]);
                projectName[i] = (string)dbManager._sqlCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Deletes only the Schedule row; this method issues no statement against ProjectSchedule.
        /// </summary>
        private void RemoveSchedule(int ID, DBManager dbManager)
        {
            dbManager._sqlCommand.CommandText = String.Format("DELETE FROM Schedule WHERE ID = '{0}'", ID);

            dbManager._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns every schedule sorted by name, one ScheduleInfo per row, mapped with the same
        /// casts as GetScheduleInfo.
        /// </summary>
        private List<ScheduleInfo> GetScheduleList(DBManager dbManager)
        {
            List<ScheduleInfo> scheduleList = new List<ScheduleInfo>();
            dbManager._sqlCommand.CommandText = "SELECT * FROM Schedule ORDER BY Name;";

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            for(int i = 0 ; i < dbManager._dataSet.Tables[0].Rows.Count ; i++)
            {
                ScheduleInfo tmpInfo = new ScheduleInfo();
                tmpInfo.ID = (int)dbManager._dataSet.Tables[0].Rows[i]["ID"];
                tmpInfo.Name = (string)dbManager._dataSet.Tables[0].Rows[i]["Name"];
                tmpInfo.Enable = (bool)dbManager._dataSet.Tables[0].Rows[i]["Enable"];
                tmpInfo.Started = (bool)dbManager._dataSet.Tables[0].Rows[i]["Started"];
                tmpInfo.AutoStart = (bool)dbManager._dataSet.Tables[0].Rows[i]["AutoStart"];
                tmpInfo.AutoStop = (bool)dbManager._dataSet.Tables[0].Rows[i]["AutoStop"];
                tmpInfo.Repeat = (bool)dbManager._dataSet.Tables[0].Rows[i]["Repeat"];
                tmpInfo.StartDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[i]["StartDateTime"];
                tmpInfo.StopDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[i]["StopDateTime"];

                scheduleList.Add(tmpInfo); 
            }

            return scheduleList;
        }

        /// <summary>
        /// True only when no Schedule row has exactly this name; a null name is compared as the
        /// empty string.
        /// </summary>
        private bool IsUniqueName(string newName,DBManager dbManager)
        {
            dbManager._sqlCommand.Parameters.Clear();
            dbManager._sqlCommand.Parameters.AddWithValue("@Name", newName ?? String.Empty);
            dbManager._sqlCommand.CommandText = "SELECT COUNT(*) FROM Schedule WHERE Name = @Name";

            bool isUnique = (int)dbManager._sqlCommand.ExecuteScalar() == 0;
            // Clears the parameter so later statements on the shared command do not carry @Name.
            dbManager._sqlCommand.Parameters.Clear();

            return isUnique;
        }

        /// <summary>
        /// Returns each linked project's UserName; ToString throws if a link points to an ID with
        /// no Project row.
        /// </summary>
        private List<string> GetScheduleProjects(int ID, DBManager dbManager)
        {
            List<string> projectSchedule = new List<string>();
            dbManager._sqlCommand.CommandText = String.Format("SELECT * FROM ProjectSchedule WHERE ScheduleID = '{0}';", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                dbManager._sqlCommand.CommandText = String.Format("SELECT UserName FROM Project WHERE ID = {0};", dbManager._dataSet.Tables[0].Rows[i]["IDproject"]);
                projectSchedule.Add(dbManager._sqlCommand.ExecuteScalar().ToString());
            }

            return projectSchedule;
        }

        /// <summary>
        /// Returns the UserName of every Project row in the order the query returns them.
        /// </summary>
        private List<string> GetAllProjectList(DBManager dbManager)
        {
            List<string> projectList = new List<string>();
            
            dbManager._sqlCommand.CommandText = String.Format("SELECT UserName FROM Project");

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                // ToString on a database null yields the empty string, so null names appear as "".
                projectList.Add(dbManager._dataSet.Tables[0].Rows[i]["UserName"].ToString());
            }

            return projectList;
        }


        /// <summary>
        /// Sets one Schedule row's Enable column directly, without loading the row.
        /// </summary>
        public void ChangeEnable(int scheduleID, bool newStatus,DBManager dbManager)
        {
            // Convert.ToInt32 turns the bool into 1 or 0; for example true and ID 7 give "UPDATE
            // Schedule SET Enable = 1 WHERE ID = 7".
            dbManager._sqlCommand.CommandText = String.Format("UPDATE Schedule SET Enable = {0} WHERE ID = {1}", Convert.ToInt32(newStatus), scheduleID);

            dbManager._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Same as ChangeEnable, but writes the Started column.
        /// </summary>
        public void ChangeStarted(int scheduleID, bool isStarted,DBManager dbManager)
        {
            dbManager._sqlCommand.CommandText = String.Format("UPDATE Schedule SET Started = {0} WHERE ID = {1}", Convert.ToInt32(isStarted), scheduleID);

            dbManager._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Same lookup as GetScheduleProjects, but returns each linked project's Name column
        /// instead of its UserName.
        /// </summary>
        private List<string> GetScheduleSystemProject(int ID, DBManager dbManager)
        {
            List<string> projectSchedule = new List<string>();
            dbManager._sqlCommand.CommandText = String.Format("SELECT * FROM ProjectSchedule WHERE ScheduleID = '{0}';", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;

            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                dbManager._sqlCommand.CommandText = String.Format("SELECT Name FROM Project WHERE ID = {0};", dbManager._dataSet.Tables[0].Rows[i]["IDproject"]);
                projectSchedule.Add(dbManager._sqlCommand.ExecuteScalar().ToString());
            }

            return projectSchedule;
        }

        #endregion
    }
}

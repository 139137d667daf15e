/*
 * Reads and writes rows of the Project table for the IProjectDBManager interface, and removes a
 * project's ComponentLink rows when the project is deleted. Each public method wraps a private
 * helper in an anonymous delegate and passes it to InitConnection. InitConnection supplies the
 * DBManager whose command, data adapter, command builder and DataSet do the work. Projects are
 * found by Name through an @name parameter, which each lookup helper clears and sets on the shared
 * command before use. Inserts and updates go through the DataSet and a command builder, while
 * state changes and deletes run SQL directly.
 */
using System;
using System.Data;

using Ralvatix.TDS.Tools;
using Ralvatix.ControlService.DBSettingsInterfaces;

namespace DataBase.Tools.WT.MSSQL.Managers
{
    internal class SQLProjectManagerDBManager : SQLCommonDBManager, IProjectDBManager
    {
        #region Реализация интерфейса

        /// <summary>
        /// Inserts the project as given, including its ID, which is not generated here. The local
        /// copy exists because a ref parameter cannot be captured by the anonymous method; nothing
        /// is written back.
        /// </summary>
        public void AddProject(ref SProjectInfoFull sProject)
        {
            SProjectInfoFull sTmpProject = sProject;
            
            InitConnection(delegate(DBManager dbComp)
            {
                AddProject(ref sTmpProject, dbComp);
            });
        }

        public void EnumProjects(out SProjectInfoFull[] pProjectNames)
        {
            // The initial value is needed for definite assignment, because an assignment inside
            // the delegate does not count for the later read.
            SProjectInfoFull[] tmpProjectNames = new SProjectInfoFull[0];

            InitConnection(delegate(DBManager dbComp)
            {
                EnumProjects(out tmpProjectNames, dbComp);
            });

            pProjectNames = tmpProjectNames;
        }
        
        /// <summary>
        /// Both a null and an empty name throw ArgumentNullException.
        /// </summary>
        public void DeleteProject(String sProjectName)
        {
            if (sProjectName == null || sProjectName.Length == 0)
            {
                throw new ArgumentNullException("sProjectName");
            }

            InitConnection(delegate(DBManager dbComp)
            {
                DeleteProject(sProjectName, dbComp);
            });
        }
        
        /// <summary>
        /// Name selects the row and is not changed; every other field is overwritten from vInfo.
        /// </summary>
        public void UpdateProject(ref SProjectInfoFull vInfo)
        {
            SProjectInfoFull tmpInfo = vInfo;
            InitConnection(delegate(DBManager dbComp)
            {
                UpdateProject(ref tmpInfo, dbComp);
            });
        }
        
        /// <summary>
        /// Throws NotFoundException from the helper unless exactly one project has this name.
        /// </summary>
        public SProjectInfoFull GetProjectInfo(String sProjectName)
        {
            SProjectInfoFull fullInfo = new SProjectInfoFull();
            
            InitConnection(delegate(DBManager dbComp)
            {
                fullInfo = GetProjectInfo(sProjectName, dbComp);
            });

            return fullInfo;
        }

        /// <summary>
        /// Returns one name per row in query order; an empty table gives an empty array.
        /// </summary>
        public String[] GetAllProjectName()
        {
            String[] allProjectName = null;

            InitConnection(delegate(DBManager dbComp)
            {
                allProjectName = GetAllProjectName(dbComp);
            });

            return allProjectName;
        }

        public String[] GetAllProjectUserName()
        {
            String[] allProjectName = null;

            InitConnection(delegate(DBManager dbComp)
            {
                allProjectName = GetAllProjectUserName(dbComp);
            });

            return allProjectName;
        }

        /// <summary>
        /// Does nothing when zero, or more than one, project has the name. newProjectState is
        /// written as given, without checking it against ProjectState.
        /// </summary>
        public void SetProjectState(String sProjectName, int newProjectState)
        {
            InitConnection(delegate(DBManager dbComp)
            {
                SetProjectState(sProjectName, newProjectState, dbComp);
            });
        }

        /// <summary>
        /// Returns String.Empty unless exactly one project has this name.
        /// </summary>
        public String GetProjectUserName(String sProjectName)
        {
            String projectUserName = String.Empty;

            InitConnection(delegate(DBManager dbComp)
            {
                projectUserName = GetProjectUserName(sProjectName, dbComp);
            });

            return projectUserName;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads only the Project schema so NewRow has its columns. Update then runs the INSERT
        /// that the command builder derives from SELECT * FROM Project.
        /// </summary>
        private void AddProject(ref SProjectInfoFull sProject, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
            DataRow newRow = dbComp._dataSet.Tables[0].NewRow();
            newRow["ID"] = sProject.ID;
            newRow["Name"] = sProject.Name;
            newRow["UserName"] = sProject.UserName;
            newRow["Description"] = sProject.sDescription;
            newRow["IPCPortName"] = sProject.sIPCPortName;
            newRow["TCPIPPortName"] = sProject.sTCPIPPortName;
            newRow["HTTPPortName"] = sProject.sHTTPPortName;
            // State is stored as its integer value and read back through Enum.Parse.
            newRow["State"] = (int)sProject.State;
            newRow["IconFileName"] = sProject.sIconFileName;
            newRow["IsAutoExitSupport"] = sProject.isAutoExitSupport;
            newRow["IsUserTCPAccess"] = sProject.IsUserTCPAccess;
            newRow["IsUserHTTPAccess"] = sProject.IsUserHTTPAccess;
            newRow["TCPPort"] = sProject.TCPPort;
            newRow["HTTPPort"] = sProject.HTTPPort;
            dbComp._dataSet.Tables[0].Rows.Add(newRow);
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }

        /// <summary>
        /// Reads every project and maps each row into SProjectInfoFull, field by field as
        /// GetProjectInfo does.
        /// </summary>
        private void EnumProjects(out SProjectInfoFull[] pProjectNames, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            pProjectNames = new SProjectInfoFull[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                DataRow row = dbComp._dataSet.Tables[0].Rows[i];
                SProjectInfoFull projectInfo = new SProjectInfoFull((String)row["Name"], (String)row["UserName"]);
                projectInfo.ID = (int)row["ID"];
                projectInfo.sDescription = (string)row["Description"];
                projectInfo.sIPCPortName = (string)row["IPCPortName"];
                projectInfo.sTCPIPPortName = (string)row["TCPIPPortName"];
                projectInfo.sHTTPPortName = (string)row["HTTPPortName"];
                // Enum.Parse on the numeric text yields the ProjectState with that value; for
                // example, 2 gives the member whose value is 2. A number with no named member
                // still parses.
                projectInfo.State = (ProjectState)Enum.Parse(typeof(ProjectState), ((int)(row["State"])).ToString());
                projectInfo.sIconFileName = (string)row["IconFileName"];
                projectInfo.isAutoExitSupport = (bool)row["IsAutoExitSupport"];
                projectInfo.IsUserTCPAccess = (bool)row["IsUserTCPAccess"];
                projectInfo.IsUserHTTPAccess = (bool)row["IsUserHTTPAccess"];
                projectInfo.TCPPort = (int)row["TCPPort"];
                projectInfo.HTTPPort = (int)row["HTTPPort"];
                pProjectNames[i] = projectInfo;
            }
        }

        /// <summary>
        /// Removes component links first, then the project row. The join finds the GUID of every
        /// InstanceOfComponent whose IDproject is this project's ID.
        /// </summary>
        private void DeleteProject(String sProjectName, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@name", sProjectName);
            dbComp._sqlCommand.CommandText = "SELECT InstanceOfComponent.GUID FROM InstanceOfComponent JOIN Project ON Project.ID = InstanceOfComponent.IDproject WHERE Project.Name = @name";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            // Each GUID is removed from both link ends, as input or output, before the project row
            // goes.
            if (dbComp._dataSet.Tables.Count > 0)
            {
                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    // The GUID is written into the text as a quoted literal. The rows were filled
                    // once before the loop, so changing CommandText does not affect the iteration.
                    dbComp._sqlCommand.CommandText = String.Format("DELETE FROM ComponentLink WHERE GUIDcompinput = '{0}' OR GUIDcompoutput = '{0}';", dbComp._dataSet.Tables[0].Rows[i][0]);
                    dbComp._sqlCommand.ExecuteNonQuery();
                }
            }
            // The @name parameter added at the start is still on the command, so this delete
            // reuses it.
            dbComp._sqlCommand.CommandText = "DELETE FROM Project WHERE Name = @name;";
            dbComp._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Requires exactly one matching row; zero or duplicates throw NotFoundException before
        /// anything is written.
        /// </summary>
        private void UpdateProject(ref SProjectInfoFull vInfo, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@name", vInfo.Name);
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project WHERE Name = @name;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow newRow = dbComp._dataSet.Tables[0].Rows[0];
                newRow["UserName"] = vInfo.UserName;
                newRow["Description"] = vInfo.sDescription;
                newRow["IPCPortName"] = vInfo.sIPCPortName;
                newRow["TCPIPPortName"] = vInfo.sTCPIPPortName;
                newRow["HTTPPortName"] = vInfo.sHTTPPortName;
                newRow["State"] = (int)vInfo.State;
                newRow["IconFileName"] = vInfo.sIconFileName;
                newRow["IsAutoExitSupport"] = vInfo.isAutoExitSupport;
                newRow["IsUserTCPAccess"] = vInfo.IsUserTCPAccess;
                newRow["IsUserHTTPAccess"] = vInfo.IsUserHTTPAccess;
                newRow["TCPPort"] = vInfo.TCPPort;
                newRow["HTTPPort"] = vInfo.HTTPPort;
            }
            else
            {
                throw new Ralvatix.TDS.Tools.Exceptions.NotFoundException(vInfo.Name);
            }
            // Update writes the changed row back through the UPDATE the command builder generates
            // from the select on Project.
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }

        /// <summary>
        /// Builds the result only for exactly one matching row; zero rows or duplicate names throw
        /// NotFoundException.
        /// </summary>
        private SProjectInfoFull GetProjectInfo(String sProjectName, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@name", sProjectName);
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project WHERE Name = @name;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            SProjectInfoFull projectInfo;
            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow row = dbComp._dataSet.Tables[0].Rows[0];
                projectInfo = new SProjectInfoFull((String)row["Name"], (String)row["UserName"]);
                projectInfo.ID = (int)row["ID"];
                projectInfo.sDescription = (string)row["Description"];
                projectInfo.sIPCPortName = (string)row["IPCPortName"];
                projectInfo.sTCPIPPortName = (string)row["TCPIPPortName"];
                projectInfo.sHTTPPortName = (string)row["HTTPPortName"];
                projectInfo.State = (ProjectState)Enum.Parse(typeof(ProjectState), ((int)(row["State"])).ToString());
                projectInfo.sIconFileName = (string)row["IconFileName"];
                projectInfo.isAutoExitSupport = (bool)row["IsAutoExitSupport"];
                projectInfo.IsUserTCPAccess = (bool)row["IsUserTCPAccess"];
                projectInfo.IsUserHTTPAccess = (bool)row["IsUserHTTPAccess"];
                projectInfo.TCPPort = (int)row["TCPPort"];
                projectInfo.HTTPPort = (int)row["HTTPPort"];
            }
            else
            {
                throw new Ralvatix.TDS.Tools.Exceptions.NotFoundException(sProjectName);
            }
            return projectInfo;
        }

        /// <summary>
        /// Returns the Name of each row in query order; an empty table gives an empty array.
        /// </summary>
        private string[] GetAllProjectName(DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT Name FROM Project;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            string[] allProjectName = new string[dbComp._dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                allProjectName[i] = (string)dbComp._dataSet.Tables[0].Rows[i]["Name"];
            }

            return allProjectName;
        }

        /// <summary>
        /// Same pattern as GetAllProjectName, reading the UserName column.
        /// </summary>
        private string[] GetAllProjectUserName(DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT UserName FROM Project;";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            string[] allProjectName = new string[dbComp._dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                allProjectName[i] = (string)dbComp._dataSet.Tables[0].Rows[i]["UserName"];
            }

            return allProjectName;
        }

        /// <summary>
        /// Checks that exactly one project has the name before updating; Convert.ToInt32 reads the
        /// COUNT result. newProjectState goes into the text as a number, while the name stays a
        /// parameter.
        /// </summary>
        private void SetProjectState(string sProjectName, int newProjectState, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@name", sProjectName);
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) From Project WHERE Name = @name";
            if (Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar()) == 1)
            {
                dbComp._sqlCommand.CommandText = string.Format("UPDATE Project SET State = {0} WHERE Name = @name",
                                                               newProjectState);
                dbComp._sqlCommand.ExecuteNonQuery();
            }
        }

        private string GetProjectUserName(string sProjectName, DBManager dbComp)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.AddWithValue("@name", sProjectName);
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) From Project WHERE Name = @name";
            if (Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar()) == 1)
            {
                dbComp._sqlCommand.CommandText = "SELECT UserName From Project WHERE Name = @name";
                // ToString turns a NULL UserName into an empty string, the same value returned
                // when there is no single match.
                return dbComp._sqlCommand.ExecuteScalar().ToString();
            }

            return String.Empty;
        }

        #endregion
    }
}

/*
 * Stores projects in an Oracle Project table behind the IProjectDBManager interface. Each public
 * method passes a delegate to InitConnection, inherited from the base class, which supplies a
 * DBManager. The delegate calls a private overload of the same name, and results come back through
 * captured locals. The overloads share that DBManager's command, data adapter, command builder and
 * data set. Lookups, updates and deletes match a project by Name, while AddProject picks the
 * numeric ID itself. Boolean fields are stored as 1 or 0 and the state as an integer.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using Ralvatix.ControlService.DBSettingsInterfaces;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.Exceptions;

namespace DataBase.Tools.WT.Oracle.Managers
{
    // Класс управляет хранилищем данных о Проектах в БД
    class OracleProjectDBManager : OracleCommonDBManager, IProjectDBManager
    {

        #region IProjectDBManager Members
        /**
        \brief The method adds the Project in the database storage.

        The method adds the Project and it properties.
        You don't have to set the properties of Project.
   
        \param  sProject  The SProjectInfo struct, which contain of information about Project
        */
        public void AddProject(ref SProjectInfoFull sProject)
        {
            // A copy is taken because a ref parameter cannot be used inside an anonymous method,
            // so the copy is written back afterwards to pass the assigned ID to the caller.
            SProjectInfoFull tmpProject = sProject;
            InitConnection(delegate(DBManager dbComp)
            {
                AddProject(ref tmpProject, dbComp);
            });
            sProject = tmpProject;
        }

        /**
        \brief The method enums all projects in storage.

        \param  pProjectNames   Array of projects information
        */
        public  void EnumProjects(out SProjectInfoFull[] pProjectNames)
        {
            // Starting from an empty array gives the local a definite value, since the compiler
            // does not count the assignment inside the delegate. The caller also gets an empty
            // array rather than null if the delegate never assigns it.
            SProjectInfoFull[] tmpProjectNames = new SProjectInfoFull[0];
            InitConnection(delegate(DBManager dbComp)
            {
                // The private overload fills one array element per row of the Project table.
                EnumProjects(out tmpProjectNames, dbComp);
            });
            pProjectNames = tmpProjectNames;
        }
        /**
        \brief The method removes the project from storage.

        The method removes the project by name.
   
        \param  sProjectName    The name of Project
        */
        public void DeleteProject(string sProjectName)
        {
            // An empty name is rejected like a null one, so no database work starts for a missing
            // name.
            if (sProjectName == null || sProjectName.Length == 0)
                throw new ArgumentNullException("sProjectName");
            // The private overload deletes links, then component instances, then the project row.
            // A name that matches no project deletes nothing.
            InitConnection(delegate(DBManager dbComp)
           {
               DeleteProject(sProjectName, dbComp);
           });
        }
        /**
        \brief The method updates the project properties in storage.

        The method updates the project properties by name.
   
        \param  vInfo   The SProjectInfoFull struct, which contains of information about 
        project wich should be updated
        */
        public void UpdateProject(ref SProjectInfoFull vInfo)
        {
            // The copy is needed for the same reason as in AddProject. The private overload throws
            // NotFoundException unless exactly one project has vInfo.Name.
            SProjectInfoFull tmpInfo = vInfo;
            InitConnection(delegate(DBManager dbComp)
            {
                UpdateProject(ref tmpInfo, dbComp);
            });
        }
        /**
        \brief The method gets the Project properties.

        The method gets the Project properties by its name.
   
        \param  sProjectName    The Project name
        \return SProjectInfoFull The Project information
        */
        public SProjectInfoFull GetProjectInfo(string sProjectName)
        {
            // This default value is returned only if the delegate never assigns fullInfo. When the
            // name matches zero or several rows, the private overload throws NotFoundException
            // instead.
            SProjectInfoFull fullInfo = new SProjectInfoFull();
            InitConnection(delegate(DBManager dbComp)
            {
                fullInfo = GetProjectInfo(sProjectName, dbComp);
            });
            return fullInfo;
        }

        /**
        \brief The method enums all projects in storage.

        The method enums all projects and return it as array of string
    
        \return An array of string, containing the Project names
        */
        public string[] GetAllProjectName()
        {
            // The result stays null if the delegate never runs. An empty table gives an empty
            // array, not null.
            string[] allProjectName = null;
            InitConnection(delegate(DBManager dbComp)
            {
                allProjectName = GetAllProjectName(dbComp);
            });
            
            return allProjectName;
        }
        /**
        \brief The method enums all user's name of projects in storage.

        The method enums all user's name of projects and return it as array of string
    
        \return An array of names, containing user's names
        */
        public string[] GetAllProjectUserName()
        {
            // One entry per project row, so the same user name appears once for each project it
            // owns.
            string[] allProjectName = null;
            InitConnection(delegate(DBManager dbComp)
            {
                allProjectName = GetAllProjectUserName(dbComp);
            });            
            return allProjectName;
        }

        /// <summary>
        /// The name is not validated here. A name matching no row, or more than one row, leaves the
        /// table unchanged.
        /// </summary>
        public void SetProjectState(string sProjectName, int newProjectState)
        {
            InitConnection(delegate(DBManager dbComp)
           {
               SetProjectState(sProjectName, newProjectState, dbComp);
           });
        }

        /// <summary>
        /// An empty string comes back both for an unknown name and for a project whose UserName
        /// column is null.
        /// </summary>
        public string GetProjectUserName(string sProjectName)
        {
            string projectUserName = string.Empty;
            InitConnection(delegate(DBManager dbComp)
            {
                projectUserName = GetProjectUserName(sProjectName, dbComp);
            });
            return projectUserName;
        }


        #endregion
        #region Private support methods
        /// <summary>
        /// Clears every bound parameter before adding this one, so it must be called before any
        /// extra Parameters.Add for the same statement. A null value is sent as DBNull.Value.
        /// </summary>
        private static void SetParameter(DBManager dbComp, string parameterName, object value)
        {
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.Parameters.Add(new OracleParameter(parameterName, value ?? DBNull.Value));
        }
        /// <summary>
        /// Adds the project through the data adapter rather than a hand-written INSERT. The new ID
        /// is one more than the current maximum.
        /// </summary>
        private void AddProject(ref SProjectInfoFull sProject, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT MAX(ID) FROM Project";
            // MAX over an empty table yields DBNull. That case starts numbering at 0; otherwise a
            // maximum of 7 gives a new ID of 8.
            object maxId = dbComp._sqlCommand.ExecuteScalar();
            int newId;
            if (DBNull.Value.Equals(maxId))
                newId = 0;
            else
                newId = Convert.ToInt32(maxId) + 1;
            // Written into the ref struct so the public AddProject can return the assigned ID.
            sProject.ID = newId;
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project";
            // The command builder is attached to the adapter so Update can generate the INSERT for
            // the added row.
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;

            // FillSchema loads the Project column layout without rows, so NewRow gets every column
            // named below.
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
            DataRow dataRow = dbComp._dataSet.Tables[0].NewRow();
            // заполняем поля
            dataRow["ID"] = newId;
            dataRow["Name"] = sProject.Name;
            dataRow["UserName"] = sProject.UserName;
            dataRow["Description"] = sProject.sDescription;
            dataRow["IPCPortName"] = sProject.sIPCPortName;
            dataRow["TCPIPPortName"] = sProject.sTCPIPPortName;
            dataRow["HTTPPortName"] = sProject.sHTTPPortName;
            dataRow["State"] = (int)sProject.State;
            dataRow["IconFileName"] = sProject.sIconFileName;
            // Booleans go in as 1 or 0; EnumProjects and GetProjectInfo read "1" back as true.
            dataRow["IsAutoExitSupport"] = sProject.isAutoExitSupport ? 1 : 0;
            dataRow["IsUserTCPAccess"] = sProject.IsUserTCPAccess ? 1 : 0;
            dataRow["IsUserHTTPAccess"] = sProject.IsUserHTTPAccess ? 1 : 0;
            dataRow["TCPPort"] = sProject.TCPPort;
            dataRow["HTTPPort"] = sProject.HTTPPort;

            dbComp._dataSet.Tables[0].Rows.Add(dataRow);
            // Update sends only the rows added since the fill, which here is the single new row.
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }
        /// <summary>
        /// Builds one SProjectInfoFull per row of the Project table, in the order the rows are
        /// returned.
        /// </summary>
        private void EnumProjects(out SProjectInfoFull[] pProjectNames, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            pProjectNames = new SProjectInfoFull[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                DataRow dataRow = dbComp._dataSet.Tables[0].Rows[i];
                SProjectInfoFull vInfo = new SProjectInfoFull(dataRow["Name"].ToString(), dataRow["UserName"].ToString());
                vInfo.ID = Convert.ToInt32(dataRow["ID"]);
                vInfo.sDescription = dataRow["Description"].ToString();
                vInfo.sIPCPortName = dataRow["IPCPortName"].ToString();
                vInfo.sTCPIPPortName = dataRow["TCPIPPortName"].ToString();
                vInfo.sHTTPPortName = dataRow["HTTPPortName"].ToString();
                // The column is turned into text and then into an int before the cast. For
                // example, a stored 2 becomes "2", then 2, then (ProjectState)2.
                vInfo.State = (ProjectState)Convert.ToInt32(dataRow["State"].ToString());
                vInfo.sIconFileName = dataRow["IconFileName"].ToString();
                // Any value other than "1", including a null column that gives an empty string,
                // reads as false.
                vInfo.isAutoExitSupport = dataRow["IsAutoExitSupport"].ToString().Equals("1") ? true : false;
                vInfo.IsUserTCPAccess = dataRow["IsUserTCPAccess"].ToString().Equals("1") ? true : false;
                vInfo.IsUserHTTPAccess = dataRow["IsUserHTTPAccess"].ToString().Equals("1") ? true : false;
                vInfo.TCPPort = Convert.ToInt32(dataRow["TCPPort"]);
                vInfo.HTTPPort = Convert.ToInt32(dataRow["HTTPPort"]);
                pProjectNames[i] = vInfo;
            }
        }
        /// <summary>
        /// Deletes in dependency order. Component GUIDs are found through a join on Project, so the
        /// project row must still exist when this query runs.
        /// </summary>
        private void DeleteProject(string sProjectName, DBManager dbComp)
        {
            // Сначала находим все GUIDы компонентов объектов этого проекта
            dbComp._sqlCommand.CommandText = "SELECT InstanceOfComponent.GUID FROM InstanceOfComponent " +
                "JOIN Project ON Project.ID = InstanceOfComponent.IDproject " +
                "WHERE Project.Name = :projectName";
            // The project name is bound as a parameter instead of being placed into the SQL text.
            SetParameter(dbComp, "projectName", sProjectName);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            // Удаляем связи для этих компонентов
            if (dbComp._dataSet.Tables.Count > 0)
            {
                for (int j = 0; j < dbComp._dataSet.Tables[0].Rows.Count; j++)
                {
                    dbComp._sqlCommand.CommandText = "DELETE FROM ComponentLink WHERE GUIDcompinput = :guidInput "
                            + "OR GUIDcompoutput = :guidOutput";
                    // Each component GUID is matched against both ends of a link, so links where
                    // the component is input or output are removed.
                    string componentGuid = dbComp._dataSet.Tables[0].Rows[j][0].ToString();
                    // SetParameter clears the collection first, so the second parameter is added
                    // after it on the next line.
                    SetParameter(dbComp, "guidInput", componentGuid);
                    dbComp._sqlCommand.Parameters.Add(new OracleParameter("guidOutput", componentGuid));
                    dbComp._sqlCommand.ExecuteNonQuery();
                }
            }
            // Удаление компонентов
            // Получаем ID проекта
            dbComp._sqlCommand.CommandText = "SELECT ID FROM Project WHERE Name = :projectName";
            SetParameter(dbComp, "projectName", sProjectName);
            // ExecuteScalar gives null when no row matches, and DBNull for a null ID. Either way
            // the method stops with nothing more deleted.
            object projectIdValue = dbComp._sqlCommand.ExecuteScalar();
            if (projectIdValue == null || projectIdValue.Equals(DBNull.Value))
                return;
            int projectID = Convert.ToInt32(projectIdValue);
            // Удаляем компоненты, принадлежащие проекту
            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM InstanceOfComponent WHERE IDProject = '{0}'", projectID);
            // The statement has no placeholders, so the projectName parameter left from the ID
            // lookup is removed.
            dbComp._sqlCommand.Parameters.Clear();
            dbComp._sqlCommand.ExecuteNonQuery();
            // Удаляем проект
            dbComp._sqlCommand.CommandText = "DELETE FROM Project WHERE Name = :projectName";
            SetParameter(dbComp, "projectName", sProjectName);
            dbComp._sqlCommand.ExecuteNonQuery();
        }
        /// <summary>
        /// Loads the one row matching vInfo.Name and overwrites its other columns. Name and ID
        /// themselves are not changed.
        /// </summary>
        private void UpdateProject(ref SProjectInfoFull vInfo, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project WHERE Name = :projectName";
            SetParameter(dbComp, "projectName", vInfo.Name);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            // The command builder lets Update generate the UPDATE statement for the modified row.
            dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            // Zero or several matches throw NotFoundException, and Update is then never reached.
            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow dataRow = dbComp._dataSet.Tables[0].Rows[0];
                dataRow["UserName"] = vInfo.UserName;
                dataRow["Description"] = vInfo.sDescription;
                dataRow["IPCPortName"] = vInfo.sIPCPortName;
                dataRow["TCPIPPortName"] = vInfo.sTCPIPPortName;
                dataRow["HTTPPortName"] = vInfo.sHTTPPortName;
                dataRow["State"] = (int)vInfo.State;
                dataRow["IconFileName"] = vInfo.sIconFileName;
                dataRow["IsAutoExitSupport"] = vInfo.isAutoExitSupport ? 1 : 0;
                dataRow["IsUserTCPAccess"] = vInfo.IsUserTCPAccess ? 1 : 0;
                dataRow["IsUserHTTPAccess"] = vInfo.IsUserHTTPAccess ? 1 : 0;
                dataRow["TCPPort"] = vInfo.TCPPort;
                dataRow["HTTPPort"] = vInfo.HTTPPort;

            }
            else
                throw new NotFoundException(vInfo.Name);
            dbComp._sqlDataAdapter.Update(dbComp._dataSet);
        }
        /// <summary>
        /// Reads one project by name, converting columns the same way as EnumProjects.
        /// </summary>
        private SProjectInfoFull GetProjectInfo(string sProjectName, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT * FROM Project WHERE Name = :projectName";
            SetParameter(dbComp, "projectName", sProjectName);
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            SProjectInfoFull vInfo;
            // Exactly one row is required. Both a missing name and a duplicated name throw
            // NotFoundException with the requested name.
            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow dataRow = dbComp._dataSet.Tables[0].Rows[0];
                vInfo = new SProjectInfoFull(dataRow["Name"].ToString(), dataRow["UserName"].ToString());
                vInfo.ID = Convert.ToInt32(dataRow["ID"]);
                vInfo.sDescription = dataRow["Description"].ToString();
                vInfo.sIPCPortName = dataRow["IPCPortName"].ToString();
                vInfo.sTCPIPPortName = dataRow["TCPIPPortName"].ToString();
                vInfo.sHTTPPortName = dataRow["HTTPPortName"].ToString();
                vInfo.State = (ProjectState)Convert.ToInt32(dataRow["State"].ToString());
                vInfo.sIconFileName = dataRow["IconFileName"].ToString();
                vInfo.isAutoExitSupport = dataRow["IsAutoExitSupport"].ToString().Equals("1") ? true : false;
                vInfo.IsUserTCPAccess = dataRow["IsUserTCPAccess"].ToString().Equals("1") ? true : false;
                vInfo.IsUserHTTPAccess = dataRow["IsUserHTTPAccess"].ToString().Equals("1") ? true : false;
                vInfo.TCPPort = Convert.ToInt32(dataRow["TCPPort"]);
                vInfo.HTTPPort = Convert.ToInt32(dataRow["HTTPPort"]);
            }
            else
                throw new NotFoundException(sProjectName);
            return vInfo;
        }
        /// <summary>
        /// Returns the Name column of every row, giving an empty array for an empty table.
        /// </summary>
        private string[] GetAllProjectName(DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT Name FROM Project";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            string[] projectName = new string[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                projectName[i] = dbComp._dataSet.Tables[0].Rows[i]["Name"].ToString();
            }
            return projectName;
        }
        /// <summary>
        /// Same pattern as GetAllProjectName but over the UserName column.
        /// </summary>
        string[] GetAllProjectUserName(DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT UserName FROM Project";
            dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
            string[] projectName = new string[dbComp._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
            {
                projectName[i] = dbComp._dataSet.Tables[0].Rows[i]["UserName"].ToString();
            }
            return projectName;
        }

        /// <summary>
        /// Counts matches first and updates only when exactly one project has the name. Otherwise
        /// nothing happens and no error is raised.
        /// </summary>
        void SetProjectState(string sProjectName, int newProjectState, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) From Project WHERE Name = :projectName";
            SetParameter(dbComp, "projectName", sProjectName);
            if (Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar()) == 1)
            {
                // The state integer is formatted into the statement text, while the name stays a
                // bound parameter.
                dbComp._sqlCommand.CommandText = string.Format("UPDATE Project SET State = {0} WHERE Name = :projectName",
                    newProjectState);
                // Rebinds the name for the UPDATE statement. SetParameter clears and re-adds it,
                // so the collection holds just this one parameter.
                SetParameter(dbComp, "projectName", sProjectName);

                dbComp._sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Follows the same count-then-read pattern as SetProjectState, returning an empty string
        /// when the name does not match exactly one row.
        /// </summary>
        string GetProjectUserName(string sProjectName, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = "SELECT COUNT(*) From Project WHERE Name = :projectName";
            SetParameter(dbComp, "projectName", sProjectName);
            if (Convert.ToInt32(dbComp._sqlCommand.ExecuteScalar()) == 1)
            {
                dbComp._sqlCommand.CommandText = "SELECT UserName From Project WHERE Name = :projectName";
                SetParameter(dbComp, "projectName", sProjectName);

                // A null UserName comes back as DBNull, whose ToString gives an empty string.
                return dbComp._sqlCommand.ExecuteScalar().ToString();
            }
            return string.Empty;
        }
        #endregion
    }
}

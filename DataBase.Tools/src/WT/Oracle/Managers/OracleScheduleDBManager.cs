using System;
using System.Collections.Generic;
using System.Data;
using Ralvatix.TDS.Tools.Schedule;
using Ralvatix.ControlService.DBSettingsInterfaces;
using System.Windows.Forms;

namespace DataBase.Tools.WT.Oracle.Managers
{
    /// <summary>
    /// Класс является компонентом доступа к данным в БД для Oracle, 
    /// отвечающий за обработку данных о расписаниях
    /// </summary>
    internal class OracleScheduleDBManager : OracleCommonDBManager, IScheduleDBManager
    {
        /// <summary>
        /// Добавляет в БД новую запись о расписании
        /// </summary>
        /// <param name="scheduleName">Имя расписания</param>
        /// <returns>Идентификатор нового расписания</returns>
        public int AddSchedule(string scheduleName)
        {
            int scheduleID = 0;

            this.InitConnection(delegate(DBManager dbComp)
            {
                // добавляем данные в таблицу расписаний
                scheduleID = this.AddSchedule(scheduleName, dbComp);
            });

            return scheduleID;
        }

        /// <summary>
        /// Устанавливает базовую информацию о расписании
        /// </summary>
        /// <param name="scheduleInfo">Объект базовой информации о расписании</param>
        /// <param name="projectName">Список имен проектов для данного расписания</param>
        public void SetScheduleInfo(ScheduleInfo scheduleInfo, string[] projectName)
        {
            this.InitConnection(delegate(DBManager dbComp)
            {
                this.SetScheduleInfo(scheduleInfo, projectName, dbComp);
            });
        }

        /// <summary>
        /// Устанавливает базовую информацию о расписании
        /// </summary>
        /// <param name="scheduleInfo">Объект базовой информации о расписании</param>
        public void SetScheduleInfo(ScheduleInfo scheduleInfo)
        {
            this.InitConnection(delegate(DBManager dbComp)
            {
                this.SetScheduleInfo(scheduleInfo, dbComp);
            });
        }

        /// <summary>
        /// Возвращает базовую информацию о расписании по его ID
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        /// <param name="scheduleInfo">Объект базовой информации о расписании</param>
        /// <param name="projectName">Список имен проектов для данного расписания</param>
        public void GetScheduleInfo(int ID, out ScheduleInfo scheduleInfo, out string[] projectName)
        {
            // Out parameters cannot be assigned inside an anonymous method, so the results pass
            // through locals and are copied out after the connection work ends.
            ScheduleInfo tmpInfo = null;
            string[] tmpProject = null;

            this.InitConnection(delegate(DBManager dbComp)
            {
                this.GetScheduleInfo(ID, out tmpInfo, out tmpProject, dbComp);
            });

            scheduleInfo = tmpInfo;
            projectName = tmpProject;
        }

        /// <summary>
        /// Возвращает список объектов базовой информации о расписаниях
        /// </summary>
        /// <returns>Список объектов базовой информации о расписаниях</returns>
        public List<ScheduleInfo> GetScheduleList()
        {
            // The initial empty list is returned only if the delegate does not run or assign.
            List<ScheduleInfo> scheduleList = new List<ScheduleInfo>();

            this.InitConnection(delegate(DBManager dbComp)
            {
                scheduleList = this.GetScheduleList(dbComp);
            });

            return scheduleList;
        }

        /// <summary>
        /// Возвращает список имен проектов для указанного расписания
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        /// <returns>Список имен проектов</returns>
        public List<string> GetScheduleProjects(int ID)
        {
            List<string> projectList = new List<string>();

            this.InitConnection(delegate(DBManager dbComp)
            {
                projectList = this.GetScheduleProjects(ID, dbComp);
            });

            return projectList;
        }
        /// <summary>
        /// Возвращает список системных имен проектов для указанного расписания
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        /// <returns>Список системных имен проектов</returns>
        public List<string> GetScheduleSystemProject(int ID)
        {
            List<string> projectList = new List<string>();

            this.InitConnection(delegate(DBManager dbComp)
            {
                projectList = this.GetScheduleSystemProject(ID, dbComp);
            });

            return projectList;
        }

        /// <summary>
        /// Возвращает список имен всех существующих проектов
        /// </summary>
        /// <returns>Список имен проектов</returns>
        public List<string> GetAllProjectList()
        {
            List<string> projectList = new List<string>();

            this.InitConnection(delegate(DBManager dbComp)
            {
                projectList = this.GetAllProjectList(dbComp);
            });

            return projectList;
        }

        /// <summary>
        /// Удаляет расписание по идентификатору
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        public void RemoveSchedule(int ID)
        {
            this.InitConnection(delegate(DBManager dbComp)
            {
                this.RemoveSchedule(ID, dbComp);
            });
        }

        /// <summary>
        /// Проверяет является ли это имя уникальным
        /// </summary>
        /// <param name="newName">Проверяемое имя</param>
        /// <returns>Результат проверки</returns>
        public bool IsUniqueName(string newName)
        {
            // Defaults to true, so the result is true if the delegate never assigns.
            bool isUnique = true;

            this.InitConnection(delegate(DBManager dbComp)
            {
                isUnique = this.IsUniqueName(newName, dbComp);
            });

            return isUnique;
        }

        /// <summary>
        /// Изменяет состояние разрешено/запрещено для указанного расписания
        /// </summary>
        /// <param name="scheduleID">Идентификатор расписания, который нужно изменить</param>
        /// <param name="newStatus">Флаг разрешено/запрещено</param>
        public void ChangeEnable(int scheduleID, bool newStatus)
        {
            this.InitConnection(delegate(DBManager dbComp)
            {
                this.ChangeEnable(scheduleID, newStatus, dbComp);
            });
        }

        /// <summary>
        /// Устанавливает состояние старта/остановки для указанного расписания
        /// </summary>
        /// <param name="scheduleID">Идентификатор расписания</param>
        /// <param name="isStarted">Состояние старта/остановки</param>
        public void ChangeStarted(int scheduleID, bool isStarted)
        {
            this.InitConnection(delegate(DBManager dbComp)
            {
                this.ChangeStarted(scheduleID, isStarted, dbComp);
            });
        }

        /// <summary>
        /// Добавляет в БД новую запись о расписании
        /// </summary>
        /// <param name="scheduleName">Имя расписания</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        /// <returns>Идентификатор нового расписания</returns>
        private int AddSchedule(string scheduleName, DBManager dbManager)
        {
            ScheduleInfo scheduleInfo = new ScheduleInfo(scheduleName);

            // The new id is MAX(ID)+1, or 0 when the table is empty (MAX returns DBNull). Example:
            // existing ids 0, 4, 7 give 8. Two callers running this at once can read the same
            // maximum and produce the same id.
            dbManager._sqlCommand.CommandText = "SELECT MAX(ID) FROM Schedule";
            object res = dbManager._sqlCommand.ExecuteScalar();
            int ID;
            // DBNull must be checked before Convert.ToInt32, which would throw on it.
            if (DBNull.Value.Equals(res))
            {
                ID = 0;
            }
            else
            {
                ID = Convert.ToInt32(res) + 1;
            }

            // FillSchema loads only the column layout, so the table starts empty and the single
            // added row is the only one the adapter inserts on Update; the command builder needs
            // SELECT * to generate the INSERT for every column.
            dbManager._sqlCommand.CommandText = "SELECT * FROM Schedule";

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlCmdBuilder.DataAdapter = dbManager._sqlDataAdapter;
            dbManager._sqlDataAdapter.FillSchema(dbManager._dataSet, SchemaType.Source);

            DataRow newDataRow = dbManager._dataSet.Tables[0].NewRow();

            newDataRow["ID"] = ID;
            newDataRow["Name"] = scheduleInfo.Name;
            newDataRow["Enable"] = scheduleInfo.Enable ? 1 : 0;
            newDataRow["Started"] = scheduleInfo.Started ? 1 : 0;
            newDataRow["AutoStart"] = scheduleInfo.AutoStart ? 1 : 0;
            newDataRow["AutoStop"] = scheduleInfo.AutoStop ? 1 : 0;
            newDataRow["Repeat"] = scheduleInfo.Repeat ? 1 : 0;
            newDataRow["StartDateTime"] = scheduleInfo.StartDateTime;
            newDataRow["StopDateTime"] = scheduleInfo.StopDateTime;

            dbManager._dataSet.Tables[0].Rows.Add(newDataRow);
            // Update sends the INSERT built by the command builder; the row must be added to
            // Tables[0] first or nothing is written.
            dbManager._sqlDataAdapter.Update(dbManager._dataSet);

            return ID;
        }

        /// <summary>
        /// Удаляет расписание по идентификатору
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        private void RemoveSchedule(int ID, DBManager dbManager)
        {
            // Link rows are deleted before the schedule row so no ProjectSchedule entry is left
            // pointing at a missing schedule; each statement runs on its own, so a failure on the
            // second leaves the links already removed.
            dbManager._sqlCommand.CommandText = string.Format("DELETE FROM ProjectSchedule WHERE ScheduleID = '{0}'", ID);
            dbManager._sqlCommand.ExecuteNonQuery();

            dbManager._sqlCommand.CommandText = string.Format("DELETE FROM Schedule WHERE ID = '{0}'", ID);
            dbManager._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Проверяет является ли это имя уникальным
        /// </summary>
        /// <param name="newName">Проверяемое имя</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        /// <returns>Результат проверки</returns>
        private bool IsUniqueName(string newName, DBManager dbManager)
        {
            bool isUnique = true;
            dbManager._sqlCommand.CommandText = "SELECT COUNT(*) FROM Schedule WHERE Name = :scheduleName";
            SetTextParameter(dbManager, "scheduleName", newName);
            // Comparison is by exact Name value as the database compares it; any existing match,
            // including the schedule being renamed itself, makes the name non-unique.
            if (Convert.ToInt32(dbManager._sqlCommand.ExecuteScalar()) > 0)
            {
                isUnique = false;
            }
            // Parameters are cleared so later commands on the shared _sqlCommand do not carry this
            // parameter.
            dbManager._sqlCommand.Parameters.Clear();

            return isUnique;
        }

        /// <summary>
        /// Задает единственный текстовый параметр команды
        /// </summary>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        /// <param name="parameterName">Имя параметра</param>
        /// <param name="value">Значение параметра</param>
        private static void SetTextParameter(DBManager dbManager, string parameterName, string value)
        {
            // Existing parameters are removed first so the command has exactly one; a null value
            // is sent as DBNull because ADO.NET rejects a null Value.
            dbManager._sqlCommand.Parameters.Clear();
            IDbDataParameter parameter = dbManager._sqlCommand.CreateParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = (object)value ?? DBNull.Value;
            dbManager._sqlCommand.Parameters.Add(parameter);
        }

        /// <summary>
        /// Изменяет состояние разрешено/запрещено для указанного расписания
        /// </summary>
        /// <param name="scheduleID">Идентификатор расписания, который нужно изменить</param>
        /// <param name="newStatus">Флаг разрешено/запрещено</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        private void ChangeEnable(int scheduleID, bool newStatus, DBManager dbManager)
        {
            // Flags are stored as 1/0 integers, matching how the readers compare the column text
            // with "1".
            dbManager._sqlCommand.CommandText = string.Format("UPDATE Schedule SET Enable = {0} WHERE ID = {1}", newStatus ? 1 : 0, scheduleID);
            dbManager._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Устанавливает состояние старта/остановки для указанного расписания
        /// </summary>
        /// <param name="scheduleID">Идентификатор расписания</param>
        /// <param name="isStarted">Состояние старта/остановки</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        private void ChangeStarted(int scheduleID, bool isStarted, DBManager dbManager)
        {
            dbManager._sqlCommand.CommandText = string.Format("UPDATE Schedule SET Started = {0} WHERE ID = {1}", isStarted ? 1 : 0, scheduleID);
            dbManager._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Возвращает список системных имен проектов для указанного расписания
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        /// <returns>Список имен проектов</returns>
        private List<string> GetScheduleSystemProject(int ID, DBManager dbManager)
        {
            List<string> projectList = new List<string>();

            dbManager._sqlCommand.CommandText = string.Format("SELECT * FROM ProjectSchedule WHERE ScheduleID = '{0}'", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);
            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                // Unlike the other project lookups this returns the Name column rather than
                // UserName; ExecuteScalar returns null when the project id is missing, so ToString
                // throws.
                dbManager._sqlCommand.CommandText = string.Format("SELECT Name FROM Project WHERE ID = {0}", dbManager._dataSet.Tables[0].Rows[i]["IDproject"]);
                projectList.Add(dbManager._sqlCommand.ExecuteScalar().ToString());
            }

            return projectList;
        }

        /// <summary>
        /// Возвращает список имен всех существующих проектов
        /// </summary>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        /// <returns>Список имен проектов</returns>
        private List<string> GetAllProjectList(DBManager dbManager)
        {
            List<string> projectList = new List<string>();

            // Returns UserName, the same column SetScheduleInfo uses to resolve names to ids.
            dbManager._sqlCommand.CommandText = "SELECT UserName FROM Project";

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);
            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                projectList.Add(dbManager._dataSet.Tables[0].Rows[i]["UserName"].ToString());
            }

            return projectList;
        }

        /// <summary>
        /// Возвращает список объектов базовой информации о расписаниях
        /// </summary>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        /// <returns>Список объектов базовой информации о расписаниях</returns>
        private List<ScheduleInfo> GetScheduleList(DBManager dbManager)
        {
            List<ScheduleInfo> scheduleList = new List<ScheduleInfo>();

            dbManager._sqlCommand.CommandText = "SELECT * FROM Schedule ORDER BY Name";

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);
            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                ScheduleInfo scheduleInfo = new ScheduleInfo();

                scheduleInfo.ID = Convert.ToInt32(dbManager._dataSet.Tables[0].Rows[i]["ID"]);
                scheduleInfo.Name = dbManager._dataSet.Tables[0].Rows[i]["Name"].ToString();
                // Any stored value other than "1", including NULL, reads as false.
                scheduleInfo.Enable = dbManager._dataSet.Tables[0].Rows[i]["Enable"].ToString().Equals("1") ? true : false;
                scheduleInfo.Started = dbManager._dataSet.Tables[0].Rows[i]["Started"].ToString().Equals("1") ? true : false;
                scheduleInfo.AutoStart = dbManager._dataSet.Tables[0].Rows[i]["AutoStart"].ToString().Equals("1") ? true : false;
                scheduleInfo.AutoStop = dbManager._dataSet.Tables[0].Rows[i]["AutoStop"].ToString().Equals("1") ? true : false;
                scheduleInfo.Repeat = dbManager._dataSet.Tables[0].Rows[i]["Repeat"].ToString().Equals("1") ? true : false;
                // The direct cast throws if the column is NULL or not returned as DateTime.
                scheduleInfo.StartDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[i]["StartDateTime"];
                scheduleInfo.StopDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[i]["StopDateTime"];

                scheduleList.Add(scheduleInfo);
            }

            return scheduleList;
        }

        /// <summary>
        /// Устанавливает базовую информацию о расписании
        /// </summary>
        /// <param name="scheduleInfo">Объект базовой информации о расписании</param>
        /// <param name="projectName">Список имен проектов для данного расписания</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        private void SetScheduleInfo(ScheduleInfo scheduleInfo, string[] projectName, DBManager dbManager)
        {
            // The id is quoted as a string literal here; the row is edited only if exactly one
            // record matches, otherwise Update writes nothing for the Schedule table but the
            // project links below are still rewritten.
            dbManager._sqlCommand.CommandText = string.Format("SELECT * FROM Schedule WHERE ID = '{0}'", scheduleInfo.ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            // The command builder must be bound to the adapter before Update so it can generate
            // the UPDATE statement from this SELECT.
            dbManager._sqlCmdBuilder.DataAdapter = dbManager._sqlDataAdapter;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            if (dbManager._dataSet.Tables[0].Rows.Count == 1)
            {
                dbManager._dataSet.Tables[0].Rows[0]["Name"] = scheduleInfo.Name;
                dbManager._dataSet.Tables[0].Rows[0]["Enable"] = scheduleInfo.Enable ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["Started"] = scheduleInfo.Started ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStart"] = scheduleInfo.AutoStart ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStop"] = scheduleInfo.AutoStop ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["Repeat"] = scheduleInfo.Repeat ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["StartDateTime"] = scheduleInfo.StartDateTime;
                dbManager._dataSet.Tables[0].Rows[0]["StopDateTime"] = scheduleInfo.StopDateTime;
            }

            dbManager._sqlDataAdapter.Update(dbManager._dataSet);

            // Project links are replaced wholesale: all existing rows for this schedule are
            // deleted, then one row is inserted per name that resolves; an empty projectName array
            // leaves the schedule with no projects, and a null array throws after the delete has
            // run.
            dbManager._sqlCommand.CommandText = string.Format("DELETE FROM ProjectSchedule WHERE ScheduleID = '{0}'", scheduleInfo.ID);
            dbManager._sqlCommand.ExecuteNonQuery();

            for (int i = 0; i < projectName.Length; i++)
            {
                // A name is linked only when exactly one project has that UserName; names matching
                // no project or several projects are skipped silently. Duplicate names in the
                // array insert duplicate link rows.
                dbManager._sqlCommand.CommandText = "SELECT COUNT(ID) FROM Project WHERE UserName = :projectName";
                SetTextParameter(dbManager, "projectName", projectName[i]);
                if (Convert.ToInt32(dbManager._sqlCommand.ExecuteScalar()) == 1)
                {
                    // The parameter set for the COUNT query is reused here, so this must run
                    // before Parameters.Clear.
                    dbManager._sqlCommand.CommandText = "SELECT ID FROM Project WHERE UserName = :projectName";
                    int projectID = Convert.ToInt32(dbManager._sqlCommand.ExecuteScalar());
                    dbManager._sqlCommand.Parameters.Clear();

                    dbManager._sqlCommand.CommandText = string.Format("INSERT INTO ProjectSchedule(ScheduleID , IDProject) VALUES({0},{1})", scheduleInfo.ID, projectID);
                    dbManager._sqlCommand.ExecuteNonQuery();
                }
                // Parameters are cleared on every iteration so the plain-text INSERT and the next
                // lookup start without stale parameters.
                dbManager._sqlCommand.Parameters.Clear();
            }
        }

        /// <summary>
        /// Устанавливает базовую информацию о расписании
        /// </summary>
        /// <param name="scheduleInfo">Объект базовой информации о расписании</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        private void SetScheduleInfo(ScheduleInfo scheduleInfo, DBManager dbManager)
        {
            // Same as the overload with project names, but leaves the schedule's project links
            // untouched.
            dbManager._sqlCommand.CommandText = string.Format("SELECT * FROM Schedule WHERE ID = '{0}'", scheduleInfo.ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlCmdBuilder.DataAdapter = dbManager._sqlDataAdapter;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            if (dbManager._dataSet.Tables[0].Rows.Count == 1)
            {
                dbManager._dataSet.Tables[0].Rows[0]["Name"] = scheduleInfo.Name;
                dbManager._dataSet.Tables[0].Rows[0]["Enable"] = scheduleInfo.Enable ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["Started"] = scheduleInfo.Started ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStart"] = scheduleInfo.AutoStart ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["AutoStop"] = scheduleInfo.AutoStop ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["Repeat"] = scheduleInfo.Repeat ? 1 : 0;
                dbManager._dataSet.Tables[0].Rows[0]["StartDateTime"] = scheduleInfo.StartDateTime;
                dbManager._dataSet.Tables[0].Rows[0]["StopDateTime"] = scheduleInfo.StopDateTime;
            }

            dbManager._sqlDataAdapter.Update(dbManager._dataSet);
        }

        /// <summary>
        /// Возвращает базовую информацию о расписании по его ID
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        /// <param name="scheduleInfo">Объект базовой информации о расписании</param>
        /// <param name="projectName">Список имен проектов для данного расписания</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        private void GetScheduleInfo(int ID, out ScheduleInfo scheduleInfo, out string[] projectName, DBManager dbManager)
        {
            scheduleInfo = new ScheduleInfo();

            dbManager._sqlCommand.CommandText = string.Format("SELECT * FROM Schedule WHERE ID = {0}", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            // Rows[0] is read without a count check, so an unknown id throws here.
            scheduleInfo.ID = Convert.ToInt32(dbManager._dataSet.Tables[0].Rows[0]["ID"]);
            scheduleInfo.Name = dbManager._dataSet.Tables[0].Rows[0]["Name"].ToString();
            scheduleInfo.Enable = dbManager._dataSet.Tables[0].Rows[0]["Enable"].ToString().Equals("1") ? true : false;
            scheduleInfo.Started = dbManager._dataSet.Tables[0].Rows[0]["Started"].ToString().Equals("1") ? true : false;
            scheduleInfo.AutoStart = dbManager._dataSet.Tables[0].Rows[0]["AutoStart"].ToString().Equals("1") ? true : false;
            scheduleInfo.AutoStop = dbManager._dataSet.Tables[0].Rows[0]["AutoStop"].ToString().Equals("1") ? true : false;
            scheduleInfo.Repeat = dbManager._dataSet.Tables[0].Rows[0]["Repeat"].ToString().Equals("1") ? true : false;
            scheduleInfo.StartDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[0]["StartDateTime"];
            scheduleInfo.StopDateTime = (DateTime)dbManager._dataSet.Tables[0].Rows[0]["StopDateTime"];

            // The shared DataSet is cleared before the second Fill, otherwise the link rows would
            // be appended to the schedule rows in Tables[0].
            dbManager._dataSet.Clear();

            dbManager._sqlCommand.CommandText = string.Format("SELECT * FROM ProjectSchedule WHERE ScheduleID = '{0}'", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);

            // The array is sized from the link rows, so its order follows the order the database
            // returns them.
            projectName = new string[dbManager._dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                dbManager._sqlCommand.CommandText = string.Format("SELECT UserName FROM Project WHERE ID = {0}", dbManager._dataSet.Tables[0].Rows[i]["IDproject"]);
                // A link pointing at a missing project makes ExecuteScalar return null and
                // ToString throw.
                projectName[i] = dbManager._sqlCommand.ExecuteScalar().ToString();
            }
        }

        /// <summary>
        /// Возвращает список имен проектов для указанного расписания
        /// </summary>
        /// <param name="ID">Идентификатор расписания</param>
        /// <param name="dbManager">Указатель на класс DBManager</param>
        /// <returns>Список имен проектов</returns>
        private List<string> GetScheduleProjects(int ID, DBManager dbManager)
        {
            List<string> projectList = new List<string>();

            dbManager._sqlCommand.CommandText = string.Format("SELECT * FROM ProjectSchedule WHERE ScheduleID = '{0}'", ID);

            dbManager._sqlDataAdapter.SelectCommand = dbManager._sqlCommand;
            dbManager._sqlDataAdapter.Fill(dbManager._dataSet);
            for (int i = 0; i < dbManager._dataSet.Tables[0].Rows.Count; i++)
            {
                dbManager._sqlCommand.CommandText = string.Format("SELECT UserName FROM Project WHERE ID = {0}", dbManager._dataSet.Tables[0].Rows[i]["IDproject"]);
                projectList.Add(dbManager._sqlCommand.ExecuteScalar().ToString());
            }

            return projectList;
        }
    }
}

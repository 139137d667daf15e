/*
 * Checks whether each table the program relies on exists in the SQL Server database with the
 * expected columns and .NET column types, and builds T-SQL batches that drop and recreate any
 * table that fails. CheckTables calls one per-table check after another, passing the same
 * SqlCommand and the same list to each. A check signals failure only by appending its repair
 * batch, so CheckTables compares the list's count before and after each call to choose between an
 * error message and a completion message for that table. Inside a check, the command first runs a
 * COUNT against SYSOBJECTS. The same command object is then reused by a SqlDataAdapter, with its
 * text switched to a SELECT *, so that FillSchema can read the column metadata. Nothing is
 * executed against the schema here; the caller receives the list of batches and decides when to
 * run them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DataBase.Tools.WT.MSSQL
{
    internal partial class MSSQLDBEditor : IDBEditor
    {
        #region Table Updating (New Tables)

        /// <summary>
        /// Создает таблицы, которых не существуют в БД или их формат не 
        /// соответсвует формату, для которого предназначено данное ПО.
        /// </summary>
        /// <param name="sqlCommand">Объект-обертка над запросом к БД</param>
        /// <returns>Возвращает набор запросов, которые следует выполнить,
        /// чтобы приставить к таблице соответсвующий формат</returns>
        private List<string> CheckTables(SqlCommand sqlCommand)
        {
            // Здесь храняться все запросы, которые необходимо выполнить.
            List<string> queryStrings = new List<string>();

            // Snapshot of the list size before a check runs. A check reports failure only by
            // adding to queryStrings, so a larger count afterwards means the table must be
            // rebuilt. Example: with 0 queries so far, a missing ActionPermission table makes the
            // count 1, 1 != 0, and the Error message is sent.
            int lastCount = queryStrings.Count;
            // The check overwrites the shared command's CommandText, so every later step has to
            // set its own text before executing.
            CheckTableActionPermission(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                // Only the table-level outcome is reported here; the check itself sends one
                // message per bad column. A table that does not exist at all gets only this
                // message.
                SendMessage(String.Format(Strings.TableCheckError, "ActionPermission"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                // Reached when the check added nothing, which means the table existed and every
                // checked column had the expected .NET type.
                SendMessage(String.Format(Strings.TableCheckCompete, "ActionPermission"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // The baseline is reset to the running total, which already includes any batch queued
            // for ActionPermission. This way, one table's batch is never counted against the next
            // table. Example: the count is 1 after ActionPermission; AdditionalInformation
            // matches, the count stays 1, and the Information message is sent.
            lastCount = queryStrings.Count;
            CheckTableAdditionalInformation(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                // The table name passed here fills the {0} slot of the format string and is used
                // only as message text; the check method does not receive it.
                SendMessage(String.Format(Strings.TableCheckError, "AdditionalInformation"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "AdditionalInformation"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // The order of these calls is the order of batches in the returned list, so a batch
            // for an earlier table always comes before one for a later table.
            lastCount = queryStrings.Count;
            CheckTableAdditionalProjectInfo(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "AdditionalProjectInfo"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "AdditionalProjectInfo"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // Same before/after count comparison; it stays correct only as long as each check adds
            // to the list solely when its table needs rebuilding.
            lastCount = queryStrings.Count;
            CheckTableAttributeDictionary(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "AttributeDictionary"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "AttributeDictionary"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // Component is checked before ComponentLink, so when both fail, the Component batch
            // comes first in the returned list.
            lastCount = queryStrings.Count;
            CheckTableComponent(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "Component"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "Component"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // The baseline here already includes any batches from the five earlier checks, so the
            // comparison isolates ComponentLink's own effect on the list.
            lastCount = queryStrings.Count;
            CheckTableComponentLink(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "ComponentLink"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "ComponentLink"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableComponentUI(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "ComponentUI"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "ComponentUI"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableConfigurator(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "Configurator"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "Configurator"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableCSSettings(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "CSSettings"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "CSSettings"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // DataType is checked before DataTypeAttribute, so their batches, if any, appear in
            // that order.
            lastCount = queryStrings.Count;
            CheckTableDataType(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "DataType"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "DataType"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableDataTypeAttribute(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "DataTypeAttribute"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "DataTypeAttribute"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableEditSession(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "EditSession"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "EditSession"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableEvent(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "Event"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "Event"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableHierarchy(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "Hierarchy"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "Hierarchy"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // The shared list is only ever appended to in this sequence; no step removes or
            // reorders earlier entries.
            lastCount = queryStrings.Count;
            CheckTableInstanceOfComponent(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "InstanceOfComponent"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "InstanceOfComponent"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableProject(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "Project"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "Project"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableProjectSchedule(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "ProjectSchedule"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "ProjectSchedule"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableRole(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "Role"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "Role"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableSchedule(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "Schedule"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "Schedule"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // The lowercase tbl prefix is part of both the method name and the table name passed
            // to the message.
            lastCount = queryStrings.Count;
            CheckTabletblInput(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "tblInput"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "tblInput"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTabletblOutput(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "tblOutput"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "tblOutput"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTabletblRegister(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "tblRegister"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "tblRegister"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTabletblUser(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "tblUser"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "tblUser"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            // UserRole is checked after Role and tblUser, so its batch, if one is queued, comes
            // after theirs.
            lastCount = queryStrings.Count;
            CheckTableUserRole(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "UserRole"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "UserRole"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }

            lastCount = queryStrings.Count;
            CheckTableVisualService(sqlCommand, queryStrings);
            if (queryStrings.Count != lastCount)
            {
                SendMessage(String.Format(Strings.TableCheckError, "VisualService"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
            }
            else
            {
                SendMessage(String.Format(Strings.TableCheckCompete, "VisualService"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Information);
            }


            // Returns an empty list when no check changed the count; otherwise it holds the queued
            // repair batches in call order, not yet executed.
            return queryStrings;
        }

        /// <summary>
        /// Проверяет таблицу ActionPermission на соответствие заданному формату
        /// и создает запросы, которые необходимо выполнить, чтобы пристваить таблице 
        /// соответсвующий формат.
        /// </summary>
        /// <param name="sqlCommand">Объект-обертка над запросом к БД</param>
        /// <param name="queryStrings">Набор запросов, которые необходимо выполнить,
        /// чтобы пристваить таблице соответсвующий формат</param>
        private void CheckTableActionPermission(SqlCommand sqlCommand, List<string> queryStrings)
        {
            // Starts out true. A missing table or any bad column sets it to false, and nothing
            // sets it back, so a single failure is enough to queue the rebuild.
            bool isCorrectFormat = true;
            // When no object has this name, OBJECT_ID returns NULL, and id = NULL matches no rows,
            // so COUNT(*) returns 0 rather than failing.
            sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  " +
                            "OBJECT_ID('{0}')", "ActionPermission");

            // ExecuteScalar returns the single COUNT value boxed as an object. COUNT(*) is int in
            // SQL Server, so the unboxing cast to int matches. The command must already be
            // attached to an open connection.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                // Таблица отуствует.
                isCorrectFormat = false;
            }
            else
            {
                // Таблица присутствует, проверяем ее формат.
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    // The adapter was built around this same SqlCommand object, so changing
                    // CommandText now changes what FillSchema runs. Without this assignment,
                    // FillSchema would read the schema of the COUNT result, and every column check
                    // below would fail.
                    sqlCommand.CommandText = "SELECT * FROM ActionPermission;";
                    using (DataSet dataSet = new DataSet())
                    {
                        // SchemaType.Source reads column names and types as the server reports
                        // them, without loading any rows, so the table's row count does not affect
                        // the check. The resulting table is at index 0.
                        sqlDataAdapter.FillSchema(dataSet, System.Data.SchemaType.Source);
                        // A column fails if it is absent or if its mapped .NET type differs;
                        // uniqueidentifier maps to System.Guid. Because || short-circuits, the
                        // indexer is never evaluated for a missing column. Extra columns,
                        // nullability, lengths and keys are not examined.
                        if (!dataSet.Tables[0].Columns.Contains("RoleID") ||
                            dataSet.Tables[0].Columns["RoleID"].DataType != Type.GetType("System.Guid"))
                        {
                            // The column checks are independent ifs, so every bad column gets its
                            // own message, not just the first one found.
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "RoleID"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // ActionID must also map to Guid, matching its uniqueidentifier
                        // declaration in the recreate batch below.
                        if (!dataSet.Tables[0].Columns.Contains("ActionID") ||
                            dataSet.Tables[0].Columns["ActionID"].DataType != Type.GetType("System.Guid"))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "ActionID"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // OwnerID completes the three columns that form the composite key in the
                        // recreate batch.
                        if (!dataSet.Tables[0].Columns.Contains("OwnerID") ||
                            dataSet.Tables[0].Columns["OwnerID"].DataType != Type.GetType("System.Guid"))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "OwnerID"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }
                    }
                }
            }

            // The batch is only queued; running it is up to whoever receives the list from
            // CheckTables.
            if (!isCorrectFormat)
            {
                // The batch drops the table only if a user table with this name exists, then
                // recreates it with three non-null Guid columns and a primary key over all three.
                // Running it discards any rows the old table held.
                queryStrings.Add(@"
						IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ActionPermission') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
							DROP TABLE ActionPermission

						CREATE TABLE ActionPermission (		
							RoleID uniqueidentifier NOT NULL,
							ActionID uniqueidentifier NOT NULL,
							OwnerID uniqueidentifier NOT NULL)

						ALTER TABLE ActionPermission ADD CONSTRAINT PK_ActionPermission 
						PRIMARY KEY (RoleID, ActionID, OwnerID)");
            }

        }

        /// <summary>
        /// Проверяет таблицу AdditionalInformation на соответствие заданному формату
        /// и создает запросы, которые необходимо выполнить, чтобы пристваить таблице 
        /// соответсвующий формат.
        /// </summary>
        /// <param name="sqlCommand">Объект-обертка над запросом к БД</param>
        /// <param name="queryStrings">Набор запросов, которые необходимо выполнить,
        /// чтобы пристваить таблице соответсвующий формат</param>
        private void CheckTableAdditionalInformation(SqlCommand sqlCommand, List<string> queryStrings)
        {
            // Same flag rule as in the other checks: once false, the table is queued for
            // rebuilding.
            bool isCorrectFormat = true;
            sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  " +
                            "OBJECT_ID('{0}')", "AdditionalInformation");

            // A count of 0 skips the column checks entirely, because FillSchema on a missing table
            // would fail.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                // Таблица отуствует.
                isCorrectFormat = false;
            }
            else
            {
                // Таблица присутствует, проверяем ее формат.
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    // Set after the adapter is constructed, for the same reason as in the other
                    // checks: the adapter runs whatever text the shared command holds at the
                    // moment FillSchema is called.
                    sqlCommand.CommandText = "SELECT * FROM AdditionalInformation;";
                    using (DataSet dataSet = new DataSet())
                    {
                        sqlDataAdapter.FillSchema(dataSet, System.Data.SchemaType.Source);
                        // GUIDcomp must map to Guid, matching its uniqueidentifier declaration in
                        // the recreate batch.
                        if (!dataSet.Tables[0].Columns.Contains("GUIDcomp") ||
                            dataSet.Tables[0].Columns["GUIDcomp"].DataType != Type.GetType("System.Guid"))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "GUIDcomp"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // nvarchar and ntext both map to System.String, so only the type family is
                        // compared. A column declared nvarchar(50) would still pass, even though
                        // the recreate batch uses nvarchar(255).
                        if (!dataSet.Tables[0].Columns.Contains("InfoName") ||
                            (dataSet.Tables[0].Columns["InfoName"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "InfoName"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // SavedData is declared as nullable ntext in the recreate batch, but
                        // nullability plays no part in this check.
                        if (!dataSet.Tables[0].Columns.Contains("SavedData") ||
                            (dataSet.Tables[0].Columns["SavedData"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "SavedData"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }
                    }
                }
            }

            // Reached with false either because the table is missing or because at least one of
            // the three columns failed.
            if (!isCorrectFormat)
            {
                // The composite key GUIDcomp + InfoName lets one GUIDcomp value hold several
                // entries with different InfoName values, but rejects two entries with the same
                // name.
                queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('AdditionalInformation') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE AdditionalInformation

									CREATE TABLE AdditionalInformation ( 
										GUIDcomp uniqueidentifier NOT NULL,
										InfoName nvarchar(255) NOT NULL,
										SavedData ntext
									)
			
									ALTER TABLE AdditionalInformation ADD CONSTRAINT PK_AdditionalInformation 
									PRIMARY KEY (GUIDcomp, InfoName)
								");
            }

        }

        /// <summary>
        /// Проверяет таблицу AdditionalProjectInfo на соответствие заданному формату
        /// и создает запросы, которые необходимо выполнить, чтобы пристваить таблице 
        /// соответсвующий формат.
        /// </summary>
        /// <param name="sqlCommand">Объект-обертка над запросом к БД</param>
        /// <param name="queryStrings">Набор запросов, которые необходимо выполнить,
        /// чтобы пристваить таблице соответсвующий формат</param>
        private void CheckTableAdditionalProjectInfo(SqlCommand sqlCommand, List<string> queryStrings)
        {
            // Same flag rule as in the other checks.
            bool isCorrectFormat = true;
            sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  " +
                            "OBJECT_ID('{0}')", "AdditionalProjectInfo");

            // The existence test uses the same SYSOBJECTS count as the other checks, with the
            // literal name inserted by String.Format.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                // Таблица отуствует.
                isCorrectFormat = false;
            }
            else
            {
                // Таблица присутствует, проверяем ее формат.
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    // The SELECT * text is what FillSchema uses to read the column list.
                    sqlCommand.CommandText = "SELECT * FROM AdditionalProjectInfo;";
                    using (DataSet dataSet = new DataSet())
                    {
                        sqlDataAdapter.FillSchema(dataSet, System.Data.SchemaType.Source);
                        // IDproject is compared with System.Int32, the .NET mapping of SQL int. A
                        // bigint column would map to Int64 and fail this check.
                        if (!dataSet.Tables[0].Columns.Contains("IDproject") ||
                            dataSet.Tables[0].Columns["IDproject"].DataType != Type.GetType("System.Int32"))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "IDproject"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // InfoName is checked against String, as in AdditionalInformation.
                        if (!dataSet.Tables[0].Columns.Contains("InfoName") ||
                            (dataSet.Tables[0].Columns["InfoName"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "InfoName"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // SavedData here is also checked only for its String mapping, not for its
                        // ntext declaration or nullability.
                        if (!dataSet.Tables[0].Columns.Contains("SavedData") ||
                            (dataSet.Tables[0].Columns["SavedData"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "SavedData"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }
                    }
                }
            }

            // One failed column is enough to rebuild the whole table.
            if (!isCorrectFormat)
            {
                // Same layout as the AdditionalInformation batch, except that the first key column
                // is an int project id instead of a Guid.
                queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('AdditionalProjectInfo') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE AdditionalProjectInfo

									CREATE TABLE AdditionalProjectInfo ( 
										IDproject int NOT NULL,
										InfoName nvarchar(255) NOT NULL,
										SavedData ntext
									)
			
									ALTER TABLE AdditionalProjectInfo ADD CONSTRAINT PK_AdditionalProjectInfo 
									PRIMARY KEY (IDproject, InfoName)				
								");
            }

        }

        /// <summary>
        /// Проверяет таблицу AttributeDictionary на соответствие заданному формату
        /// и создает запросы, которые необходимо выполнить, чтобы пристваить таблице 
        /// соответсвующий формат.
        /// </summary>
        /// <param name="sqlCommand">Объект-обертка над запросом к БД</param>
        /// <param name="queryStrings">Набор запросов, которые необходимо выполнить,
        /// чтобы пристваить таблице соответсвующий формат</param>
        private void CheckTableAttributeDictionary(SqlCommand sqlCommand, List<string> queryStrings)
        {
            // Same flag rule as in the other checks.
            bool isCorrectFormat = true;
            sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  " +
                            "OBJECT_ID('{0}')", "AttributeDictionary");

            // When the table is missing, no per-column messages are sent; only the table-level
            // message from CheckTables reports it.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                // Таблица отуствует.
                isCorrectFormat = false;
            }
            else
            {
                // Таблица присутствует, проверяем ее формат.
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    sqlCommand.CommandText = "SELECT * FROM AttributeDictionary;";
                    using (DataSet dataSet = new DataSet())
                    {
                        // Reads the column metadata only; no rows are fetched.
                        sqlDataAdapter.FillSchema(dataSet, System.Data.SchemaType.Source);
                        // TypeID must map to Int32, matching int in the recreate batch.
                        if (!dataSet.Tables[0].Columns.Contains("TypeID") ||
                            dataSet.Tables[0].Columns["TypeID"].DataType != Type.GetType("System.Int32"))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "TypeID"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // The recreate batch declares Name as varchar rather than nvarchar. Both
                        // map to String, so either declaration passes this check.
                        if (!dataSet.Tables[0].Columns.Contains("Name") ||
                            (dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "Name"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // A column named System is compared with System.Boolean, the mapping of
                        // SQL bit. The column's name and the namespace in the type string are
                        // unrelated.
                        if (!dataSet.Tables[0].Columns.Contains("System") ||
                            (dataSet.Tables[0].Columns["System"].DataType != Type.GetType("System.Boolean")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "System"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // Description is declared as nullable ntext below; only its String mapping
                        // is checked.
                        if (!dataSet.Tables[0].Columns.Contains("Description") ||
                            (dataSet.Tables[0].Columns["Description"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "Description"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }
                    }
                }
            }

            // Queued when any of the four columns failed or the table is absent.
            if (!isCorrectFormat)
            {
                // TypeID receives both a primary key and a separately named UNIQUE constraint, so
                // the batch creates two constraints over that single column.
                queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('AttributeDictionary') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE AttributeDictionary

									CREATE TABLE AttributeDictionary ( 
										TypeID int NOT NULL,
										Name varchar(255) NOT NULL,
										System bit NOT NULL,
										Description ntext
									)
			
									ALTER TABLE AttributeDictionary ADD CONSTRAINT PK_AttributeDictionary 
									PRIMARY KEY (TypeID)
			
									ALTER TABLE AttributeDictionary
									ADD CONSTRAINT UQ_AttributeDictionary_TypeID UNIQUE (TypeID)
								");
            }

        }

        /// <summary>
        /// Проверяет таблицу Component на соответствие заданному формату
        /// и создает запросы, которые необходимо выполнить, чтобы пристваить таблице 
        /// соответсвующий формат.
        /// </summary>
        /// <param name="sqlCommand">Объект-обертка над запросом к БД</param>
        /// <param name="queryStrings">Набор запросов, которые необходимо выполнить,
        /// чтобы пристваить таблице соответсвующий формат</param>
        private void CheckTableComponent(SqlCommand sqlCommand, List<string> queryStrings)
        {
            // Same flag rule as in the other checks.
            bool isCorrectFormat = true;
            sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  " +
                            "OBJECT_ID('{0}')", "Component");

            // Only after this count is nonzero does the method read the table's schema.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                // Таблица отуствует.
                isCorrectFormat = false;
            }
            else
            {
                // Таблица присутствует, проверяем ее формат.
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    sqlCommand.CommandText = "SELECT * FROM Component;";
                    using (DataSet dataSet = new DataSet())
                    {
                        // Six columns are checked below, one per column in the recreate batch.
                        sqlDataAdapter.FillSchema(dataSet, System.Data.SchemaType.Source);
                        // GUID is the key column and must map to Guid.
                        if (!dataSet.Tables[0].Columns.Contains("GUID") ||
                            dataSet.Tables[0].Columns["GUID"].DataType != Type.GetType("System.Guid"))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "GUID"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // Name must map to String; the recreate batch also makes it unique.
                        if (!dataSet.Tables[0].Columns.Contains("Name") ||
                            (dataSet.Tables[0].Columns["Name"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "Name"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // Classifer is checked under exactly this spelling, both here and in the
                        // recreate batch.
                        if (!dataSet.Tables[0].Columns.Contains("Classifer") ||
                            (dataSet.Tables[0].Columns["Classifer"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "Classifer"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // IsComponentPacked is compared with Boolean, the mapping of SQL bit.
                        if (!dataSet.Tables[0].Columns.Contains("IsComponentPacked") ||
                            (dataSet.Tables[0].Columns["IsComponentPacked"].DataType != Type.GetType("System.Boolean")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "IsComponentPacked"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // DllName and ObjectName are both non-null nvarchar(255) in the recreate
                        // batch; only their String mapping is checked here.
                        if (!dataSet.Tables[0].Columns.Contains("DllName") ||
                            (dataSet.Tables[0].Columns["DllName"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "DllName"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        if (!dataSet.Tables[0].Columns.Contains("ObjectName") ||
                            (dataSet.Tables[0].Columns["ObjectName"].DataType != Type.GetType("System.String")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "ObjectName"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }
                    }
                }
            }

            // Rebuilding Component drops every existing row, including rows whose GUID values
            // other tables may store.
            if (!isCorrectFormat)
            {
                // Besides the GUID primary key, the batch adds a UNIQUE constraint on GUID and one
                // on Name. Once it has run, inserting two components with the same Name fails.
                queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('Component') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE Component

									CREATE TABLE Component ( 
										GUID uniqueidentifier NOT NULL,
										Name nvarchar(255) NOT NULL,
										Classifer nvarchar(255) NOT NULL,
										IsComponentPacked bit NOT NULL,
										DllName nvarchar(255) NOT NULL,
										ObjectName nvarchar(255) NOT NULL
									)		

									ALTER TABLE Component ADD CONSTRAINT PK_Component 
										PRIMARY KEY (GUID)			

									ALTER TABLE Component
										ADD CONSTRAINT UQ_Component_GUID UNIQUE (GUID)			

									ALTER TABLE Component
										ADD CONSTRAINT UQ_Component_Name UNIQUE (Name)
								");
            }

        }

        /// <summary>
        /// Проверяет таблицу ComponentLink на соответствие заданному формату
        /// и создает запросы, которые необходимо выполнить, чтобы пристваить таблице 
        /// соответсвующий формат.
        /// </summary>
        /// <param name="sqlCommand">Объект-обертка над запросом к БД</param>
        /// <param name="queryStrings">Набор запросов, которые необходимо выполнить,
        /// чтобы пристваить таблице соответсвующий формат</param>
        private void CheckTableComponentLink(SqlCommand sqlCommand, List<string> queryStrings)
        {
            // Same flag rule as in the other checks.
            bool isCorrectFormat = true;
            sqlCommand.CommandText = String.Format("SELECT COUNT(*) FROM dbo.SYSOBJECTS WHERE id =  " +
                            "OBJECT_ID('{0}')", "ComponentLink");

            // A missing ComponentLink table goes straight to the rebuild without any column
            // checks.
            if ((int)sqlCommand.ExecuteScalar() == 0)
            {
                // Таблица отуствует.
                isCorrectFormat = false;
            }
            else
            {
                // Таблица присутствует, проверяем ее формат.
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    sqlCommand.CommandText = "SELECT * FROM ComponentLink;";
                    using (DataSet dataSet = new DataSet())
                    {
                        // Reads the four columns' types without fetching rows.
                        sqlDataAdapter.FillSchema(dataSet, System.Data.SchemaType.Source);
                        // All four columns are compared with Guid, each matching a non-null
                        // uniqueidentifier in the recreate batch.
                        if (!dataSet.Tables[0].Columns.Contains("OutputID") ||
                            dataSet.Tables[0].Columns["OutputID"].DataType != Type.GetType("System.Guid"))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "OutputID"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // GUIDcompoutput is checked independently of OutputID, so a failure in one
                        // is still reported if the other is also wrong.
                        if (!dataSet.Tables[0].Columns.Contains("GUIDcompoutput") ||
                            (dataSet.Tables[0].Columns["GUIDcompoutput"].DataType != Type.GetType("System.Guid")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "GUIDcompoutput"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // InputID has to map to Guid, like the two columns checked above.
                        if (!dataSet.Tables[0].Columns.Contains("InputID") ||
                            (dataSet.Tables[0].Columns["InputID"].DataType != Type.GetType("System.Guid")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "InputID"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }

                        // GUIDcompinput is the last of the four key columns.
                        if (!dataSet.Tables[0].Columns.Contains("GUIDcompinput") ||
                            (dataSet.Tables[0].Columns["GUIDcompinput"].DataType != Type.GetType("System.Guid")))
                        {
                            isCorrectFormat = false;
                            SendMessage(String.Format(Strings.UncorrectFiled, "GUIDcompinput"),
                                            Ralvatix.TDS.Tools.CSManager.MessageType.Error);
                        }
                    }
                }
            }

            // Any single failed column or an absent table queues the batch below.
            if (!isCorrectFormat)
            {
                // The primary key spans all four columns, so each exact combination can appear
                // only once, while any three of the four values may repeat across rows.
                queryStrings.Add(@"
									IF EXISTS (SELECT * FROM dbo.SYSOBJECTS WHERE id = object_id('ComponentLink') AND  OBJECTPROPERTY(id, 'IsUserTable') = 1)
										DROP TABLE ComponentLink

									CREATE TABLE ComponentLink ( 
										OutputID uniqueidentifier NOT NULL,
										GUIDcompoutput uniqueidentifier NOT NULL,
										InputID uniqueidentifier NOT NULL,
										GUIDcompinput uniqueidentifier NOT NULL,
									)
			
									ALTER TABLE ComponentLink ADD CONSTRAINT PK_InputOutput 
									PRIMARY KEY (OutputID, GUIDcompoutput, InputID, GUIDcompinput)	
								");
            }

        }

        #endregion
    }
}

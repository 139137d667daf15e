/*
 * Stores and reads users, roles, user-role links, action permissions and edit sessions in the
 * tables tblUser, UserRole, Role, ActionPermission and EditSession. Most public methods wrap a
 * private worker in an anonymous method and hand it to InitConnection, and the worker then uses
 * the _sqlCommand, _sqlDataAdapter, _sqlCmdBuilder and _dataSet of the DBManager it receives.
 * Inserts load only the table schema with FillSchema, add a new DataRow and call Update. Edits
 * fill the matching rows, require exactly one, change it in place and call Update, while deletes
 * run a formatted DELETE through ExecuteNonQuery. Reads map the first table's rows onto UserInfo,
 * RoleInfo, ActionPermissionInfo or SessionInfo, parsing Guid columns from their text and flags by
 * comparing with "1". Removing a user or role first deletes its dependent rows, each step in its
 * own InitConnection call, before the main row goes.
 */
namespace DataBase.Tools.WT.Oracle.Managers
{
    #region Using Directives
    using System;
    using System.Data;
    using Ralvatix.ControlService.DBSettingsInterfaces;
    using Ralvatix.Tools;
    using global::OBRETIX.SecurityModule.Common;
    using global::OBRETIX.SecurityModule.Server.Interfaces;
    using global::OBRETIX.SecurityModule.WinClinet;
    #endregion

    
    /// <summary>
    /// Implements the user, role, session and security manager DB interfaces on top of
    /// OracleCommonDBManager, whose InitConnection supplies the DBManager each private worker below
    /// operates on; workers never open anything themselves and only touch the command, adapter,
    /// builder and dataset of that DBManager.
    /// </summary>
    internal class OracleSecurityDBManagere : OracleCommonDBManager,
        ISecurityManagerDB, IUsersManagerDB, IRolesManagerDB, ISessionManagerDB, ISecurityManagerDBManager
    {
        #region User manipulation

        /// <summary>
        /// Inserts one tblUser row built from userInfo; the real work runs in _AddUser inside the
        /// InitConnection callback.
        /// </summary>
        public void AddUser(UserInfo userInfo)
        {
            #region Input param prep.

            // _AddUser takes its argument by ref, so the value is first copied into a local that
            // the anonymous method can capture and pass on by ref.
            UserInfo tmpUserInfo = userInfo;

            #endregion

            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._AddUser(ref tmpUserInfo, dbComp);
                               });

            #endregion
        }

        /// <summary>
        /// Builds the insert through the adapter rather than SQL text: the SELECT only defines the
        /// column set, and binding the command builder to the adapter lets Update derive the INSERT
        /// from that SELECT.
        /// </summary>
        private void _AddUser(ref UserInfo userInfo,
                         DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = "SELECT * FROM tblUser";

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            // FillSchema with SchemaType.Source loads columns and key information without any
            // rows, so Tables[0] starts empty and NewRow yields a row with the tblUser layout.
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

            DataRow newUserRow = dbComp._dataSet.Tables[0].NewRow();

            newUserRow["ID"] = userInfo.ID;
            newUserRow["Login"] = userInfo.Login;
            newUserRow["Password"] = userInfo.Password;
            newUserRow["FullName"] = userInfo.FullName;
            newUserRow["Description"] = userInfo.Description;
            // Flags are stored as the text "1" or "0"; _GetUserInfo and _GetUsersList read them
            // back by comparing with "1", so true round-trips as "1" and false as "0".
            newUserRow["System"] = userInfo.System ? "1" : "0";
            newUserRow["Enable"] = userInfo.Enable ? "1" : "0";

            // Adding the row marks it Added, which is the state Update turns into an insert; a row
            // created by NewRow but never added would not be sent.
            dbComp._dataSet.Tables[0].Rows.Add(newUserRow);

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Deletes the user's UserRole links and then the tblUser row, in two separate
        /// InitConnection calls.
        /// </summary>
        public void RemoveUser(Guid userID)
        {
            #region Предусловия

            // An empty Guid is rejected before anything is deleted, with ArgumentNullException
            // rather than ArgumentException.
            if (userID == Guid.Empty)
            {
                throw new ArgumentNullException("userID");
            }

            #endregion

            #region Тело

            // Links go first so no UserRole row is left referring to the removed ID; this call
            // repeats the Guid.Empty check itself and opens its own InitConnection.
            this._RemoveUserFromUserRole(userID);

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._RemoveUser(userID, dbComp);
                               });

            #endregion
        }

        private void _RemoveUser(Guid userID,
                                 DBManager dbComp)
        {
            #region Body

            // The Guid is written in its hyphenated text form inside quotes, the same form the
            // readers parse back with new Guid(...ToString()).
            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM tblUser WHERE ID = '{0}'",
                                                           userID);

            // The affected-row count is ignored, so an ID with no tblUser row finishes without
            // error after its links were already removed.
            dbComp._sqlCommand.ExecuteNonQuery();   

            #endregion
        }

        /// <summary>
        /// Overwrites the columns of the tblUser row whose ID equals userInfo.ID; since the ID
        /// selects the row, this cannot change a user's ID.
        /// </summary>
        public void SetUserInfo(UserInfo userInfo)
        {
            #region Input params prep.

            UserInfo tmpUuserInfo = userInfo;

            #endregion

            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._SetUserInfo(ref tmpUuserInfo, dbComp);
                               });

            #endregion
        }

        /// <summary>
        /// Unlike _AddUser it uses Fill, so the existing row arrives with its original values;
        /// Update then sends an UPDATE generated by the command builder for the modified row.
        /// </summary>
        private void _SetUserInfo(ref UserInfo userInfo,
                                  DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM tblUser WHERE ID = '{0}'",
                                                           userInfo.ID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            // Exactly one match is required: zero rows, or several, raise
            // SecurityManagerUserNotFoundException carrying the login rather than the ID, and
            // Update is never reached.
            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow editUserRow = dbComp._dataSet.Tables[0].Rows[0];

                // Assigning ID writes back the same value that selected the row; every assignment
                // marks the row Modified, which is what Update acts on.
                editUserRow["ID"] = userInfo.ID;
                editUserRow["Login"] = userInfo.Login;
                editUserRow["Password"] = userInfo.Password;
                editUserRow["FullName"] = userInfo.FullName;
                editUserRow["Description"] = userInfo.Description;
                editUserRow["System"] = userInfo.System ? "1" : "0";
                editUserRow["Enable"] = userInfo.Enable ? "1" : "0";
            }
            else
            {
                throw new SecurityManagerUserNotFoundException(userInfo.Login);
            }

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Loads one user by ID; throws SecurityManagerUserNotFoundException with the ID text when
        /// not exactly one row matches.
        /// </summary>
        public void GetUserInfo(Guid userID, out UserInfo existenceUserInfo)
        {
            #region Выходные параметы prep.

            existenceUserInfo = new UserInfo();
            // An out parameter cannot be used inside an anonymous method, so the result is routed
            // through this local and copied out after InitConnection returns.
            UserInfo tmpExistenceUserInfo = existenceUserInfo;

            #endregion

            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetUserInfo(userID, out tmpExistenceUserInfo, dbComp);
                               });

            existenceUserInfo = tmpExistenceUserInfo;

            #endregion
        }

        /// <summary>
        /// A fresh UserInfo is created here and filled field by field, replacing whatever the
        /// caller's local held.
        /// </summary>
        private void _GetUserInfo(Guid userID, out UserInfo existenceUserInfo, DBManager dbComp)
        {
            #region Выходные параметы prep.

            existenceUserInfo = new UserInfo();

            #endregion

            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM tblUser WHERE ID = '{0}'", userID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow existenceUserRow = dbComp._dataSet.Tables[0].Rows[0];

                // ID is read back through its text form; a value that is not a valid Guid string,
                // including DBNull, which gives an empty string, makes new Guid throw
                // FormatException.
                existenceUserInfo.ID = new Guid(existenceUserRow["ID"].ToString());
                existenceUserInfo.Login = existenceUserRow["Login"].ToString();
                existenceUserInfo.Password = existenceUserRow["Password"].ToString();
                existenceUserInfo.FullName = existenceUserRow["FullName"].ToString();
                existenceUserInfo.Description = existenceUserRow["Description"].ToString();
                // Any stored text other than "1", for example "0" or the empty string from DBNull,
                // reads as false.
                existenceUserInfo.System = existenceUserRow["System"].ToString().Equals("1");
                existenceUserInfo.Enable = existenceUserRow["Enable"].ToString().Equals("1");
            }
            else
            {
                throw new SecurityManagerUserNotFoundException(userID.ToString());
            }
            #endregion
        }

        /// <summary>
        /// Returns the RoleID of each UserRole row belonging to the user, in the order the rows are
        /// filled.
        /// </summary>
        public void GetUserRolesIds(Guid userID, out Guid[] rolesIDs)
        {
            #region Input params prep.

            // This empty array is overwritten: _GetRolesIDsForUser assigns null through its out
            // parameter first, so a user with no roles yields null, not an empty array.
            Guid[] tmpRolesIDs = new Guid[] {};

            #endregion

            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetRolesIDsForUser(out tmpRolesIDs, userID, dbComp);
                               });

            rolesIDs = tmpRolesIDs;

            #endregion
        }

        private void _GetRolesIDsForUser(out Guid[] rolesIDs,
                                         Guid userID,
                                         DBManager dbComp)
        {
            #region Input params prep

            // Stays null when no rows match; callers of GetUserRolesIds have to expect null for a
            // user without roles.
            rolesIDs = null;

            #endregion

            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM UserRole WHERE UserID = '{0}'",
                                                           userID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            if (dbComp._dataSet.Tables[0].Rows.Count > 0)
            {
                // Sized from the row count; for example, 3 UserRole rows for the user give a
                // 3-element array filled index by index from Rows[0] to Rows[2].
                rolesIDs = new Guid[dbComp._dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    rolesIDs[i] = new Guid(dbComp._dataSet.Tables[0].Rows[i]["RoleID"].ToString());
                }
            }

            #endregion
        }

        /// <summary>
        /// Inserts one UserRole row linking userID and roleID; it does not look for an existing
        /// link first.
        /// </summary>
        public void AssignUserRole(Guid userID, Guid roleID)
        {
            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._AssignUserRole(userID, roleID, dbComp);
                               });
        }

        private void _AssignUserRole(Guid userID,
                                     Guid roleID,
                                     DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = "SELECT * FROM UserRole";

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            // Schema only, as in _AddUser, so the new link is the only row Update sees.
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

            DataRow newUserRoleRow = dbComp._dataSet.Tables[0].NewRow();

            newUserRoleRow["UserID"] = userID;
            newUserRoleRow["RoleID"] = roleID;

            dbComp._dataSet.Tables[0].Rows.Add(newUserRoleRow);

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Removes the single link for this user and role inside its own InitConnection call.
        /// </summary>
        public void TakeOffUserRole(Guid userID, Guid roleID)
        {
            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        TakeOffUserRole(userID, roleID, dbComp);
                                    });
        }

        /// <summary>
        /// Public overload that works on a DBManager the caller already has, for example from
        /// inside another InitConnection callback, without opening another.
        /// </summary>
        public void TakeOffUserRole(Guid userID,
                                     Guid roleID,
                                     DBManager dbComp)
        {
            // Both IDs must match; the user's links to other roles stay in place.
            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM UserRole WHERE UserID = '{0}' AND RoleID = '{1}'",
                                                           userID,
                                                           roleID);

            dbComp._sqlCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns every tblUser row as UserInfo; as with GetUserRolesIds, an empty table gives
        /// null because _GetUsersList assigns null before filling.
        /// </summary>
        public void GetUsersList(out UserInfo[] existenceUserInfos)
        {
            UserInfo[] tmpExistenceUserInfos = new UserInfo[] {};

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetUsersList(out tmpExistenceUserInfos, dbComp);
                               });

            existenceUserInfos = tmpExistenceUserInfos;
        }

        /// <summary>
        /// Read-only, so the command builder is not rebound; Fill alone loads the rows.
        /// </summary>
        private void _GetUsersList(out UserInfo[] userInfos, DBManager dbComp)
        {
            userInfos = null;

            dbComp._sqlCommand.CommandText = "SELECT * FROM tblUser";

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            if (dbComp._dataSet.Tables[0].Rows.Count > 0)
            {
                // One UserInfo per row with the same conversions as _GetUserInfo; a single
                // malformed ID stops the whole list with FormatException.
                userInfos = new UserInfo[dbComp._dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow row = dbComp._dataSet.Tables[0].Rows[i];

                    UserInfo userInfo = new UserInfo();
                    userInfo.ID = new Guid(row["ID"].ToString());
                    userInfo.Login = row["Login"].ToString();
                    userInfo.Password = row["Password"].ToString();
                    userInfo.FullName = row["FullName"].ToString();
                    userInfo.Description = row["Description"].ToString();
                    userInfo.System = row["System"].ToString().Equals("1");
                    userInfo.Enable = row["Enable"].ToString().Equals("1");

                    userInfos[i] = userInfo;
                }
            }
        }

        #endregion

        #region Role manipulation

        /// <summary>
        /// Inserts one Role row; roleInfo is a by-value parameter, so the anonymous method captures
        /// it directly and passes it by ref without a temporary.
        /// </summary>
        public void AddRole(RoleInfo roleInfo)
        {
            #region Body

            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        this._AddRole(ref roleInfo, dbComp);
                                    });

            #endregion
        }

        /// <summary>
        /// Same schema-only insert pattern as _AddUser, applied to the Role table.
        /// </summary>
        private void _AddRole(ref RoleInfo roleInfo,
                         DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = "SELECT * FROM Role";

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

            DataRow newRoleRow = dbComp._dataSet.Tables[0].NewRow();

            newRoleRow["ID"] = roleInfo.ID;
            newRoleRow["Name"] = roleInfo.Name;
            newRoleRow["Description"] = roleInfo.Description;
            // The flag is assigned as RoleInfo.System itself, without the "1"/"0" text conversion
            // used for tblUser.
            newRoleRow["System"] = roleInfo.System;

            dbComp._dataSet.Tables[0].Rows.Add(newRoleRow);

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Deletes in three steps, each with its own InitConnection call: user links, then the
        /// role's permissions, then the Role row.
        /// </summary>
        public void RemoveRole(Guid roleID)
        {
            #region Тело

            // Running first, this call throws ArgumentNullException for Guid.Empty before any step
            // has deleted anything.
            this._RemoveRoleFromUserRole(roleID);

            // Permissions are cleared by RoleID only; rows that merely carry this ID as OwnerID
            // are left alone.
            this.RemoveAllActionPermissionsForRole(roleID);

            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        this._RemoveRole(roleID, dbComp);
                                    });

            #endregion
        }

        private void _RemoveRole(Guid roleID,
                                 DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM Role WHERE ID = '{0}'",
                                                           roleID);

            dbComp._sqlCommand.ExecuteNonQuery();

            #endregion
        }

        /// <summary>
        /// Updates Name, Description and System of the Role row with roleInfo.ID, copying through a
        /// local because _SetRoleInfo takes it by ref.
        /// </summary>
        public void SetRoleInfo(RoleInfo roleInfo)
        {
            #region Input params prep.

            RoleInfo tmpRoleInfo = roleInfo;

            #endregion

            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._SetRoleInfo(ref tmpRoleInfo, dbComp);
                               });

            #endregion
        }

        private void _SetRoleInfo(ref RoleInfo roleInfo,
                                  DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM Role WHERE ID = '{0}'",
                                                           roleInfo.ID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            // Zero or several matches raise SecurityManagerRoleNotFoundException with the role's
            // Name, and nothing is written.
            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow editRoleRow = dbComp._dataSet.Tables[0].Rows[0];

                editRoleRow["ID"] = roleInfo.ID;
                editRoleRow["Name"] = roleInfo.Name;
                editRoleRow["Description"] = roleInfo.Description;
                editRoleRow["System"] = roleInfo.System;
            }
            else
            {
                throw new SecurityManagerRoleNotFoundException(roleInfo.Name);
            }

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Reads one role by ID, routing the out result through a local as GetUserInfo does.
        /// </summary>
        public void GetRoleInfo(Guid roleID, out RoleInfo roleInfo)
        {
            #region Выходные параметор prep.

            roleInfo = new RoleInfo();
            RoleInfo tmpRoleInfo = roleInfo;

            #endregion

            #region Body

            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        this._GetRoleInfo(roleID, out tmpRoleInfo, dbComp);
                                    });

            roleInfo = tmpRoleInfo;

            #endregion
        }

        private void _GetRoleInfo(Guid roleID, out RoleInfo roleInfo, DBManager dbComp)
        {
            #region Выходные параметь prep.

            roleInfo = new RoleInfo();

            #endregion

            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM Role WHERE ID = '{0}'", roleID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow existenceRoleRow = dbComp._dataSet.Tables[0].Rows[0];

                roleInfo.ID = new Guid(existenceRoleRow["ID"].ToString());
                roleInfo.Name = existenceRoleRow["Name"].ToString();
                roleInfo.Description = existenceRoleRow["Description"].ToString();
                // True only when the column's text form is exactly "1".
                roleInfo.System = existenceRoleRow["System"].ToString().Equals("1");
            }
            else
            {
                throw new SecurityManagerRoleNotFoundException(roleID.ToString());
            }

            #endregion
        }

        /// <summary>
        /// Inserts one ActionPermission row made of RoleID, ActionID and OwnerID.
        /// </summary>
        public void AddActionPermission(ActionPermissionInfo actionPermissionInfo)
        {
            #region Тело

            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        this._AddActionPermission(actionPermissionInfo, dbComp);
                                    });

            #endregion
        }

        private void _AddActionPermission(ActionPermissionInfo actionPermissionInfo,
                                          DBManager dbComp)
        {
            #region Тело

            dbComp._sqlCommand.CommandText = "SELECT * FROM ActionPermission";

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            // Schema-only fill, so Update inserts just this row.
            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

            DataRow newActionPermissionRow = dbComp._dataSet.Tables[0].NewRow();

            newActionPermissionRow["RoleID"] = actionPermissionInfo.RoleID;
            newActionPermissionRow["ActionID"] = actionPermissionInfo.ActionID;
            newActionPermissionRow["OwnerID"] = actionPermissionInfo.OwnerID;

            dbComp._dataSet.Tables[0].Rows.Add(newActionPermissionRow);

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Deletes the ActionPermission rows matching all three IDs of actionPermissionInfo.
        /// </summary>
        public void RemoveActionPermission(ActionPermissionInfo actionPermissionInfo)
        {
            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._RemoveActionPermission(actionPermissionInfo, dbComp);
                               });

            #endregion
        }

        private void _RemoveActionPermission(ActionPermissionInfo actionPermissionInfo,
                                             DBManager dbComp)
        {
            #region Body

            // The placeholders take RoleID, OwnerID and ActionID in that order, matching the WHERE
            // clause; if the same triple occurs more than once, all copies are deleted.
            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM ActionPermission WHERE RoleID = '{0}' " +
                                                           "AND OwnerID = '{1}' AND ActionID = '{2}'",
                                                           actionPermissionInfo.RoleID,
                                                           actionPermissionInfo.OwnerID,
                                                           actionPermissionInfo.ActionID);

            dbComp._sqlCommand.ExecuteNonQuery();

            #endregion
        }

        /// <summary>
        /// Returns every Role row as RoleInfo; an empty table yields null because _GetRolesList
        /// sets it to null first.
        /// </summary>
        public void GetRolesList(out RoleInfo[] roleInfos)
        {
            #region Входные параметры prep.

            RoleInfo[] tmpRoleInfos = new RoleInfo[] {};

            #endregion

            #region Тело

            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        this._GetRolesList(out tmpRoleInfos, dbComp);
                                    });

            roleInfos = tmpRoleInfos;

            #endregion
        }

        private void _GetRolesList(out RoleInfo[] roleInfos, DBManager dbComp)
        {
            #region Body

            roleInfos = null;

            dbComp._sqlCommand.CommandText = "SELECT * FROM Role";

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            // Same null-on-empty rule as _GetUsersList; with rows present, each becomes a RoleInfo
            // in fill order.
            if (dbComp._dataSet.Tables[0].Rows.Count > 0)
            {
                roleInfos = new RoleInfo[dbComp._dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow row = dbComp._dataSet.Tables[0].Rows[i];

                    RoleInfo roleInfo = new RoleInfo();
                    roleInfo.ID = new Guid(row["ID"].ToString());
                    roleInfo.Name = row["Name"].ToString();
                    roleInfo.Description = row["Description"].ToString();
                    roleInfo.System = row["System"].ToString().Equals("1");

                    roleInfos[i] = roleInfo;
                }
            }

            #endregion
        }

        #endregion

        #region Private Users/Roles members

        /// <summary>
        /// Validates the ID and then deletes the user's links in its own InitConnection call;
        /// RemoveUser calls it before deleting the user.
        /// </summary>
        private void _RemoveUserFromUserRole(Guid userID)
        {
            #region Предусловия

            if (userID == Guid.Empty)
            {
                throw new ArgumentNullException("userID");
            }

            #endregion

            #region Тело

            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        this._RemoveUserFromUserRole(userID, dbComp);
                                    });

            #endregion
        }

        /// <summary>
        /// Removes every UserRole row of the user, whatever the role.
        /// </summary>
        private void _RemoveUserFromUserRole(Guid userID,
                                             DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM UserRole WHERE UserID = '{0}'",
                                                           userID);

            dbComp._sqlCommand.ExecuteNonQuery();

            #endregion
        }

        /// <summary>
        /// Role counterpart used by RemoveRole; on that path this is the only Guid.Empty check.
        /// </summary>
        private void _RemoveRoleFromUserRole(Guid roleID)
        {
            #region Предусловия

            if (roleID == Guid.Empty)
            {
                throw new ArgumentNullException("roleID");
            }

            #endregion

            #region Тело

            this.InitConnection(delegate(DBManager dbComp)
                                    {
                                        this._RemoveRoleFromUserRole(roleID, dbComp);
                                    });

            #endregion
        }

        /// <summary>
        /// Removes every UserRole row pointing at the role, whatever the user.
        /// </summary>
        private void _RemoveRoleFromUserRole(Guid roleID,
                                             DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM UserRole WHERE RoleID = '{0}'",
                                                           roleID);

            dbComp._sqlCommand.ExecuteNonQuery();

            #endregion
        }

        /// <summary>
        /// Returns the role's ActionPermission rows; unlike the user and role lists, no matches
        /// gives an empty array, not null.
        /// </summary>
        public void GetRoleActionPermissions(Guid roleID, out ActionPermissionInfo[] actionPermissionInfos)
        {
            #region Входыне параметры prep.

            ActionPermissionInfo[] tmpActionPermissionInfos = new ActionPermissionInfo[] {};

            #endregion

            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetRoleActionPermissions(roleID, out tmpActionPermissionInfos, dbComp);
                               });


            actionPermissionInfos = tmpActionPermissionInfos;

            #endregion
        }

        private void _GetRoleActionPermissions(Guid roleID, out ActionPermissionInfo[] actionPermissionInfos,
                                               DBManager dbComp)
        {
            #region Выходной параметр prep.

            // Set to an empty array first, so the no-rows branch hands back zero elements.
            actionPermissionInfos = new ActionPermissionInfo[] {};

            #endregion

            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM ActionPermission WHERE RoleID = '{0}'",
                                                           roleID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            if (dbComp._dataSet.Tables[0].Rows.Count > 0)
            {
                actionPermissionInfos = new ActionPermissionInfo[dbComp._dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow row = dbComp._dataSet.Tables[0].Rows[i];

                    ActionPermissionInfo actionPermissionInfo = new ActionPermissionInfo();
                    // All three IDs are parsed from text; a DBNull column gives an empty string
                    // and new Guid throws FormatException.
                    actionPermissionInfo.ActionID = new Guid(row["ActionID"].ToString());
                    actionPermissionInfo.OwnerID = new Guid(row["OwnerID"].ToString());
                    actionPermissionInfo.RoleID = new Guid(row["RoleID"].ToString());

                    actionPermissionInfos[i] = actionPermissionInfo;
                }
            }

            #endregion
        }

        /// <summary>
        /// Removes every permission whose OwnerID matches, across all roles.
        /// </summary>
        public void RemoveAllActionPermissionsForOwner(Guid ownerID)
        {
            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._RemoveAllActionPermissionsForOwner(ownerID, dbComp);
                               });
        }

        private void _RemoveAllActionPermissionsForOwner(Guid ownerID,
                                                         DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM ActionPermission WHERE OwnerID = '{0}'",
                                                           ownerID);
            dbComp._sqlCommand.ExecuteNonQuery();

            #endregion
        }

        /// <summary>
        /// Removes every permission of the role, whatever the owner; RemoveRole calls it before
        /// deleting the Role row.
        /// </summary>
        public void RemoveAllActionPermissionsForRole(Guid roleID)
        {
            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._RemoveAllActionPermissionsForRole(roleID, dbComp);
                               });
        }

        private void _RemoveAllActionPermissionsForRole(Guid roleID,
                                                        DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("DELETE FROM ActionPermission WHERE RoleID = '{0}'",
                                                           roleID);

            dbComp._sqlCommand.ExecuteNonQuery();

            #endregion
        }

        #endregion

        #region Session manipulation

        /// <summary>
        /// Inserts one EditSession row from sessionInfo, copied into a local because _createSession
        /// takes it by ref.
        /// </summary>
        public void CreateSession(SessionInfo sessionInfo)
        {
            #region Воходные параметры prep.

            SessionInfo tmpSessionInfo = sessionInfo;

            #endregion

            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._createSession(ref tmpSessionInfo, dbComp);
                               });

            #endregion
        }

        private void _createSession(ref SessionInfo sessionInfo,
                                    DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = "SELECT * FROM EditSession";

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

            DataRow newSessionRow = dbComp._dataSet.Tables[0].NewRow();

            // EndDateTime is not assigned here, so the inserted row carries no end time until
            // _closeSession writes one.
            newSessionRow["ID"] = sessionInfo.ID;
            newSessionRow["UserID"] = sessionInfo.UserID;
            newSessionRow["IPadress"] = sessionInfo.IPaddress;
            newSessionRow["RemotingPortType"] = sessionInfo.RemotingPortType;
            newSessionRow["BeginDateTime"] = sessionInfo.BeginDateTime;
            // Same "1"/"0" text encoding as the user flags; the session readers decode it by
            // comparing with "1".
            newSessionRow["IsClosed"] = sessionInfo.IsClosed ? "1" : "0";

            dbComp._dataSet.Tables[0].Rows.Add(newSessionRow);

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Marks the session with sessionID closed and stamps endTime as its end.
        /// </summary>
        public void CloseSession(Guid sessionID, DateTime endTime)
        {
            #region Body

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._closeSession(sessionID, endTime, dbComp);
                               });

            #endregion
        }

        private void _closeSession(Guid sessionID, DateTime endTime,
                                   DBManager dbComp)
        {
            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM EditSession WHERE ID = '{0}'",
                                                           sessionID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            // Exactly one row must match, otherwise SecurityManagerSessionNotFoundException with
            // the ID text is thrown and no update is sent.
            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow editSessionRow = dbComp._dataSet.Tables[0].Rows[0];

                editSessionRow["EndDateTime"] = endTime;
                // IsClosed becomes "1" whatever it was before; closing the same session twice just
                // rewrites EndDateTime.
                editSessionRow["IsClosed"] = "1";
            }
            else
            {
                throw new SecurityManagerSessionNotFoundException(sessionID.ToString());
            }

            dbComp._sqlDataAdapter.Update(dbComp._dataSet);

            #endregion
        }

        /// <summary>
        /// Reads one session by ID through a local, since the out parameter cannot be captured by
        /// the anonymous method.
        /// </summary>
        public void GetSessionInfo(Guid sessionID, out SessionInfo sessionInfo)
        {
            #region Body

            SessionInfo tmpSessionInfo = new SessionInfo();

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetSessionInfo(sessionID, out tmpSessionInfo, dbComp);
                               });

            sessionInfo = tmpSessionInfo;

            #endregion
        }

        private void _GetSessionInfo(Guid sessionID, out SessionInfo sessionInfo, DBManager dbComp)
        {
            #region Выходные параметры prep.

            sessionInfo = new SessionInfo();

            #endregion

            #region Body

            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM EditSession WHERE ID = '{0}'", sessionID);

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            if (dbComp._dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow existenceSessionRow = dbComp._dataSet.Tables[0].Rows[0];

                sessionInfo.ID = new Guid(existenceSessionRow["ID"].ToString());
                sessionInfo.UserID = new Guid(existenceSessionRow["UserID"].ToString());
                sessionInfo.IPaddress = existenceSessionRow["IPadress"].ToString();
                // Convert.ToInt32 accepts whichever numeric type the provider returns for this
                // column, where a direct cast to int would require that exact type.
                sessionInfo.RemotingPortType = Convert.ToInt32(existenceSessionRow["RemotingPortType"]);
                // A DBNull date becomes new DateTime(), i.e. DateTime.MinValue, instead of failing
                // the cast; for example, a session read before CloseSession reports EndDateTime as
                // MinValue.
                sessionInfo.BeginDateTime = existenceSessionRow["BeginDateTime"] is DBNull
                                                ? new DateTime()
                                                : (DateTime) existenceSessionRow["BeginDateTime"];
                sessionInfo.EndDateTime = existenceSessionRow["EndDateTime"] is DBNull
                                                ? new DateTime()
                                                : (DateTime) existenceSessionRow["EndDateTime"];
                sessionInfo.IsClosed = existenceSessionRow["IsClosed"].ToString().Equals("1");
            }
            else
            {
                throw new SecurityManagerSessionNotFoundException(sessionID.ToString());
            }

            #endregion
        }

        /// <summary>
        /// Returns the IDs of all sessions, open or closed, via _GetSessionIDsList with no filter.
        /// </summary>
        public void GetSessionIDsList(out Guid[] sessionIDs)
        {
            Guid[] tmpSessionIDs = new Guid[] { };

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetSessionIDsList(out tmpSessionIDs, dbComp, null);
                               });

            sessionIDs = tmpSessionIDs;
        }

        /// <summary>
        /// where is appended verbatim after the table name: null gives "SELECT * FROM EditSession "
        /// and GetOpenedSessionIDsList's text gives "SELECT * FROM EditSession WHERE IsClosed = 0".
        /// </summary>
        private void _GetSessionIDsList(out Guid[] sessionIDs, DBManager dbComp, string where)
        {
            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM EditSession {0}",
                                                            where == null ? string.Empty : where);
            
            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            // Sized from the row count without a zero check, so no rows give a zero-length array,
            // never null.
            sessionIDs = new Guid[dbComp._dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++ )
            {
                DataRow row = dbComp._dataSet.Tables[0].Rows[i];

                sessionIDs[i] = new Guid(row["ID"].ToString());
            }
        }

        /// <summary>
        /// Keeps only rows with IsClosed = 0; CloseSession sets the column to "1", which drops a
        /// session from this list.
        /// </summary>
        public void GetOpenedSessionIDsList(out Guid[] sessionIDs)
        {
            string where = "WHERE IsClosed = 0";

            Guid[] tmpSessionIDs = new Guid[] { };

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetSessionIDsList(out tmpSessionIDs, dbComp, where);
                               });

            sessionIDs = tmpSessionIDs;
        }

        /// <summary>
        /// Returns every EditSession row as SessionInfo, with a zero-length array for an empty
        /// table.
        /// </summary>
        public void GetSessionInfosList(out SessionInfo[] sessionInfos)
        {
            SessionInfo[] tmpSessionInfos = new SessionInfo[] { };

            InitConnection(delegate(DBManager dbComp)
                               {
                                   this._GetSessionInfosList(out tmpSessionInfos, dbComp);
                               });

            sessionInfos = tmpSessionInfos;
        }

        private void _GetSessionInfosList(out SessionInfo[] sessionInfos, DBManager dbComp)
        {
            dbComp._sqlCommand.CommandText = string.Format("SELECT * FROM EditSession");

            dbComp._sqlDataAdapter.SelectCommand =
                dbComp._sqlCommand;

            dbComp._sqlCmdBuilder.DataAdapter =
                dbComp._sqlDataAdapter;

            dbComp._sqlDataAdapter.Fill(dbComp._dataSet);

            if (dbComp._dataSet.Tables[0].Rows.Count > 0)
            {
                sessionInfos = new SessionInfo[dbComp._dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
                {
                    DataRow row = dbComp._dataSet.Tables[0].Rows[i];

                    sessionInfos[i] = new SessionInfo();
                    sessionInfos[i].ID = new Guid(row["ID"].ToString());
                    sessionInfos[i].UserID = new Guid(row["UserID"].ToString());
                    sessionInfos[i].IPaddress = row["IPadress"].ToString();
                    sessionInfos[i].RemotingPortType = Convert.ToInt32(row["RemotingPortType"]);
                    // BeginDateTime is cast without the DBNull check used in _GetSessionInfo, so
                    // each row must hold a begin time or the cast throws InvalidCastException.
                    sessionInfos[i].BeginDateTime = (DateTime) row["BeginDateTime"];
                    sessionInfos[i].EndDateTime = row["EndDateTime"] is DBNull
                                                      ? new DateTime()
                                                      : (DateTime) row["EndDateTime"];
                    sessionInfos[i].IsClosed = row["IsClosed"].ToString().Equals("1");
                }
            }
            else
            {
                // An empty table gives a zero-length array here, matching _GetSessionIDsList
                // rather than the null of the user and role lists.
                sessionInfos = new SessionInfo[0];
            }
        }


        #endregion

    }
}

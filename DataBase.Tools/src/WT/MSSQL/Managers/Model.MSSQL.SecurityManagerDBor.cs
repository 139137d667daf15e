/*
 * Stores and reads users, roles, user-to-role links, action permissions and edit sessions in SQL
 * tables through ADO.NET data sets. Each public method passes a delegate to the inherited
 * InitConnection. The delegate receives a DBManager, and a private worker uses that DBManager's
 * command, data adapter, command builder and data set. Inserts and updates load the table schema
 * or the target row into the data set, change it, and write it back with the adapter's Update.
 * Deletes run a single DELETE with ExecuteNonQuery. Removing a user or a role first deletes the
 * rows that refer to it, each step through its own InitConnection call.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Ralvatix.ControlService;
using Ralvatix.ControlService.DBSettingsInterfaces;
using System.Xml.XPath;
using System.Xml.Schema;
using Ralvatix.Tools.Base;
using Ralvatix.Tools;
using OBRETIX.SecurityModule.Server;
using OBRETIX.SecurityModule.Server.Interfaces;
using OBRETIX.SecurityModule.Common;

namespace DataBase.Tools.WT.MSSQL.Managers
{
	/// <summary>
	/// Implements the security-storage interfaces on top of the shared SQL plumbing in
	/// SQLCommonDBManager. Every worker reads Tables[0] of the DBManager's data set, so it relies
	/// on that data set holding only the table its own query just filled.
	/// </summary>
	internal class SQLSecurityDBManager : SQLCommonDBManager, ISecurityManagerDBManager, ISecurityManagerDB
	{
		#region UserManager

		#region Add/Remove/Set user		
		/// <summary>
		/// Inserts a new tblUser row built from userInfo. The ID comes from the caller and is not
		/// generated here.
		/// </summary>
		public void AddUser(UserInfo userInfo)
		{			
			UserInfo tmpUserInfo = userInfo;
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_AddUser(ref tmpUserInfo, dbComp);});
		}
		
		/// <summary>
		/// Builds the insert through the data set instead of writing an INSERT statement by hand.
		/// </summary>
		private void _AddUser(ref UserInfo userInfo, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = "SELECT * FROM tblUser;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			// FillSchema with SchemaType.Source loads the columns and key of tblUser without
			// loading any rows. NewRow then gets the right columns, and the command builder can
			// derive the insert from the SELECT.
			dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

			DataRow dataRow = dbComp._dataSet.Tables[0].NewRow();
			dataRow["ID"] = userInfo.ID;
			dataRow["Login"] = userInfo.Login;
			dataRow["Password"] = userInfo.Password;
			dataRow["FullName"] = userInfo.FullName;
			dataRow["Description"] = userInfo.Description;
			dataRow["System"] = userInfo.System;
			dataRow["Enable"] = userInfo.Enable;
			dbComp._dataSet.Tables[0].Rows.Add(dataRow);
			// Update sends only the one added row, so a duplicate ID or Login fails here with
			// whatever the database constraints raise.
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);
		}
		
		/// <summary>
		/// Deletes a user together with all of that user's role links.
		/// </summary>
		public void RemoveUser(Guid userID)
		{
			// An empty Guid is rejected before anything is deleted.
			if(userID == Guid.Empty)
			{
				throw new ArgumentNullException("userID");
			}
			
			// The UserRole links are removed first, in a separate InitConnection call, so no link
			// row is left pointing at the deleted user ID. If the second call fails, the links are
			// already gone.
			_RemoveUserFromUserRole(userID);
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_RemoveUser(userID, dbComp);});
		}

		private void _RemoveUser(Guid userID, SQLCommonDBManager.DBManager dbComp)
		{
			// Guid formats to its 36-character hyphenated form, which is quoted here as a string
			// literal that matches the ID column.
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM tblUser WHERE ID = '{0}';", userID);
			dbComp._sqlCommand.ExecuteNonQuery();
		}

		/// <summary>
		/// Overwrites every stored column of an existing user with the values in userInfo.
		/// </summary>
		public void SetUserInfo(UserInfo userInfo)
		{
			UserInfo tmpUuserInfo = userInfo;
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_SetUserInfo(ref tmpUuserInfo, dbComp);});
		}
		
		private void _SetUserInfo(ref UserInfo userInfo, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = "SELECT * FROM tblUser WHERE ID = '" + userInfo.ID + "';";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			// Fill loads the matching rows. With ID as the key, a found user gives exactly one
			// row.
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			// Zero rows, or more than one, counts as not found, and nothing is written.
			if (dbComp._dataSet.Tables[0].Rows.Count == 1)
			{
				DataRow row = dbComp._dataSet.Tables[0].Rows[0];
				row["ID"] = userInfo.ID;
				row["Login"] = userInfo.Login;
				row["Password"] = userInfo.Password;
				row["FullName"] = userInfo.FullName;
				row["Description"] = userInfo.Description;
				row["System"] = userInfo.System;
				row["Enable"] = userInfo.Enable;
			}
			else
			{
				// The exception carries the Login, not the ID that was searched for.
				throw new global::OBRETIX.SecurityModule.WinClinet.SecurityManagerUserNotFoundException(userInfo.Login);
			}
			// Only columns whose values changed are marked as modified, and Update writes them
			// back through the command builder.
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);
		}
		
		/// <summary>
		/// An out parameter cannot be used inside an anonymous method, so the result goes into a
		/// captured local first and is copied out afterwards.
		/// </summary>
		public void GetUserInfo(Guid userID, out UserInfo existenceUserInfo)
		{
			// The out parameter must be assigned before its value is copied into the local.
			existenceUserInfo = new UserInfo();
			UserInfo tmpExistenceUserInfo = existenceUserInfo;
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetUserInfo(userID, out tmpExistenceUserInfo, dbComp);});
			// If the worker threw, this line is not reached and the exception reaches the caller.
			existenceUserInfo = tmpExistenceUserInfo;
		}
		
		/// <summary>
		/// Reads one user by ID and throws the not-found exception unless exactly one row matches.
		/// </summary>
		private void _GetUserInfo(Guid userID, out UserInfo existenceUserInfo, SQLCommonDBManager.DBManager dbComp)
		{
			existenceUserInfo = new UserInfo();
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM tblUser WHERE ID = '{0}';", userID);
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count == 1)
			{
				DataRow row = dbComp._dataSet.Tables[0].Rows[0];
				// Each column is cast directly, so a NULL in any column, Description included,
				// throws InvalidCastException.
				existenceUserInfo.ID = (Guid)row["ID"];
				existenceUserInfo.Login = (string)row["Login"];
				existenceUserInfo.Password = (string)row["Password"];
				existenceUserInfo.FullName = (string)row["FullName"];
				existenceUserInfo.Description = (string)row["Description"];
				existenceUserInfo.System = (bool)row["System"];
				existenceUserInfo.Enable = (bool)row["Enable"];
			}
			else
			{ 
				throw new global::OBRETIX.SecurityModule.WinClinet.SecurityManagerUserNotFoundException(userID.ToString());
			}
		}

		/// <summary>
		/// Returns the RoleID of every UserRole row for the user.
		/// </summary>
		public void GetUserRolesIds(Guid userID, out Guid[] rolesIDs)
		{
			Guid[] tmpRolesIDs = new Guid[0];
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetRolesIDsForUser(out tmpRolesIDs, userID, dbComp);});
			rolesIDs = tmpRolesIDs;
		}

		private void _GetRolesIDsForUser(out Guid[] rolesIDs, Guid userID, SQLCommonDBManager.DBManager dbComp)
		{
			// With no links, the result stays null, not an empty array, and GetUserRolesIds passes
			// that null on to its caller.
			rolesIDs = null;
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM UserRole WHERE UserID = '{0}';", userID);
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count > 0)
			{
				// The array is sized to the row count. For example, three link rows give three
				// RoleIDs in the order the rows were returned.
				rolesIDs = new Guid[dbComp._dataSet.Tables[0].Rows.Count];
				for(int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
					rolesIDs[i] = (Guid)dbComp._dataSet.Tables[0].Rows[i]["RoleID"];
			}
		}
		#endregion

		#region AssignUserRole/TakeOffUserRole

		/// <summary>
		/// Adds one UserRole link. Whether a repeated pair fails depends on the table's key.
		/// </summary>
		public void AssignUserRole(Guid userID, Guid roleID)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_AssignUserRole(userID, roleID, dbComp);});
		}

		private void _AssignUserRole(Guid userID, Guid roleID, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = "SELECT * FROM UserRole;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			// Loads only the schema, as in _AddUser, so that Update inserts just the new link.
			dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);
			DataRow dataRow = dbComp._dataSet.Tables[0].NewRow();
			dataRow["UserID"] = userID;
			dataRow["RoleID"] = roleID;
			dbComp._dataSet.Tables[0].Rows.Add(dataRow);
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);		
		}

		/// <summary>
		/// Removes a single user-role link; any other links of the user stay.
		/// </summary>
		public void TakeOffUserRole(Guid userID, Guid roleID)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){TakeOffUserRole(userID, roleID, dbComp);});
		}
		/// <summary>
		/// This public overload runs on a DBManager the caller already holds. Deleting a pair that
		/// does not exist is not treated as an error.
		/// </summary>
		public void TakeOffUserRole(Guid userID, Guid roleID, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM UserRole WHERE UserID = '{0}' AND RoleID = '{1}';", userID, roleID);
			dbComp._sqlCommand.ExecuteNonQuery();		
		}
		#endregion

		/// <summary>
		/// Returns every user in tblUser.
		/// </summary>
		public void GetUsersList(out UserInfo[] existenceUserInfos)
		{
			UserInfo[] tmpExistenceUserInfos = new UserInfo[0];
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetUsersList(out tmpExistenceUserInfos, dbComp);});
			existenceUserInfos = tmpExistenceUserInfos;
		}
		
		private void _GetUsersList(out UserInfo[] userInfos, SQLCommonDBManager.DBManager dbComp)
		{
			// An empty table leaves the result null, not an empty array.
			userInfos = null;
			dbComp._sqlCommand.CommandText = "SELECT * FROM tblUser;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			// Only reading happens here, so no command builder is attached.
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count > 0)
			{
				userInfos = new UserInfo[dbComp._dataSet.Tables[0].Rows.Count];
				for(int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
				{
					DataRow row = dbComp._dataSet.Tables[0].Rows[i];
					UserInfo userInfo = new UserInfo();
					userInfo.ID = (Guid)row["ID"];
					userInfo.Login = (string)row["Login"];
					userInfo.Password = (string)row["Password"];
					userInfo.FullName = (string)row["FullName"];
					userInfo.Description = (string)row["Description"];
					userInfo.System = (bool)row["System"];
					userInfo.Enable = (bool)row["Enable"];
					userInfos[i] = userInfo;
				}
			}
		}
		#endregion			

		#region RoleManager

		#region Add/Remove/Set Role
		
		/// <summary>
		/// roleInfo is a plain value parameter, so the anonymous method can capture it and pass it
		/// by ref without a copy.
		/// </summary>
		public void AddRole(RoleInfo roleInfo)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_AddRole(ref roleInfo, dbComp);});
		}
		
		/// <summary>
		/// Inserts a Role row through the same schema-then-Update pattern as _AddUser.
		/// </summary>
		private void _AddRole(ref RoleInfo roleInfo, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = "SELECT * FROM Role;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

			DataRow dataRow = dbComp._dataSet.Tables[0].NewRow();
			dataRow["ID"] = roleInfo.ID;
			dataRow["Name"] = roleInfo.Name;
			dataRow["Description"] = roleInfo.Description;
			dataRow["System"] = roleInfo.System;
			dbComp._dataSet.Tables[0].Rows.Add(dataRow);
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);			
		}

		/// <summary>
		/// Deletes a role after first clearing everything that refers to it.
		/// </summary>
		public void RemoveRole(Guid roleID)
		{
			// This step throws ArgumentNullException for an empty roleID, before anything has been
			// deleted. After it, the role's permissions and then the role row are removed, each in
			// its own connection call.
			_RemoveRoleFromUserRole(roleID);
			RemoveAllActionPermissionsForRole(roleID);
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_RemoveRole(roleID, dbComp);});
		}

		private void _RemoveRole(Guid roleID, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM Role WHERE ID = '{0}';", roleID);
			dbComp._sqlCommand.ExecuteNonQuery();
		}

		/// <summary>
		/// Overwrites Name, Description and System of an existing role.
		/// </summary>
		public void SetRoleInfo(RoleInfo roleInfo)
		{
			RoleInfo tmpRoleInfo = roleInfo;
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_SetRoleInfo(ref tmpRoleInfo, dbComp);});
		}
		
		private void _SetRoleInfo(ref RoleInfo roleInfo, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM Role WHERE ID = '{0}';", roleInfo.ID);
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			// Exactly one matching row is required. Anything else throws, and nothing is written.
			if (dbComp._dataSet.Tables[0].Rows.Count == 1)
			{
				DataRow row = dbComp._dataSet.Tables[0].Rows[0];
				row["ID"] = roleInfo.ID;
				row["Name"] = roleInfo.Name;
				row["Description"] = roleInfo.Description;
				row["System"] = roleInfo.System;
			}
			else
			{
				// The exception names the role by its Name, not by its ID.
				throw new global::OBRETIX.SecurityModule.WinClinet.SecurityManagerRoleNotFoundException(roleInfo.Name);
			}
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);
		}
		/// <summary>
		/// Copies the result through a captured local because out parameters cannot be captured by
		/// the anonymous method.
		/// </summary>
		public void GetRoleInfo(Guid roleID, out RoleInfo roleInfo)
		{
			roleInfo = new RoleInfo();
			RoleInfo tmpRoleInfo = roleInfo;
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetRoleInfo(roleID, out tmpRoleInfo, dbComp);});
			roleInfo = tmpRoleInfo;
		}
		
		/// <summary>
		/// Reads one role by ID. A NULL in any column throws, because each column is cast directly.
		/// </summary>
		private void _GetRoleInfo(Guid roleID, out RoleInfo roleInfo, SQLCommonDBManager.DBManager dbComp)
		{
			roleInfo = new RoleInfo();
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM Role WHERE ID = '{0}';", roleID);
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count == 1)
			{
				DataRow row = dbComp._dataSet.Tables[0].Rows[0];
				roleInfo.ID = (Guid)row["ID"];
				roleInfo.Name = (string)row["Name"];
				roleInfo.Description = (string)row["Description"];
				roleInfo.System = (bool)row["System"];
			}
			else
			{ 
				throw new global::OBRETIX.SecurityModule.WinClinet.SecurityManagerRoleNotFoundException(roleID.ToString());
			}
		}

		/// <summary>
		/// Adds one ActionPermission row. RoleID, ActionID and OwnerID are all taken from the
		/// caller.
		/// </summary>
		public void AddActionPermission(ActionPermissionInfo actionPermissionInfo)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_AddActionPermission(actionPermissionInfo, dbComp);});
		}

		private void _AddActionPermission(ActionPermissionInfo actionPermissionInfo, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = "SELECT * FROM ActionPermission;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			// Only the schema is loaded, so the update inserts just this row.
			dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

			DataRow dataRow = dbComp._dataSet.Tables[0].NewRow();
			dataRow["RoleID"] = actionPermissionInfo.RoleID;
			dataRow["ActionID"] = actionPermissionInfo.ActionID;
			dataRow["OwnerID"] = actionPermissionInfo.OwnerID;
			dbComp._dataSet.Tables[0].Rows.Add(dataRow);
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);			
		}

		/// <summary>
		/// Deletes the permission only where RoleID, OwnerID and ActionID all match the given
		/// values.
		/// </summary>
		public void RemoveActionPermission(ActionPermissionInfo actionPermissionInfo)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_RemoveActionPermission(actionPermissionInfo, dbComp);});
		}

		private void _RemoveActionPermission(ActionPermissionInfo actionPermissionInfo, SQLCommonDBManager.DBManager dbComp)
		{
			// A triple with no match deletes nothing and raises no error.
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM ActionPermission WHERE RoleID = '{0}' AND OwnerID = '{1}' AND ActionID = '{2}';", actionPermissionInfo.RoleID, actionPermissionInfo.OwnerID, actionPermissionInfo.ActionID);
			dbComp._sqlCommand.ExecuteNonQuery();
		}
		#endregion
		
		#region GetRolesList
		/// <summary>
		/// Returns every role in the Role table.
		/// </summary>
		public void GetRolesList(out RoleInfo[] roleInfos)
		{
			RoleInfo[] tmpRoleInfos = new RoleInfo[0];
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetRolesList(out tmpRoleInfos, dbComp);});
			roleInfos = tmpRoleInfos;
		}
		
		private void _GetRolesList(out RoleInfo[] roleInfos, SQLCommonDBManager.DBManager dbComp)
		{
			// No roles gives null rather than an empty array.
			roleInfos = null;
			dbComp._sqlCommand.CommandText = "SELECT * FROM Role;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count > 0)
			{
				roleInfos = new RoleInfo[dbComp._dataSet.Tables[0].Rows.Count];
				for(int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
				{
					DataRow row = dbComp._dataSet.Tables[0].Rows[i];
					RoleInfo roleInfo = new RoleInfo();
					roleInfo.ID = (Guid)row["ID"];
					roleInfo.Name = (string)row["Name"];
					roleInfo.Description = (string)row["Description"];
					roleInfo.System = (bool)row["System"];
					roleInfos[i] = roleInfo;
				}
			}
		}
	
		#endregion

		#region _RemoveUserFromUserRole
		
		/// <summary>
		/// Rejects an empty userID, then deletes all of that user's role links on its own
		/// connection call.
		/// </summary>
		private void _RemoveUserFromUserRole(Guid userID)
		{
			if(userID == Guid.Empty)
			{
				throw new ArgumentNullException("userID");
			}
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_RemoveUserFromUserRole(userID, dbComp);});
		}

		private void _RemoveUserFromUserRole(Guid userID, SQLCommonDBManager.DBManager dbComp)
		{
			// Removes every link of the user at once. Zero matching rows is not an error.
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM UserRole WHERE UserID = '{0}';", userID);
			dbComp._sqlCommand.ExecuteNonQuery();
		}
		#endregion			

		#region _RemoveRoleFromUserRole
		/// <summary>
		/// Rejects an empty roleID, then deletes every link of that role. RemoveRole relies on this
		/// check.
		/// </summary>
		private void _RemoveRoleFromUserRole(Guid roleID)
		{
			if(roleID == Guid.Empty)
			{
				throw new ArgumentNullException("roleID");
			}
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_RemoveRoleFromUserRole(roleID, dbComp);});
		}

		private void _RemoveRoleFromUserRole(Guid roleID, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM UserRole WHERE RoleID = '{0}';", roleID);
			dbComp._sqlCommand.ExecuteNonQuery();
		}
		#endregion			

		#region GetRoleActionPermissions

		/// <summary>
		/// Returns the permissions granted to a role, read from the ActionPermission table.
		/// </summary>
		public void GetRoleActionPermissions(Guid roleID, out ActionPermissionInfo[] actionPermissionInfos)
		{
			ActionPermissionInfo[] tmpActionPermissionInfos = new ActionPermissionInfo[0];
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetRoleActionPermissions(roleID, out tmpActionPermissionInfos, dbComp);});
			actionPermissionInfos = tmpActionPermissionInfos;
		}

		private void _GetRoleActionPermissions(Guid roleID, out ActionPermissionInfo[] actionPermissionInfos, SQLCommonDBManager.DBManager dbComp)
		{
			// Unlike the user and role lists, this one starts as an empty array, so a role without
			// permissions yields length 0, not null.
			actionPermissionInfos = new ActionPermissionInfo[0];
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM ActionPermission WHERE RoleID = '{0}';" , roleID);
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count > 0)
			{
				actionPermissionInfos = new ActionPermissionInfo[dbComp._dataSet.Tables[0].Rows.Count ];
				for(int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
				{
					DataRow dataRow = dbComp._dataSet.Tables[0].Rows[i];
					ActionPermissionInfo actionPermissinInfo = new ActionPermissionInfo();
					actionPermissinInfo.ActionID = (Guid)dataRow["ActionID"];
					actionPermissinInfo.OwnerID = (Guid)dataRow["OwnerID"];
					actionPermissinInfo.RoleID = (Guid)dataRow["RoleID"];
					actionPermissionInfos[i] = actionPermissinInfo;
				}
			}
		}
		#endregion

		#region RemoveAllActionPermissionsForOwner/... 	

		/// <summary>
		/// Метод, который удаляет все права для указанного владельца
		/// </summary>
		public void RemoveAllActionPermissionsForOwner(Guid ownerID)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_RemoveAllActionPermissionsForOwner(ownerID, dbComp);});
		}

		/// <summary>
		/// Deletes every permission whose OwnerID matches, whatever its role or action.
		/// </summary>
		private void _RemoveAllActionPermissionsForOwner(Guid ownerID, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM ActionPermission WHERE OwnerID = '{0}';", ownerID);
			dbComp._sqlCommand.ExecuteNonQuery();
		}

		public void RemoveAllActionPermissionsForRole(Guid roleID)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_RemoveAllActionPermissionsForRole(roleID, dbComp);});
		}
		/// <summary>
		/// Deletes every permission of the role. RemoveRole calls this before it deletes the role
		/// row.
		/// </summary>
		private void _RemoveAllActionPermissionsForRole(Guid roleID, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = String.Format("DELETE FROM ActionPermission WHERE RoleID = '{0}';", roleID);
			dbComp._sqlCommand.ExecuteNonQuery();
		}
		#endregion		


		#endregion

		#region SessionManager

		/// <summary>
		/// Records a new EditSession row from sessionInfo. EndDateTime is not set here.
		/// </summary>
		public void CreateSession(SessionInfo sessionInfo)
		{
			SessionInfo tmpSessionInfo = sessionInfo;
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_createSession(ref tmpSessionInfo, dbComp);});
		}

		/// <summary>
		/// Uses the same schema-only fill as the other inserts, so Update inserts this single row.
		/// </summary>
		private void _createSession(ref SessionInfo sessionInfo, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = "SELECT * FROM EditSession;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.FillSchema(dbComp._dataSet, SchemaType.Source);

			DataRow dataRow = dbComp._dataSet.Tables[0].NewRow();
			dataRow["ID"] = sessionInfo.ID;
			dataRow["UserID"] = sessionInfo.UserID;
			// The column is spelled IPadress, while the property is IPaddress. Both names have to
			// stay as they are.
			dataRow["IPadress"] = sessionInfo.IPaddress;
			dataRow["RemotingPortType"] = sessionInfo.RemotingPortType;
			dataRow["BeginDateTime"] = sessionInfo.BeginDateTime;
			dataRow["IsClosed"] = sessionInfo.IsClosed;
			dbComp._dataSet.Tables[0].Rows.Add(dataRow);
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);			
		}
		/// <summary>
		/// Marks a stored session as closed at endTime.
		/// </summary>
		public void CloseSession(Guid sessionID, DateTime endTime)
		{
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_closeSession(sessionID, endTime, dbComp);});
		}
		
		private void _closeSession(Guid sessionID, DateTime endTime, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM EditSession WHERE ID = '{0}';", sessionID);
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			// A session that is missing or not unique throws, and nothing is updated.
			if (dbComp._dataSet.Tables[0].Rows.Count == 1)
			{
				DataRow row =dbComp._dataSet.Tables[0].Rows[0];
				// The end time and the closed flag are set together. GetOpenedSessionIDsList then
				// stops listing the session because IsClosed is no longer 0.
				row["EndDateTime"] = endTime;
				row["IsClosed"] = true;
			}
			else
			{
				throw new global::OBRETIX.SecurityModule.WinClinet.SecurityManagerSessionNotFoundException(sessionID.ToString());
			}
			dbComp._sqlDataAdapter.Update(dbComp._dataSet);	
		}

		/// <summary>
		/// Reads one session by ID through a captured local, as the other single-item getters do.
		/// </summary>
		public void GetSessionInfo(Guid sessionID, out SessionInfo sessionInfo)
		{
			SessionInfo tmpSessionInfo = new SessionInfo();
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetSessionInfo(sessionID, out tmpSessionInfo, dbComp);});
			sessionInfo = tmpSessionInfo;
		}

		private void _GetSessionInfo(Guid sessionID, out SessionInfo sessionInfo, SQLCommonDBManager.DBManager dbComp)
		{
			sessionInfo = new SessionInfo();
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM EditSession WHERE ID = '{0}';", sessionID);
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count == 1)
			{
				DataRow row = dbComp._dataSet.Tables[0].Rows[0];
				sessionInfo.ID = (Guid)row["ID"];
				sessionInfo.UserID = (Guid)row["UserID"];
				// An "as" cast turns a NULL address into a null string instead of throwing.
				sessionInfo.IPaddress = row["IPadress"] as string;
				sessionInfo.RemotingPortType = (int)row["RemotingPortType"];
				// A NULL time becomes default(DateTime), 0001-01-01 00:00, so callers see that
				// value rather than an exception. This also applies to a session that is still
				// open and has no EndDateTime yet.
				sessionInfo.BeginDateTime = ((row["BeginDateTime"] is DBNull) ? new DateTime() : (DateTime)row["BeginDateTime"]);
				sessionInfo.EndDateTime = ((row["EndDateTime"] is DBNull) ? new DateTime() : (DateTime)row["EndDateTime"]);
				sessionInfo.IsClosed = (bool)row["IsClosed"];
			}
			else
			{
				throw new global::OBRETIX.SecurityModule.WinClinet.SecurityManagerSessionNotFoundException(sessionID.ToString());
			}
		}
		
		/// <summary>
		/// Returns the IDs of all sessions, with no filter.
		/// </summary>
		public void GetSessionIDsList(out Guid[] sessionIDs)
		{
			Guid[] tmpSessionIDs = new Guid[0];
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetSessionIDsList(out tmpSessionIDs, dbComp, null);});
			sessionIDs = tmpSessionIDs;
		}
		
		/// <summary>
		/// Shared by both ID-list methods. The where argument is inserted into the SQL text exactly
		/// as given.
		/// </summary>
		private void _GetSessionIDsList(out Guid[] sessionIDs, SQLCommonDBManager.DBManager dbComp, string where)
		{
			// A null filter gives "SELECT * FROM EditSession ;", and the open-session filter gives
			// "SELECT * FROM EditSession WHERE IsClosed = 0;".
			dbComp._sqlCommand.CommandText = String.Format("SELECT * FROM EditSession {0};", (where == null ? String.Empty : where));
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			// The array always exists and is sized to the row count, so no matching sessions gives
			// length 0.
			sessionIDs = new Guid[dbComp._dataSet.Tables[0].Rows.Count];
			for(int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
			{
				DataRow row = dbComp._dataSet.Tables[0].Rows[i];
				sessionIDs[i] = (Guid)row["ID"];
			}
		}
		public void GetOpenedSessionIDsList(out Guid[] sessionIDs)
		{
			// IsClosed is compared with 0, so only sessions still marked open are listed.
			string where = "WHERE IsClosed = 0";
			Guid[] tmpSessionIDs = new Guid[0];
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetSessionIDsList(out tmpSessionIDs, dbComp, where);});
			sessionIDs = tmpSessionIDs;	
		}
		
		/// <summary>
		/// Returns a full SessionInfo for every session in EditSession.
		/// </summary>
		public void GetSessionInfosList(out SessionInfo[] sessionInfos)
		{
			SessionInfo[] tmpSessionInfos = new SessionInfo[0];
			InitConnection(delegate(SQLCommonDBManager.DBManager dbComp){_GetSessionInfosList(out tmpSessionInfos, dbComp);});
			sessionInfos = tmpSessionInfos;
		}

		private void _GetSessionInfosList(out SessionInfo[] sessionInfos, SQLCommonDBManager.DBManager dbComp)
		{
			dbComp._sqlCommand.CommandText = "SELECT * FROM EditSession;";
			dbComp._sqlDataAdapter.SelectCommand = dbComp._sqlCommand;
			dbComp._sqlCmdBuilder.DataAdapter = dbComp._sqlDataAdapter;
			dbComp._sqlDataAdapter.Fill(dbComp._dataSet);
			if (dbComp._dataSet.Tables[0].Rows.Count > 0)
			{
				sessionInfos = new SessionInfo[dbComp._dataSet.Tables[0].Rows.Count];
				for(int i = 0; i < dbComp._dataSet.Tables[0].Rows.Count; i++)
				{
					DataRow row = dbComp._dataSet.Tables[0].Rows[i];
					sessionInfos[i] = new SessionInfo();
					sessionInfos[i].ID = (Guid)row["ID"];
					sessionInfos[i].UserID = (Guid)row["UserID"];
					// Here IPadress and BeginDateTime are cast directly, so a NULL in either
					// throws InvalidCastException. Only EndDateTime is mapped to
					// default(DateTime).
					sessionInfos[i].IPaddress = (string)row["IPadress"];
					sessionInfos[i].RemotingPortType = (int)row["RemotingPortType"];
					sessionInfos[i].BeginDateTime = (DateTime)row["BeginDateTime"];
					sessionInfos[i].EndDateTime = ((row["EndDateTime"] is DBNull) ? new DateTime() : (DateTime)row["EndDateTime"]);
					sessionInfos[i].IsClosed = (bool)row["IsClosed"];
				}
			}
			else
				sessionInfos = new SessionInfo[0];
		}

		#endregion		
	}
}

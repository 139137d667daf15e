/*
 * Keeps every user record and its assigned role IDs in memory, keyed by user ID, and writes each
 * change through to the system's data transactions. One user is loaded from, and saved as, one
 * binary block holding a User element followed by one Role element per assigned role. Each
 * mutating method first validates against the in-memory dictionary and then updates storage and
 * memory. In most of them, when storage throws, memory is put back as it was, the error is logged
 * through the owner and DataBaseError is returned. Lookups and the login check read only the
 * in-memory data.
 */
using WT.DataBase.Setting;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;
using OBRETIX.SecurityModule.Common;

using CountDict = System.Collections.Generic.Dictionary<System.Guid, OBRETIX.SecurityModule.Server.UserManager.UserContainer>;

namespace OBRETIX.SecurityModule.Server
{
    internal class UserManager
	{
        /// <summary>
        /// Owner module, used as the log source and as the route to SysEnviroment for saving
        /// transactions.
        /// </summary>
        readonly SecurityModule _owner;

        /// <summary>
        /// Список всех пользователей
        /// </summary>
        private readonly CountDict _Users = new CountDict();

        /// <summary>
        /// Конструктор для загрузки модуля из базы данных
        /// </summary>
        /// <param name="dbUsers">Пользователи загружаемые из БД</param>
        /// <param name="owner">Класс, которому принадлежит создаваемый объект</param>
        public UserManager(System.Collections.Generic.IEnumerable<TransactionElementDoubleIndexed> dbUsers, SecurityModule owner)
        {
            _owner = owner;
            // Each element is one user's saved block; the callback below runs once per tag read
            // from it.
            foreach (TransactionElementDoubleIndexed transactionElementDoubleIndexed in dbUsers)
            {
                UserInfo info = new UserInfo();
                var vRoleIDList = new System.Collections.Generic.List<System.Guid>();
                // Set only when a User tag is seen; a block without one is rejected after parsing.
                bool bUserInfo = false;
                System.Guid id;
                BINSavedData.LoadFrom(transactionElementDoubleIndexed.Data, delegate(IDataLoadTag iTag)
                                                                           {
                                                                               switch (iTag.Name)
                                                                               {
                                                                                   case EDefault.User:

                                                                                       info.Load(iTag);
                                                                                       bUserInfo = true;
                                                                                       break;
                                                                                   case EDefault.Role:
                                                                                       // Each Role tag contributes one role ID from its ID
                                                                                       // attribute, in the order DBSaveUser wrote them.
                                                                                       iTag.GetAttribute(EDefault.ID, out id);
                                                                                       vRoleIDList.Add(id);
                                                                                       break;
                                                                               }
                                                                           }
                                                 );
                // A block with no User tag throws, which stops the loading of all remaining users;
                // a repeated user ID also throws, from Dictionary.Add.
                if (bUserInfo)
                    _Users.Add(info.ID, new UserContainer(info, vRoleIDList.ToArray()));
                else
                    throw new System.ArgumentException("Не верный блок данных");
            }
        }
		/// <summary>
		/// Конструктор для создания нового модуля
		/// </summary>
        public UserManager(SecurityModule owner)
        {
			_owner = owner;
        }
        /// <summary>
        /// Checks run in this order: empty login, then a login already taken ignoring case under
        /// the given culture, then an ID already present or Guid.Empty. For example, with "admin"
        /// stored, adding "Admin" returns UserAlreadyExsist before the ID is looked at.
        /// </summary>
        public SecurityErrors AddUser(UserInfo userInfo, System.Globalization.CultureInfo culture)
        {
            if (userInfo.Login == string.Empty)
                return SecurityErrors.InvalidUserName;
            foreach (System.Collections.Generic.KeyValuePair<System.Guid, UserContainer> container in _Users)
                if (userInfo.Login.ToUpper(culture) == container.Value.userInfo.Login.ToUpper(culture))
                    return SecurityErrors.UserAlreadyExsist;
            if (_Users.ContainsKey(userInfo.ID) || userInfo.ID == System.Guid.Empty)
                return SecurityErrors.InvalidUserID;
            // The user goes into the dictionary before saving because DBSaveUser serializes the
            // record from _Users; the new container starts with no roles.
            _Users.Add(userInfo.ID, new UserContainer(userInfo, null));

            try
            {
                DBSaveUser(userInfo.ID);
                return SecurityErrors.OK;
            }
            catch (System.Exception e)
            {
                // Undoes the in-memory add so memory matches storage after the failed save.
                _Users.Remove(userInfo.ID);
                Ralvatix.TDS.Tools.LogSupport.SystemLog.Message(_owner, (int)SysMessages.SysMessage.AddUser, Ralvatix.TDS.Tools.LogSupport.LogGravity.Error, e);
                return SecurityErrors.DataBaseError;
            }
        }
        public SecurityErrors RemoveUser(System.Guid userID)
        {
            if (!_Users.ContainsKey(userID))
                return SecurityErrors.UserNotFound;
            try
            {
                // Storage is erased first and memory only afterwards, so a failed erase leaves the
                // user in place and the method returns DataBaseError.
                DBDeleteUser(userID);
                _Users.Remove(userID);
                return SecurityErrors.OK;
            }
            catch (System.Exception e)
            {
                Ralvatix.TDS.Tools.LogSupport.SystemLog.Message(_owner, (int)SysMessages.SysMessage.RemoveUser, Ralvatix.TDS.Tools.LogSupport.LogGravity.Error, e);
                return SecurityErrors.DataBaseError;
            }
        }
        /// <summary>
        /// Rejects a login held by a different user, compared in upper case under the given
        /// culture; renaming a user to its own login in another case passes.
        /// </summary>
        public SecurityErrors SetUserInfo(ref UserInfo userInfo, System.Globalization.CultureInfo culture)
        {
            if (!_Users.ContainsKey(userInfo.ID))
                return SecurityErrors.UserNotFound;
            foreach (UserContainer container in _Users.Values)
                if (container.userInfo.Login.ToUpper(culture) == userInfo.Login.ToUpper(culture) &&
                    container.userInfo.ID != userInfo.ID)
                {
                    // Through the ref parameter the caller gets back the stored login in place of
                    // the rejected one.
                    userInfo.Login = _Users[userInfo.ID].userInfo.Login;
                    return SecurityErrors.UserAlreadyExsist;
                }
            UserInfo oldInfo = _Users[userInfo.ID].userInfo;
            try
            {
                // The stored password overwrites whatever the caller sent, so this method never
                // changes a password; that goes through ChangeUserPassword.
                userInfo.Password = _Users[userInfo.ID].userInfo.Password;
                _Users[userInfo.ID].SetUserInfo(userInfo);

                DBSaveUser(userInfo.ID);
                return SecurityErrors.OK;
            }
            catch (System.Exception e)
            {
                // Puts back the record held before the update.
                _Users[userInfo.ID].SetUserInfo(oldInfo);
                Ralvatix.TDS.Tools.LogSupport.SystemLog.Message(_owner, (int)SysMessages.SysMessage.SetUserInfo, Ralvatix.TDS.Tools.LogSupport.LogGravity.Error, e);
                return SecurityErrors.DataBaseError;
            }
        }
        /// <summary>
        /// With bReset set the old password is not checked; otherwise it must equal the stored one
        /// exactly. Possible results are UserNotFound, InvalidPassword, DataBaseError and OK.
        /// </summary>
        internal SecurityErrors ChangeUserPassword(System.Guid vUserID, string oldPassword, string newPassword, bool bReset)
        {
            UserContainer container;
            if (_Users.TryGetValue(vUserID, out container))
            {
                if (bReset || container.userInfo.Password == oldPassword)
                {
                    // The parameter is reused to hold the stored password so it can be restored if
                    // saving fails.
                    oldPassword = container.userInfo.Password;
                    try
                    {
                        container.SetPassword(newPassword);
                        DBSaveUser(container.userInfo.ID);
                    }
                    catch (System.Exception e)
                    {
                        container.SetPassword(oldPassword);
                        Ralvatix.TDS.Tools.LogSupport.SystemLog.Message(_owner, (int)SysMessages.SysMessage.ChangeUserPassword, Ralvatix.TDS.Tools.LogSupport.LogGravity.Error, e);
                        return SecurityErrors.DataBaseError;
                    }
                    return SecurityErrors.OK;
                }
                return SecurityErrors.InvalidPassword;
            }
            return SecurityErrors.UserNotFound;
        }
        /// <summary>
        /// On a miss the out value is a new UserInfo whose Login is the ID's text, so a caller that
        /// shows it anyway displays the GUID.
        /// </summary>
        public SecurityErrors GetUserInfo(System.Guid userID, out UserInfo existenceUserInfo)
        {
            UserContainer userContainer;
            if (_Users.TryGetValue(userID, out userContainer))
            {
                existenceUserInfo = userContainer.userInfo;
                return SecurityErrors.OK;
            }
            existenceUserInfo = new UserInfo();
            existenceUserInfo.Login = userID.ToString();
            return SecurityErrors.UserNotFound;
        }
        /// <summary>
        /// Lazily yields each stored record; changing _Users while a caller is still enumerating
        /// makes the dictionary enumerator throw InvalidOperationException.
        /// </summary>
        public System.Collections.Generic.IEnumerable<UserInfo> UsersList
        {
            get
            {
                foreach (System.Collections.Generic.KeyValuePair<System.Guid, UserContainer> kvp in _Users)
                    yield return kvp.Value.userInfo;
            }
        }
        /// <summary>
        /// Hands out the container's own list object, so the caller sees later role changes; roles
        /// is null when the user is unknown.
        /// </summary>
        public SecurityErrors GetUserRoles(System.Guid userId, out System.Collections.Generic.IList<System.Guid> roles)
        {
            UserContainer usr;
            if (_Users.TryGetValue(userId, out usr))
            {
                roles = usr.roles;
                return SecurityErrors.OK;
            }
            roles = null;
            return SecurityErrors.UserNotFound;
        }
        /// <summary>
        /// Returns RoleAlreadyExsist for a role the user already has, so the list holds no
        /// duplicates; the role ID is not checked against any role list here.
        /// </summary>
        public SecurityErrors AssignUserRole(System.Guid userID, System.Guid roleID)
        {
            UserContainer usr;
            if (_Users.TryGetValue(userID, out usr))
            {
                if (usr.roles.Contains(roleID))
                    return SecurityErrors.RoleAlreadyExsist;
                try
                {
                    // Added before saving because DBSaveUser writes the roles from memory; removed
                    // again if the save throws.
                    usr.roles.Add(roleID);
                    DBSaveUser(usr.userInfo.ID);
                    return SecurityErrors.OK;
                }
                catch(System.Exception e)
                {
                    usr.roles.Remove(roleID);
                    Ralvatix.TDS.Tools.LogSupport.SystemLog.Message(_owner, (int)SysMessages.SysMessage.AssignUserRole, Ralvatix.TDS.Tools.LogSupport.LogGravity.Error, e);
                    return SecurityErrors.DataBaseError;
                }
            }
            return SecurityErrors.UserNotFound;
        }

        public SecurityErrors TakeOffUserRole(System.Guid userID, System.Guid roleID)
        {
            UserContainer usr;
            if (_Users.TryGetValue(userID, out usr))
            {
                // Returns RoleNotFound when the role is not assigned to this user.
                if (!usr.roles.Contains(roleID))
                    return SecurityErrors.RoleNotFound;
                try
                {
                    usr.roles.Remove(roleID);
                    DBSaveUser(usr.userInfo.ID);
                    return SecurityErrors.OK;
                }
                catch(System.Exception e)
                {
                    Ralvatix.TDS.Tools.LogSupport.SystemLog.Message(_owner, (int)SysMessages.SysMessage.TakeOffUserRole, Ralvatix.TDS.Tools.LogSupport.LogGravity.Error, e);
                    return SecurityErrors.DataBaseError;
                }
            }
            return SecurityErrors.UserNotFound;
        }

        /// <summary>
        /// Takes a deleted role's ID off every user that holds it and saves each changed user; an
        /// exception from a save is not caught here and propagates to the caller.
        /// </summary>
        internal void AfterRemoveRole(System.Guid vID)
        {
            foreach (var usr in _Users.Values)
            {
                if(usr.roles.Contains(vID))
                {
                    usr.RemoveRole(vID);
                    DBSaveUser(usr.userInfo.ID);
                }
            }
        }

        /// <summary>
        /// Matches the login exactly, case included, and stops at the first match. The result is
        /// false both for an unknown login and for a wrong password, but in the second case info
        /// already holds the found user.
        /// </summary>
        public bool FindUser(string login, string password, out UserInfo info)
        {
            foreach (UserContainer container in _Users.Values)
            {
                if (login == container.userInfo.Login)
                {
                    info = container.userInfo;
                    return password == container.userInfo.Password;
                }
            }
            info = new UserInfo();
            return false;
        }

        /// <summary>
        /// Builds a Modify transaction under the users parent ID. Its data is the user record
        /// followed by one Role element with an ID attribute per assigned role, the layout the
        /// loading constructor reads. The user must already be in _Users.
        /// </summary>
        private void DBSaveUser(System.Guid vUserID)
		{
            var transaction = SecuritySavingModule.GetDataContainer(ESaveCellOp.Modify);

			transaction.ParentID = SecurityModule.UsersDbId;
            transaction.ID = vUserID;
			transaction.Data = BINSavedData.SaveTo(delegate(IDataSaver saver)
				   {
					   _Users[vUserID].userInfo.Save(saver, true);
					   foreach(System.Guid vID in _Users[vUserID].roles)
					   {
						   saver.WriteStartElement(EDefault.Role);
						   saver.WriteAttribute(EDefault.ID, vID);
						   saver.WriteEndElement();
					   }
				   });
			_owner.SysEnviroment.SaveDataTransaction(transaction);
		}

        private void DBDeleteUser(System.Guid vUserID)
		{
			// An Erase transaction carries only the parent and user IDs; no data block is written.
			var transaction = SecuritySavingModule.GetDataContainer(ESaveCellOp.Erase);
			transaction.ParentID = SecurityModule.UsersDbId;
			transaction.ID = vUserID;
			_owner.SysEnviroment.SaveDataTransaction(transaction);
		}

        /// <summary>
        /// Holds one user's record together with its assigned role IDs.
        /// </summary>
        public class UserContainer
        {
            private UserInfo _userInfo;
            readonly System.Collections.Generic.List<System.Guid> _roles;

            public UserContainer(UserInfo info, System.Collections.Generic.IEnumerable<System.Guid> roles)
            {
                _userInfo = info;
                // The roles are copied into a new list, and null gives an empty one, so every
                // container has a usable list.
                if (roles != null)
                    _roles = new System.Collections.Generic.List<System.Guid>(roles);
                else
                    _roles = new System.Collections.Generic.List<System.Guid>();
            }

            public UserInfo userInfo { get { return _userInfo; } }

            public System.Collections.Generic.IList<System.Guid> roles { get { return _roles; } }

            public void RemoveRole(System.Guid vID)
            {
                _roles.Remove(vID);
            }

            public void SetPassword(string password)
            {
                _userInfo.Password = password;
            }

            public void SetUserInfo(UserInfo info)
            {
                _userInfo = info;
            }
        }
	}
}

/*
 * Keeps security roles in memory, keyed by role ID, each with its list of action permissions,
 * along with a table of registered secured objects keyed by object ID. The first constructor
 * rebuilds roles from stored binary records. Each later change is validated, applied to memory,
 * and then persisted by rewriting the role's whole record through DBSaveRole. Permission
 * assignment and removal check every entry's role, object and action before changing anything.
 * Results are returned as SecurityErrors codes, and persistence exceptions are logged and turned
 * into DataBaseError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ralvatix.TDS.Tools.Security;
using OBRETIX.SecurityModule.Common;
using Ralvatix.TDS.Tools.LogSupport;
using WT.DataBase.Setting;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;

namespace OBRETIX.SecurityModule.Server
{
    /// <summary>Класс внутреннего управления ролями безопасности.</summary>
    internal class RoleManager
    {
        /// <summary>Класс описывает контейнер роли безопасности.</summary>
        public class RoleContainer
        {
            /// <summary>Информация о роли.</summary>
            RoleInfo _roleInfo;

            /// <summary>Разрешения роли.</summary>
            readonly List<ActionPermissionInfo> _actions;

            /// <summary>Конструктор контейнера роли безопасности.</summary>
            /// <param name="info">Информация о роли.</param>
            /// <param name="actions">Разрешения роди.</param>
            public RoleContainer(RoleInfo info, IEnumerable<ActionPermissionInfo> actions)
            {
                _roleInfo = info;
                // The supplied permissions are copied into a new list, so later changes to the
                // caller's sequence do not reach the container. A null sequence gives an empty
                // list, so _actions is never null.
                if (actions != null)
                    _actions = new List<ActionPermissionInfo>(actions);
                else
                    _actions = new List<ActionPermissionInfo>();
            }

            /// <summary>Информация о роли.</summary>
            public RoleInfo roleInfo
            {
                get { return _roleInfo; }
                // SetRole uses this setter to replace the whole role description in place. The
                // permission list is left untouched.
                set { _roleInfo = value; }
            }

            /// <summary>Список разрешений роли.</summary>
            public IList<ActionPermissionInfo> actions { get { return _actions; } }

            /// <summary>Проверяет содержит ли роль разрешения на действия описанные в информации о разрешении.</summary>
            /// <param name="info">Информация о разрешении.</param>
            /// <returns>Результат проверки.</returns>
            public bool ContainsAction(ActionPermissionInfo info)
            {
                // A match needs only OwnerID and ActionID to be equal. RoleID and any other fields
                // of the permission are not compared.
                foreach (ActionPermissionInfo api in _actions)
                    if (api.OwnerID == info.OwnerID && api.ActionID == info.ActionID)
                        return true;
                return false;
            }

            /// <summary>Удаляет указанное разрешение.</summary>
            /// <param name="info">Информация о разрешении, подлежащем удалению.</param>
            public void RemoveAction(ActionPermissionInfo info)
            {
                // Only the first matching entry is removed. The break is required because changing
                // a List while a foreach is running over it makes the next MoveNext throw
                // InvalidOperationException.
                foreach (ActionPermissionInfo api in _actions)
                    if (api.OwnerID == info.OwnerID && api.ActionID == info.ActionID)
                    {
                        _actions.Remove(api);
                        break;
                    }
            }

            /// <summary>
            /// This overload takes raw IDs instead of a permission record.
            /// CheckRoleActionPermissions calls it.
            /// </summary>
            internal bool ContainsAction(Guid vObject, Guid vActionID)
            {
                foreach (ActionPermissionInfo api in _actions)
                    if (api.OwnerID == vObject && api.ActionID == vActionID)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// The owning module is used for log messages, for the user manager in RemoveRole, and for
        /// the system environment in the save methods.
        /// </summary>
        private readonly SecurityModule _owner;

        /// <summary>Ролей.</summary> <remarks>ключ -  ID роли.</remarks>
        private readonly Dictionary<Guid, RoleContainer> _Roles = new Dictionary<Guid, RoleContainer>();

        /// <summary>Список защищённых обьектов.</summary> <remarks>ключ -  идентификатор обьекта.</remarks>
        private readonly Dictionary<Guid, ISecurityActions> _SecuredObjects = new Dictionary<Guid, ISecurityActions>();

        public RoleManager(IEnumerable<TransactionElementDoubleIndexed> dbUsers, SecurityModule owner)
        {
            _owner = owner;
            foreach (TransactionElementDoubleIndexed e in dbUsers)
            {
                // Records with empty Data are skipped without being parsed.
                if (e.Data.Length > 0)
                {
                    // определяем о чём информация
                    RoleInfo role = new RoleInfo();
                    bool bRoleInfo = false;
                    List<ActionPermissionInfo> actions = new List<ActionPermissionInfo>();

                    // разбираем данные
                    BINSavedData.LoadFrom(e.Data,
                        delegate(IDataLoadTag iTag)
                        {
                            // A Role tag fills the role description and marks the record as valid.
                            // Each Action tag becomes one permission, and any other tag is
                            // ignored.
                            switch (iTag.Name)
                            {
                                case EDefault.Role:
                                    role.Load(iTag);
                                    bRoleInfo = true;
                                    break;

                                case EDefault.Action:
                                    ActionPermissionInfo api = new ActionPermissionInfo();
                                    api.Load(iTag);
                                    actions.Add(api);
                                    break;
                                default:
                                    break;
                            }
                        });
                    // A record that carries permissions but no Role tag throws ArgumentException,
                    // and construction stops. A second record with the same role ID makes
                    // Dictionary.Add throw.
                    if (bRoleInfo)
                        _Roles.Add(role.ID, new RoleContainer(role, actions));
                    else
                        throw new ArgumentException("Не верный блок данных");
                }
            }
        }

        /// <summary>
        /// With no stored data, both the role table and the secured-object table start out empty.
        /// </summary>
        public RoleManager(SecurityModule owner)
        {
           _owner = owner;
        }

        /// <summary>Список ролей.</summary>
        public IEnumerable<RoleInfo> RoleList { get { foreach (RoleContainer rc in _Roles.Values) yield return rc.roleInfo; } }

        /// <summary>
        /// Checks run in this order: the ID, which must be non-empty and unused; then the name,
        /// which must be unique ignoring case under the given culture; then the name length. For
        /// example, adding "admin" when "Admin" already exists returns RoleAlreadyExsist, because
        /// both names upper-case to the same string.
        /// </summary>
        internal SecurityErrors AddRole(RoleInfo info, CultureInfo culture)
        {
            if (_Roles.ContainsKey(info.ID) || info.ID == Guid.Empty)
                return SecurityErrors.InvalidRoleID;

            foreach (RoleInfo ri in RoleList)
                if (ri.Name.ToUpper(culture) == info.Name.ToUpper(culture))
                    return SecurityErrors.RoleAlreadyExsist;

            // A valid name has between 1 and 254 characters.
            if (info.Name == String.Empty || info.Name.Length > 254)
                return SecurityErrors.InvalidRoleName;

            try
            {
                // The role must be in _Roles before DBSaveRole runs, because that method reads the
                // role back from the dictionary.
                _Roles.Add(info.ID, new RoleContainer(info, null));
                DBSaveRole(info.ID);
            }
            catch (Exception ex)
            {
                SystemLog.Message(_owner, 9, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }
            return SecurityErrors.OK;
        }

        /// <summary>Возвращает информацию о роли.</summary>
        internal SecurityErrors GetRole(Guid vRoleID, out RoleInfo roleInfo)
        {
            RoleContainer rc;
            // For an unknown ID, the out parameter gets a default RoleInfo and RoleNotFound is
            // returned.
            if (_Roles.TryGetValue(vRoleID, out rc))
            {
                roleInfo = rc.roleInfo;
                return SecurityErrors.OK;
            }
            roleInfo = new RoleInfo();
            return SecurityErrors.RoleNotFound;
        }

        /// <summary>Устанавливает информацию о роли.</summary>
        public SecurityErrors SetRole(ref RoleInfo roleInfo, CultureInfo culture)
        {
            // roleInfo is passed by reference so that a name clash can hand the stored name back
            // to the caller.
            if (!_Roles.ContainsKey(roleInfo.ID))
                return SecurityErrors.RoleNotFound;

            foreach (RoleInfo ri in RoleList)
                if (ri.Name.ToUpper(culture) == roleInfo.Name.ToUpper(culture) && roleInfo.ID!=ri.ID)
                {
                    // The caller's copy gets back the name currently stored for this role before
                    // the error is returned.
                    roleInfo.Name = _Roles[roleInfo.ID].roleInfo.Name;
                    return SecurityErrors.RoleAlreadyExsist;
                }

            if (roleInfo.Name == String.Empty || roleInfo.Name.Length > 254)
                return SecurityErrors.InvalidRoleName;

            try
            {
                // The stored description is replaced as a whole, and then the role record is
                // rewritten with its current permissions.
                _Roles[roleInfo.ID].roleInfo = roleInfo;
                DBSaveRole(roleInfo.ID);
            }
            catch (Exception ex)
            {
                SystemLog.Message(_owner, 7, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }
            return SecurityErrors.OK;
        }

        /// <summary>Удаляет роль.</summary>
        public SecurityErrors RemoveRole(Guid roleID)
        {
            if (!_Roles.ContainsKey(roleID))
                return SecurityErrors.RoleNotFound;
            // Roles flagged as System cannot be removed and give AccessDenie.
            if (_Roles[roleID].roleInfo.System)
                return SecurityErrors.AccessDenie;

            try
            {
                // The stored record is deleted first. If that throws, neither the users nor the
                // in-memory table have been touched yet.
                DBDeleteRole(roleID);
                _owner.Users.AfterRemoveRole(roleID);
                _Roles.Remove(roleID);
            }
            catch (Exception ex)
            {
                SystemLog.Message(_owner, 8, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }

            return SecurityErrors.OK;
        }

        /// <summary>Регистрирует защищённый обьект.</summary>
        internal void CheckedObjectInsert(ISecurityActions iAction)
        {
            // Registering an ID that is already present keeps the earlier registration and ignores
            // the new one.
            if (!_SecuredObjects.ContainsKey(iAction.ID))
                _SecuredObjects.Add(iAction.ID, iAction);
        }

        /// <summary>Удаляет регистрацию защищённого обьекта.</summary>
        internal void CheckedObjectRemove(ISecurityActions iAction)
        {
            foreach (RoleContainer rc in _Roles.Values)
            {
                // The loop runs backwards so that RemoveAt does not shift entries that have not
                // been checked yet. The role record is saved after each removal.
                for (int i = rc.actions.Count - 1; i >= 0; i--)
                    if (rc.actions[i].OwnerID == iAction.ID)
                    {
                        rc.actions.RemoveAt(i);
                        try
                        {
                            DBSaveRole(rc.roleInfo.ID);
                        }
                        catch (Exception ex)
                        {
                            // A failed save is logged and the loop goes on with the remaining
                            // permissions and roles, so this method reports no error.
                            SystemLog.Message(_owner, 11, LogGravity.Error, ex);
                        }
                    }
            }
            if (_SecuredObjects.ContainsKey(iAction.ID))
                _SecuredObjects.Remove(iAction.ID);
        }

        /// <summary>Удаляет регистрацию защищённого обьекта заблокированного ядром системы.</summary>
        internal void CheckedObjectSetOff(ISecurityActions iAction)
        {
            // Unlike CheckedObjectRemove, this only unregisters the object and leaves every role's
            // permissions on it in place.
            if (_SecuredObjects.ContainsKey(iAction.ID))
                _SecuredObjects.Remove(iAction.ID);
        }

        #region Методы для работы с разрешениями на действия в ролях

        /// <summary>Получить список ролей,  сотрудник которых должен выполнять указанные проверки.</summary>
        /// <param name="vObjectID">Идентификатор обьекта для проверки.</param>
        public void GetConfiguratedRoles(Guid vObjectID, IList<RoleInfo> roles)
        {
            // Matching roles are appended to the caller's list, which is not cleared first. The
            // Administrator role is always added. Any other role is added once if any of its
            // permissions is owned by the object. The ids map keeps a role with several matching
            // permissions from being added more than once; for example, a role with three
            // permissions on the object appears once.
            Dictionary<Guid, bool> ids = new Dictionary<Guid, bool>();
            foreach (RoleContainer rc in _Roles.Values)
            {
                if (rc.roleInfo.ID == SecurityModule._AdministratorRoleID)
                {
                        ids.Add(rc.roleInfo.ID, true);
                        roles.Add(rc.roleInfo);
                }
                else
                    foreach (ActionPermissionInfo api in rc.actions)
                        if (api.OwnerID == vObjectID && !ids.ContainsKey(api.RoleID))
                        {
                            ids.Add(api.RoleID, true);
                            roles.Add(rc.roleInfo);
                        }
            }
        }

        /// <summary>Назначает разрешения на степень доступа к обьекту ролям (программно).</summary>
        public SecurityErrors AssignActionPermissions(IList<ActionPermissionInfo> actionPermissions, out int nCountAdd)
        {
            // The method works in two passes. The first validates every entry and returns on the
            // first bad one with nothing changed. The second adds only the entries the role does
            // not already hold.
            nCountAdd = 0;

            // если есть не верные данные то не работать
            foreach (ActionPermissionInfo api in actionPermissions)
            {
                if (!_Roles.ContainsKey(api.RoleID))
                    return SecurityErrors.RoleNotFound;
                if (!_SecuredObjects.ContainsKey(api.OwnerID))
                    return SecurityErrors.ObjectNotFound;

                bool vFind = false;
                // The action must be one of those declared by the registered object.
                foreach (ActionInfo ai in _SecuredObjects[api.OwnerID].Actions)
                    if (ai.ID == api.ActionID)
                        vFind = true;

                if (!vFind)
                    return SecurityErrors.ActionNotFound;
            }

            //================= регистрация разрешения =================
            try
            {
                foreach (ActionPermissionInfo api in actionPermissions)
                {
                    // Duplicates are detected by owner and action, so assigning the same
                    // permission twice leaves one entry and does not increase nCountAdd.
                    if (!_Roles[api.RoleID].ContainsAction(api))
                    {
                        _Roles[api.RoleID].actions.Add(api);
                        // The role record is rewritten after each individual addition.
                        DBSaveRole(api.RoleID);
                        nCountAdd++;
                    }
                }
            }
            catch (Exception ex)
            {
                // A save failure stops the loop, but entries already added stay, and DataBaseError
                // is returned; nCountAdd shows how many went in.
                SystemLog.Message(_owner, 12, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }
            return SecurityErrors.OK;
        }

        /// <summary>Возвращает разрешения на степень доступа для роли к заданному обьекту.</summary>
        public SecurityErrors GetRoleActionPermissions(Guid vGroupID, Guid vObjectID, IList<ActionPermissionInfo> actions)
        {
            // Matching permissions are appended to the caller's list. The object must still be
            // registered even when the role holds permissions on it.
            if (!_Roles.ContainsKey(vGroupID))
                return SecurityErrors.RoleNotFound;

            if (!_SecuredObjects.ContainsKey(vObjectID))
                return SecurityErrors.ObjectNotFound;

            foreach (ActionPermissionInfo api in _Roles[vGroupID].actions)
                if (api.OwnerID == vObjectID)
                    actions.Add(api);
            return SecurityErrors.OK;
        }

        /// <summary>Удаляет разрешения на степень доступа к объекту.</summary>
        public SecurityErrors RemoveActionPermissions(IList<ActionPermissionInfo> permissionInfos)
        {
            // если есть не верные данные то не работать
            foreach (ActionPermissionInfo api in permissionInfos)
            {
                // Every entry is validated in the same way as in AssignActionPermissions before
                // any removal happens.
                if (!_Roles.ContainsKey(api.RoleID))
                    return SecurityErrors.RoleNotFound;
                if (!_SecuredObjects.ContainsKey(api.OwnerID))
                    return SecurityErrors.ObjectNotFound;

                bool vFind = false;
                foreach (ActionInfo ai in _SecuredObjects[api.OwnerID].Actions)
                    if (ai.ID == api.ActionID)
                        vFind = true;

                if (!vFind)
                    return SecurityErrors.ActionNotFound;
            }

            //================= удаление разрешения =================
            try
            {
                foreach (ActionPermissionInfo api in permissionInfos)
                {
                    // Entries that the role does not hold are skipped silently and do not count as
                    // errors.
                    if (_Roles[api.RoleID].ContainsAction(api))
                    {
                        _Roles[api.RoleID].RemoveAction(api);
                        DBSaveRole(api.RoleID);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and DataBaseError is returned, with earlier removals
                // kept.
                SystemLog.Message(_owner, 13, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }
            return SecurityErrors.OK;
        }

        /// <summary>Удаляет все разрешения на степень доступа к объекту.</summary>
        public SecurityErrors RemoveRoleActionPermissions(Guid groupID, Guid objectID)
        {
            if (!_Roles.ContainsKey(groupID))
                return SecurityErrors.RoleNotFound;

            if (!_SecuredObjects.ContainsKey(objectID))
                return SecurityErrors.ObjectNotFound;

            try
            {
                // The loop runs backwards so that RemoveAt does not skip entries. The role is
                // saved after each removal, and the first failed save ends the loop with
                // DataBaseError.
                for (int i = _Roles[groupID].actions.Count - 1; i >= 0; i--)
                    if (_Roles[groupID].actions[i].OwnerID == objectID)
                    {
                        _Roles[groupID].actions.RemoveAt(i);
                        DBSaveRole(groupID);
                    }
            }
            catch (Exception ex)
            {
                SystemLog.Message(_owner, 13, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }
            return SecurityErrors.OK;
        }

        /// <summary>Проверяет наличие разрешений для роли на действие с объектом.</summary>
        public bool CheckRoleActionPermissions(Guid vRole, Guid vObject, Guid vActionID)
        {
            RoleContainer rc;
            // An unknown role gives false. The Administrator role gets no special treatment here,
            // so it passes only for permissions it actually holds.
            if (_Roles.TryGetValue(vRole, out rc))
                return rc.ContainsAction(vObject, vActionID);
            return false;
        }
        #endregion

        #region ==== ЗАПИСЬ И ЧТЕНИЕ базы данных по ролям =================================================

        /// <summary>Сохраняет строку в БД по ролям: вновь созданную роль или изменения</summary>
        /// <param name="vRoleID">Идентификатор роли.</param>
        private void DBSaveRole(Guid vRoleID)
        {
            // Every save rewrites the role's full record, so it covers both new roles and changes.
            // The role ID must already be in _Roles, or the lookup inside the delegate throws
            // KeyNotFoundException.
            TransactionElementDoubleIndexed vContainer = SecuritySavingModule.GetDataContainer(ESaveCellOp.Insert);
            vContainer.ParentID = SecurityModule.RoleDbId;
            vContainer.ID = vRoleID;

            vContainer.Data = BINSavedData.SaveTo(
                delegate(IDataSaver saver)
                {
                    // The role description is written first and then each permission. This tag
                    // stream is what the loading constructor parses back into a role.
                    _Roles[vRoleID].roleInfo.Save(saver);
                    foreach (var v in _Roles[vRoleID].actions)
                        v.Save(saver);
                });

            _owner.SysEnviroment.SaveDataTransaction(vContainer);
        }

        /// <summary>Удаляет роль из БД.</summary>
        /// <param name="vRoleID">Идентификатор роли.</param>
        private void DBDeleteRole(Guid vRoleID)
        {
            // The delete container uses the same parent and ID as DBSaveRole, so it targets the
            // same stored record.
            TransactionElementDoubleIndexed vContainer = SecuritySavingModule.GetDataContainer(ESaveCellOp.Delete);
            vContainer.ParentID = SecurityModule.RoleDbId;
            vContainer.ID = vRoleID;
            _owner.SysEnviroment.SaveDataTransaction(vContainer);
        }
        #endregion
    }
}

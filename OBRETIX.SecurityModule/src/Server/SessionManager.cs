/*
 * Tracks open sessions in memory, keyed by session ID, starting from stored tags. A login creates
 * a new session, and if the user already has an open one, that older session is closed. Closing
 * writes the end time and the closed flag to storage and then drops the session from memory, so
 * the table is meant to hold only open sessions. Every save goes through DBSaveSession, which
 * reads the session from _sessions, so a session must be in the dictionary while it is being
 * saved.
 */
using System;
using System.Collections.Generic;
using OBRETIX.SecurityModule.Common;
using Ralvatix.WT.Tools;
using Ralvatix.TDS.Tools.Security;
using Ralvatix.TDS.Tools.LogSupport;
using WT.DataBase.Setting;

namespace OBRETIX.SecurityModule.Server
{
    /// <summary>Управляет сессиями работы с сервером.</summary>
    internal class SessionManager
    {
        private readonly SecurityModule _owner;
        /// <summary>Список открытых сессий.</summary> <remarks>ключ - ID сессии.</remarks>
        private readonly Dictionary<Guid, SessionInfo> _sessions = new Dictionary<Guid, SessionInfo>();

        public SessionManager(IEnumerable<IDataLoadTag> sessions, SecurityModule owner)
        {
            _owner = owner;
            // A stored session ID that appears twice makes Dictionary.Add throw.
            foreach (IDataLoadTag dlt in sessions)
            {
                SessionInfo ri = new SessionInfo();
                ri.Load(dlt);
                _sessions.Add(ri.ID, ri);
            }
        }

        /// <summary>Регистрирует авторизацию пользователя в системе.</summary>
        public SecurityErrors RegisterUser(UserInfo userInfo, string sPCID, out SessionInfo sessionInfo, out string sMessage)
        {
            bool bFindSession = false;
            SecurityErrors veError = SecurityErrors.OK;
            sMessage = String.Empty;
            sessionInfo = new SessionInfo();
            // Only the first open session found for the user is handled. The loop never continues
            // after CreateNewSession, because that call changes _sessions, and enumerating further
            // would throw InvalidOperationException.
            foreach (SessionInfo si in _sessions.Values)
                if (si.UserID == userInfo.ID && !si.IsClosed)
                {
                    veError = CreateNewSession(userInfo.ID, sPCID, out sessionInfo);
                    if (veError == SecurityErrors.OK)
                    {
                        // If closing the old session fails, the old one is reopened in memory and
                        // the new one is closed again.
                        Guid vID = sessionInfo.ID;
                        try
                        {
                            CloseAndSaveSession(si.ID);
                        }
                        catch (Exception ex)
                        {
                            // The old session is marked open again in memory. The new session is
                            // then closed, and if even that fails it is removed from memory.
                            si.IsClosed = false;
                            si.EndDateTime = DateTime.MinValue;
                            try
                            {
                                CloseAndSaveSession(vID);
                            }
                            catch (Exception)
                            {
                                _sessions.Remove(vID);
                            }
                            SystemLog.Message(_owner, 14, LogGravity.Error, ex);
                            return SecurityErrors.DataBaseError;
                        }
                        // sessionInfo.IPaddress holds sPCID. A login from the same PC ID as the
                        // old session is reported as a reconnect, and a login from any other ID is
                        // reported as a break that names the old address.
                        if (sessionInfo.IPaddress == si.IPaddress)
                            sMessage = String.Format(Properties.Resources.ok_UserLoginReconnect, userInfo.Login, sPCID);
                        else
                            sMessage = String.Format(Properties.Resources.ok_UserLoginBreak, userInfo.Login, si.IPaddress, sPCID);
                        return veError;
                    }
                    else
                    {
                        // Because a session was already found, the fresh attempt below is skipped,
                        // and the error falls through to the failure message.
                        bFindSession = true;
                        break;
                    }
                }
            if (!bFindSession)
            {
                veError = CreateNewSession(userInfo.ID, sPCID, out sessionInfo);
                if (veError == SecurityErrors.OK)
                    sMessage = String.Format(Properties.Resources.ok_UserLogin, userInfo.Login);
            }
            if (veError != SecurityErrors.OK)
                sMessage = String.Format(Properties.Resources.err_UserLoginBag, userInfo.Login, SecurityErrorsToString.GetText(veError));

            return veError;
        }

        /// <summary>Закрыват "открытую" сессию.</summary>
        private void CloseAndSaveSession(Guid vID)
        {
            // If DBSaveSession throws, the removal below does not happen. The session then stays
            // in memory marked as closed, which is why RegisterUser reopens it.
            _sessions[vID].EndDateTime = DateTime.UtcNow;
            _sessions[vID].IsClosed = true;
            DBSaveSession(vID);
            _sessions.Remove(vID);
        }

        /// <summary>Создаёт новую сессию не забывая сохранить в БД и в память.</summary>
        /// <param name="userID">Идентификатор поль. регистры.</param>
        /// <param name="sPCID">Идентификатор ПЕРСОНАЛЬНОГО КОМПЬЮТЕРА/IP АДРЕС регистры.</param>
        /// <param name="session">Сама сессия.</param>
        private SecurityErrors CreateNewSession(Guid userID, string sPCID, out SessionInfo session)
        {
            // Each session gets a new GUID and a UTC start time. DateTime.MinValue as EndDateTime
            // marks a session that has not ended yet.
            session = new SessionInfo();
            session.ID = Guid.NewGuid();
            session.IPaddress = sPCID;
            session.IsClosed = false;
            session.UserID = userID;
            session.RemotingPortType = 0;
            session.BeginDateTime = DateTime.UtcNow;
            session.EndDateTime = DateTime.MinValue;

            try
            {
                // Added to memory before saving since DBSaveSession reads it from _sessions; on
                // failure it is removed again.
                _sessions.Add(session.ID, session);
                DBSaveSession(session.ID);
            }
            catch (Exception ex)
            {
                _sessions.Remove(session.ID);
                SystemLog.Message(_owner, 15, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }
            return SecurityErrors.OK;
        }

        /// <summary>Удаляет сессии принудительно и сохраняет это.</summary>
        public SecurityErrors CloseSessions(Guid session)
        {
            // A session closed successfully has already been removed, so closing it a second time
            // returns SessionNotFound.
            if (!_sessions.ContainsKey(session))
                return SecurityErrors.SessionNotFound;

            try
            {
                CloseAndSaveSession(session);
            }
            catch (Exception ex)
            {
                SystemLog.Message(_owner, 14, LogGravity.Error, ex);
                return SecurityErrors.DataBaseError;
            }

            return SecurityErrors.OK;
        }

        /// <summary>Возвращает идентификатор пользователя для определённой сессии.</summary>
        public Guid GetUserIDForSession(Guid session)
        {
            SessionInfo si;
            // An unknown session, or one already removed on closing, gives Guid.Empty.
            if (_sessions.TryGetValue(session, out si))
                return si.UserID;
            return Guid.Empty;
        }

        //================== Методы для чтения и записи БД

        /// <summary>Сохраняет строку в БД по сессиям: вновь созданную сессию или изменения</summary>
        /// <param name="vSessionID">Идентификатор записи.</param>
        private void DBSaveSession(Guid vSessionID)
        {
            // ищем куда созранять по идентификатору
            SecurityOBDSavingModule sOBDSM = _owner.SysEnviroment.DataBase.GetOBDSavingModuleByID(SecurityOBDSavingModule._id) as SecurityOBDSavingModule;
            // сохраняем по декларированному методу
            sOBDSM.SetDBElement(vSessionID,
                   delegate(IDataSaver iSaver)
                   {
                       // The session is read from _sessions when the delegate runs, so it must
                       // still be in the dictionary at that point.
                       _sessions[vSessionID].Save(iSaver);
                   });
        }
    }
}

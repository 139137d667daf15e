/*
 * Declares the storage contract for sessions: create one, close it with an end time, and read one
 * session, all session IDs, only the still-open IDs, or all session records through out
 * parameters.
 */
using System;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.Server.Interfaces
{
    public interface ISessionManagerDB
    {
        void CreateSession(SessionInfo sessionInfo);
        void CloseSession(Guid sessionID, DateTime endTime);
        void GetSessionInfo(Guid sessionID, out SessionInfo sessionInfo);
        void GetSessionIDsList(out Guid[] sessionIDs);
        void GetOpenedSessionIDsList(out Guid[] sessionIDs);
        void GetSessionInfosList(out SessionInfo[] sessionInfos);
    }
}

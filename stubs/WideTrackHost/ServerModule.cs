// Stand-in for the WideTrack server's module framework (the server program is not in the repository):
// the base of a server module, the environment the server hands each module, and the security hook.
// Only the members OBRETIX.SecurityModule calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;
using Ralvatix.TDS.Tools.Security;
using Ralvatix.WT.Tools;
using WT.DataBase.Setting;

namespace WT.Server
{
    /// <summary>Security service of the server: the module that checks what a session may do.</summary>
    public interface ISecurityModule
    {
        bool SecurityCheckUserAction(Guid vObject, Guid vActionID, Guid vSessionID, bool isRegisterViolation);
        bool RegisterSecurityActions(ISecurityActions pActions);
    }

    /// <summary>What the server hands a module: its database, event log, culture and security.</summary>
    public interface ISystemEnviroment
    {
        CultureInfo CurrentCulture { get; }
        FileDataBaseLoadAccess DataBase { get; }
        void AttachModuleService(ServerModule module);
        void Message(SEventInfo eventInfo);
        void SaveDataTransaction(TransactionElement element);
        bool SecurityCheckUserAction(Guid vObject, Guid vActionID, Guid vSessionID);
    }

    /// <summary>Base of a server module: the server routes each request whose module id is RequestID to ParseRequest.</summary>
    public abstract class ServerModule : ILogSupport
    {
        private readonly ISystemEnviroment _enviroment;
        private readonly Dictionary<int, LogGravity> _traceLevels = new Dictionary<int, LogGravity>();

        protected ServerModule(ISystemEnviroment enviroment)
        {
            _enviroment = enviroment;
        }

        public ISystemEnviroment SysEnviroment { get { return _enviroment; } }

        public abstract Guid ID { get; }
        public abstract string Name { get; }
        public abstract int RequestID { get; }
        public virtual IEnumerable<ActionInfo> Actions { get { return new ActionInfo[0]; } }

        public virtual void Load(FileDataBaseLoadAccess loader) { }
        public virtual void Initialise() { }
        public virtual ISavingModule GetSavingModule() { return null; }
        public virtual IOBDSavingModule GetOBDSavingModule() { return null; }
        public abstract void ParseRequest(IDataLoadTag iQuery, IDataSaver iSaver, Guid vUser);

        /// <summary>Asks the server's security service whether the session may do the action on this module;
        /// a refusal is written into the answer as ERR_CODE/ERR_DESCRIPTION.</summary>
        protected bool TestPermission(Guid vActionID, Guid vUser, IDataSaver iSaver)
        {
            if (_enviroment.SecurityCheckUserAction(ID, vActionID, vUser))
                return true;
            if (iSaver != null)
            {
                iSaver.WriteAttribute((int)DataTags.ERR_CODE, (int)ErrorCodes.AccessDenied);
                iSaver.WriteAttribute((int)DataTags.ERR_DESCRIPTION, "Access denied");
            }
            return false;
        }

        #region ILogSupport
        public void SetTraceLevel(int nTraceType, LogGravity nGravity) { _traceLevels[nTraceType] = nGravity; }
        public SysLogMessage MakeMessage() { return new SysLogMessage_Module(ID); }
        public string ManualTrace(string sInformatonName, string sInformationDescription) { return sInformatonName; }
        public LogGravity GetTraceLevel(int nTraceType)
        {
            LogGravity gravity;
            return _traceLevels.TryGetValue(nTraceType, out gravity) ? gravity : LogGravity.NoLog;
        }
        #endregion
    }

    /// <summary>Error code a refused permission answers with.</summary>
    public enum ErrorCodes
    {
        AccessDenied = 5
    }
}

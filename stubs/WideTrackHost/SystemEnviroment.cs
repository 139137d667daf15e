// Stand-in for the environment the WideTrack server hands its modules (the server program is not in the
// repository): it keeps the database, collects the modules' saving modules, applies their transactions,
// keeps the event log in memory and asks the attached security module for permissions.
using System;
using System.Collections.Generic;
using System.Globalization;
using Ralvatix.TDS.Tools;
using WT.DataBase.Setting;

namespace WT.Server
{
    public class SystemEnviroment : ISystemEnviroment
    {
        private readonly FileDataBaseLoadAccess _dataBase;
        private readonly List<ServerModule> _modules = new List<ServerModule>();
        private readonly List<SEventInfo> _events = new List<SEventInfo>();
        private ISecurityModule _security;

        public SystemEnviroment(FileDataBaseLoadAccess dataBase)
        {
            _dataBase = dataBase;
        }

        public CultureInfo CurrentCulture { get { return CultureInfo.CurrentCulture; } }

        public FileDataBaseLoadAccess DataBase { get { return _dataBase; } }

        /// <summary>Events the modules registered, oldest first.</summary>
        public IList<SEventInfo> Events { get { return _events; } }

        public IList<ServerModule> Modules { get { return _modules; } }

        public void AttachModuleService(ServerModule module)
        {
            _modules.Add(module);
            _dataBase.AddSavingModule(module.GetSavingModule());
            _dataBase.AddOBDSavingModule(module.GetOBDSavingModule());
            if (module is ISecurityModule)
                _security = (ISecurityModule)module;
        }

        public void Message(SEventInfo eventInfo)
        {
            _events.Add(eventInfo);
        }

        public void SaveDataTransaction(TransactionElement element)
        {
            _dataBase.GetSavingModuleByID(element.Module).Apply(element);
        }

        /// <summary>No security module attached: nothing is allowed.</summary>
        public bool SecurityCheckUserAction(Guid vObject, Guid vActionID, Guid vSessionID)
        {
            return _security != null && _security.SecurityCheckUserAction(vObject, vActionID, vSessionID, true);
        }
    }
}

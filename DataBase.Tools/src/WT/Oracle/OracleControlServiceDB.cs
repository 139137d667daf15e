using System;
using System.Data.OracleClient;
using DataBase.Tools.WT.Oracle.Managers;

namespace DataBase.Tools.WT.Oracle
{
    /// <summary>
    /// Facade that gives the Control Service one entry point to every Oracle-backed store. Each
    /// manager keeps its own connection settings from the same connection rule.
    /// </summary>
    public class OracleControlServiceDB : Ralvatix.ControlService.DBSettingsInterfaces.IControlServiceDBManager
    {
        #region Overrid methods
        #region Fields
        private OracleEventLoggerDBManager _eventLoggerDB;
        private OracleScheduleDBManager _scheduleEventDB;
        private OracleProjectDBManager _projectManagerDB;
        private OracleSecurityDBManagere _securityDBManager;
        private OracleComponentTypesDBManager _componentTypesBD;
        private OracleCSSettingsDBManager _csSettingaManagerBD;
        #endregion
        /**
\brief The method initializes the database storage for the Control Service.

Начальная инициализация всех сущностей КС для работы с БД

\param  (Ralvatix.TDS.Tools.SBDConnectionSets sDataConnectRule) Параметры соединения с базой данных.
*/
        public void Init(ref Ralvatix.TDS.Tools.SBDConnectionSets sDataConnectRule)
        {
            // Both the path and the first parameter of the connection rule must be non-empty
            // before any manager is created; checking first means a bad rule leaves every field
            // unset rather than only some.
            if (sDataConnectRule.sPatch == null || sDataConnectRule.sPatch.Length == 0)
                throw new ArgumentNullException("sDataConnectRule.sPatch");
            if (sDataConnectRule.sParam1 == null || sDataConnectRule.sParam1.Length == 0)
                throw new ArgumentNullException("sDataConnectRule.sParam1");
            // Each manager is created and initialised with the same rule. An exception from one
            // Init leaves the later managers null, so the getters below return null for them.
            _eventLoggerDB = new OracleEventLoggerDBManager();
            _eventLoggerDB.Init(ref sDataConnectRule);
            _scheduleEventDB = new OracleScheduleDBManager();
            _scheduleEventDB.Init(ref sDataConnectRule);
            _projectManagerDB = new OracleProjectDBManager();
            _projectManagerDB.Init(ref sDataConnectRule);
            _securityDBManager = new OracleSecurityDBManagere();
            _securityDBManager.Init(ref sDataConnectRule);
            _componentTypesBD = new OracleComponentTypesDBManager();
            _componentTypesBD.Init(ref sDataConnectRule);
            _csSettingaManagerBD = new OracleCSSettingsDBManager();
            _csSettingaManagerBD.Init(ref sDataConnectRule);
        }

        /**
\brief The method gets the internal storage for subscribe of Events.

The method gets the IEventLoggerDBManager of bypassed internal storage.



\return An instance of IEventLoggerDBManager interface.
*/
        public Ralvatix.ControlService.DBSettingsInterfaces.IEventLoggerDBManager GetEventLoggerBD() { return _eventLoggerDB; }
        /**
\brief The method gets the Project manager.

The method gets the IProjectDBManager of bypassed internal storage.



\return An instance of IProjectDBManager interface.
*/
        public Ralvatix.ControlService.DBSettingsInterfaces.IProjectDBManager GetProjectManagerBD() { return _projectManagerDB; }

        /// <summary>
        /// Valid only after Init; before that it returns null.
        /// </summary>
        public Ralvatix.ControlService.DBSettingsInterfaces.IScheduleDBManager GetScheduleDBManager()
        {
            return _scheduleEventDB;
        }
        /**
\brief Method gets the Types manager

The method gets the IComponentTypesDBManager of bypassed internal storage.

\return An instance of IComponentTypesDBManager interface.
*/
        public Ralvatix.ControlService.DBSettingsInterfaces.IComponentTypesDBManager GetComponentTypesBD()
        {
            // The field name begins with a Cyrillic letter, so text searches using a Latin "c"
            // will not find it.
            return _componentTypesBD;
        }
        /**
\brief The method gets the security manager.

The method gets the ISecurityManagerDBManager of bypassed internal storage.


\return An instance of ISecurityManagerDBManager interface.
*/
        public Ralvatix.ControlService.DBSettingsInterfaces.ISecurityManagerDBManager GetSecurityManagerDB()
        {
            return _securityDBManager;
        }
        /**
\brief The method gets the Settinga manager.

The method gets the ICSSettingsDBManager of bypassed internal storage.

\return An instance of ICSSettingsDBManager interface.
*/
        public Ralvatix.ControlService.DBSettingsInterfaces.ICSSettingsDBManager GetSettingaManager()
        {
            return _csSettingaManagerBD;
        }

        #endregion
    }
}

/*
 * Checks the connection settings, then builds one MSSQL manager for each area: event log,
 * schedule, projects, security, component types and settings. Each manager is initialized from the
 * same settings and handed out through the interface getters. Init must run before any getter,
 * because until then every getter returns null.
 */
using System;
using DataBase.Tools.WT.MSSQL.Managers;
using Ralvatix.ControlService.DBSettingsInterfaces;
using Ralvatix.TDS.Tools;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Holds no state beyond the six manager references. Each getter returns the instance created
    /// by the most recent Init call.
    /// </summary>
    public sealed class MSSQLControlServiceDB : IControlServiceDBManager
    {
        private SQLEventLoggerDBmanager _eventLoggerDB;
        private SQLScheduleDBManager _scheduleEventDB;
        private SQLProjectManagerDBManager _projectManagerDB;
        private SQLSecurityDBManager _securityDBManager;
        private SQLComponentTypesDBManager _componentTypesBD;
        private SQLCSSettingsDBManager _csSettingaManagerBD;

        public void Init(ref SBDConnectionSets sDataConnectRule)
        {
            // Both checks run before any manager is created, so a null or empty sPatch or sParam1
            // leaves the earlier managers, or nulls, in place. An empty string is rejected the
            // same way as null, with ArgumentNullException.
            if (sDataConnectRule.sPatch == null || sDataConnectRule.sPatch.Length == 0)
                throw new ArgumentNullException("sDataConnectRule.sPatch");
            if (sDataConnectRule.sParam1 == null || sDataConnectRule.sParam1.Length == 0)
                throw new ArgumentNullException("sDataConnectRule.sParam1");
            // создаем контейнер для работы с Логированием
            _eventLoggerDB = new SQLEventLoggerDBmanager();
            // Managers are created in sequence. If one Init throws, the managers assigned before
            // it keep their new instances and the later fields keep their old values.
            _eventLoggerDB.Init(ref sDataConnectRule);

            // создаем контейнер для работы с ПЛаном
            _scheduleEventDB = new SQLScheduleDBManager();
            _scheduleEventDB.Init(ref sDataConnectRule);
            
            // создаем контейнер для работы с Проектами
            _projectManagerDB = new SQLProjectManagerDBManager();
            _projectManagerDB.Init(ref sDataConnectRule);

            // создаем контейнер для работы с Безопаностью
            _securityDBManager = new SQLSecurityDBManager();
            _securityDBManager.Init(ref sDataConnectRule);

            // Создаем контейнет для работы с Типами компонентов
            _componentTypesBD = new SQLComponentTypesDBManager();
            // The component-types manager inherits SQLCommonDBManager.Init, which takes sPatch as
            // its connection string and sParam1 as its project name; this is why both were checked
            // above.
            _componentTypesBD.Init(ref sDataConnectRule);

            // Создаем контейнет для работы с Настройками
            _csSettingaManagerBD = new SQLCSSettingsDBManager();
            _csSettingaManagerBD.Init(ref sDataConnectRule);
        }

        public IEventLoggerDBManager GetEventLoggerBD()
        {
            return _eventLoggerDB;
        }

        public IProjectDBManager GetProjectManagerBD()
        {
            return _projectManagerDB;
        }

        public IScheduleDBManager GetScheduleDBManager()
        {
            return _scheduleEventDB;
        }

        public IComponentTypesDBManager GetComponentTypesBD()
        {
            return _componentTypesBD;
        }

        public ISecurityManagerDBManager GetSecurityManagerDB()
        {
            return _securityDBManager;
        }

        public ICSSettingsDBManager GetSettingaManager()
        {
            return _csSettingaManagerBD;
        }
    }
}

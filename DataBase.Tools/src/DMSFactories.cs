/*
 * Maps DMS names to factory objects. s_factories holds one shared IDMSFactory per supported DMS,
 * while s_wtFactories holds constructors only for the DMS that also have WT storage, so each
 * GetWTFactory call returns a new object. Unknown or null names are handled differently per
 * lookup: GetFactory throws, GetWTFactory returns null, and the Is... checks return false.
 */
using System;
using System.Collections.Generic;
using DataBase.Tools.MSSQL;
using DataBase.Tools.MySQL;
using DataBase.Tools.OLEDB;
using DataBase.Tools.Oracle;
using DataBase.Tools.WT.MSSQL;
using DataBase.Tools.WT.Oracle;

namespace DataBase.Tools
{
    /// <summary>
    /// Реестр фабрик СУБД: средства, страницы строки подключения и хранилища WT по имени СУБД.
    /// </summary>
    public static class DMSFactories
    {
        /// <summary>
        /// Keys use the default string comparer, so a name must match a DMSName constant exactly,
        /// including case.
        /// </summary>
        private static readonly Dictionary<string, IDMSFactory> s_factories = new Dictionary<string, IDMSFactory>
            {
                { MSSQLTools.DMSName, new MSSQLFactory() },
                { OracleTools.DMSName, new OracleFactory() },
                { OLEDBTools.DMSName, new OLEDBFactory() },
                { MySQLTools.DMSName, new MySQLFactory() },
            };

        private static readonly Dictionary<string, Func<IWTFactory>> s_wtFactories = new Dictionary<string, Func<IWTFactory>>
            {
                { MSSQLTools.DMSName, () => new MSSQLWTFactory() },
                { OracleTools.DMSName, () => new OracleWTFactory() },
            };

        public static List<string> GetAllDMSNames()
        {
            // Returns a copy of the keys, so callers may change the list without touching the
            // registry.
            return new List<string>(s_factories.Keys);
        }

        public static bool IsSupported(string dmsName)
        {
            return dmsName != null && s_factories.ContainsKey(dmsName);
        }

        public static IDMSFactory GetFactory(string dmsName)
        {
            IDMSFactory factory;
            if (dmsName == null || !s_factories.TryGetValue(dmsName, out factory))
                throw new NotSupportedException(dmsName);
            return factory;
        }

        public static bool IsWTSupported(string dmsName)
        {
            return dmsName != null && s_wtFactories.ContainsKey(dmsName);
        }

        public static IWTFactory GetWTFactory(string dmsName)
        {
            Func<IWTFactory> create;
            return dmsName != null && s_wtFactories.TryGetValue(dmsName, out create) ? create() : null;
        }

        public static string GetVisibleNameByDMSName(string dmsName)
        {
            // An unknown name falls back to itself, and a known one creates a new DMSInfo on each
            // call just to read its visible name.
            return IsSupported(dmsName) ? s_factories[dmsName].CreateDMSInfo().VisibleName : dmsName;
        }
    }
}

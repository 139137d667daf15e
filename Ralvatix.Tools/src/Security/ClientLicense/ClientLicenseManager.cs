/*
 * Collects licenses keyed by component name and checks them together. It keeps the object returned
 * by Clone of the registration data rather than the caller's instance.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.ClientLicense
{
    /// <summary>
    /// Реализует менеджер клиентских лицензий.
    /// </summary>
    public sealed class ClientLicenseManager : IClientLicenseManager
    {
        readonly Dictionary<string, LicenseBase> m_licenses = new Dictionary<string, LicenseBase>();

        public ClientLicenseManager(RegistrationInformation reginfo)
        {
            Constraints.CheckNotNull(reginfo, "reginfo");
            RegistrationInfo = (RegistrationInformation)reginfo.Clone();
        }

        /// <summary>
        /// Возвращает информацию о регистрации.
        /// </summary>
        public RegistrationInformation RegistrationInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Добавляет лицензию в менеджер.
        /// </summary>
        /// <param name="license">объект лицензии</param>
        public void AddLicense(LicenseBase license)
        {
            if (license == null)
                throw new ArgumentNullException("license", Strings.ArgumentNull);
            // An empty or null component name is rejected with the same ArgumentNullException,
            // since the name is the dictionary key.
            if (String.IsNullOrEmpty(license.ComponentName))
                throw new ArgumentNullException("license", Strings.ArgumentNull);
            // Because this uses the indexer, a second license for the same component replaces the
            // first instead of throwing.
            m_licenses[license.ComponentName] = license;
        }

        /// <summary>
        /// Проверяет все лицензии
        /// </summary>
        public void Check()
        {
            // Licenses are checked in dictionary order; the first CheckLicense that throws stops
            // the rest from being checked.
            foreach (LicenseBase license in m_licenses.Values)
                license.CheckLicense();
        }
    }
}

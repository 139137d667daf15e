/*
 * Gates database history storage behind a license, where a settings group counts as using it when
 * its storage type id equals HistorySettingsGroupPostgreSQLStorage.StorageTypeId.
 * LicenseInformation turns a base value of "1" into the localized "yes" string, and IsEnabled
 * compares a fresh instance's value against that same string. Check and GetLicensedParamsInfo both
 * walk the current project's items through CheckIfIsUsed. When the license is not enabled and any
 * such group exists, Check throws LicenseException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Security;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage
{
    internal class DataBaseStorageLicense : LicenseBase
    {
        #region Constants

        /// <summary>
        /// Also returned as ComponentName, so the component is identified by this key.
        /// </summary>
        private const string Key = "DBHistoryStorage.Enabled";

        #endregion

        #region ILicense

        public override string ComponentName
        {
            get { return Key; }
        }

        public override string Description
        {
            get { return Strings.DBHistoryStorageLicenseDescription; }
        }

        public override bool IsPublic
        {
            get { return true; }
        }

        public override string MaximumInDemo
        {
            // Demo limit of one, formatted with the current UI culture.
            get { return 1.ToString(CultureInfo.CurrentUICulture); }
        }

        public override string LicenseInformation
        {
            get
            {
                var info = base.LicenseInformation;
                var result = 0;
                // For example, a base value of "1" gives Strings.YesSmall, while "0" or a
                // non-numeric value comes back unchanged and null stays null.
                return info != null && int.TryParse( info, out result ) && result == 1 ? Strings.YesSmall : info;
            }
        }

        public override string GetLicensedParamsInfo()
        {
            var project = Project.Instance;

            if ( project == null )
            {
                return Strings.NotUsed;
            }

            // Stops at the first item that uses database storage; a missing project or no such
            // item gives NotUsed.
            foreach ( IProjectItem item in project.ProjectItems )
            {
                if ( CheckIfIsUsed( item ) )
                {
                    return Strings.Used;
                }
            }

            return Strings.NotUsed;
        }
        #endregion

        #region ILicenseChecker

        protected override void Check()
        {
            // Если лицензия включена, значит всё нормально.
            if ( IsEnabled )
            {
                return;
            }

            // Мы должны проверить лимит только в том случае, если проект уже существует, в противном случае просто
            // возвращаемся.
            var project = Project.Instance;

            if ( project == null )
            {
                return;
            }

            // The exception thrown inside the lambda leaves ForEach at once, so the first item
            // that uses the storage ends the check.
            project.ProjectItems.ForEach( projectItem =>
                                          {
                                              if ( CheckIfIsUsed( projectItem ) )
                                              {
                                                  // Значит нельзя.
                                                  throw new Ralvatix.Tools.Security.LicenseException( Strings.DBHistoryStorageNotLicensed );
                                              }
                                          } );
        }

        /// <summary>
        /// keyValue and count are ignored; the same fixed message is returned for any limit.
        /// </summary>
        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            return Strings.DBHistoryStorageLicenseDisabled;
        }

        #endregion

        /// <summary>
        /// Each read builds a new license object, so the result tracks the current base
        /// LicenseInformation; it is true only when that maps to Strings.YesSmall, for example a
        /// base value of "1".
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                DataBaseStorageLicense license = new DataBaseStorageLicense();

                if (String.Equals(Strings.YesSmall, license.LicenseInformation))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Only Normal items are inspected; the item must be an IServiceProvider that supplies an
        /// IHistoricalManager. A null or empty group collection, or no group with the PostgreSQL
        /// type id, gives false.
        /// </summary>
        private bool CheckIfIsUsed( IProjectItem projectItem )
        {
            if ( projectItem.ProjectItemType == ProjectItemType.Normal )
            {
                IHistorySettingsGroupCollection settingsGroupCollection =
                    ((IHistoricalManager)((IServiceProvider) projectItem).GetService(typeof (IHistoricalManager))).HistorySettingsGroups;

                if ( settingsGroupCollection != null && settingsGroupCollection.Count > 0 )
                {
                    foreach (IHistorySettingsGroup item in settingsGroupCollection)
                    {
                        if (item.HistorySettingsGroupStorage.TypeId == HistorySettingsGroupPostgreSQLStorage.StorageTypeId)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}

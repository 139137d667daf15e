/*
 * Describes the license that turns on remote access for a project; its component name is the key
 * "Project.RemoteAccessEnabled". The base class supplies the raw license value, and
 * LicenseInformation turns a value that parses to 1 into the localized "yes" string. The static
 * IsEnabled builds a fresh instance and compares its LicenseInformation with that same string. The
 * license therefore counts as enabled when the raw value parses to 1, or already equals that
 * string.
 */
using System;
using Ralvatix.Tools.Security ;
using System.Globalization;

namespace Ralvatix.SCADA.Runtime
{
    class RemoteAccessLicense : LicenseBase
    {
        private const string Key = "Project.RemoteAccessEnabled" ;

        #region ILicense

        /// <summary>
        /// Получить имя компонента, для которого получена лицензия
        /// </summary>
        public override string ComponentName
        {
            get { return Key ; }
        }

        /// <summary>
        /// Получить описание лицензии
        /// </summary>
        public override string Description
        {
            get { return Resources.Strings.RemoteAccessLicenseDescription; }
        }

        /// <summary>
        /// Возвращает правило использования лицензии
        /// </summary>
        public override bool IsPublic
        {
            get { return true ; }
        }

        public override string MaximumInDemo
        {
            get {
                // Demo mode allows a maximum of 1, formatted with the current UI culture.
                return (1).ToString(CultureInfo.CurrentUICulture);
			}
        }

        #endregion

        public override string LicenseInformation
        {
            get
            {
                string value = base.LicenseInformation;
                int intValue;
                // Example: a base value of "1" becomes the "yes" string, while "0", "2" or
                // non-numeric text are returned unchanged.
                if (Int32.TryParse(value, out intValue))
                {
                    if (intValue == 1)
                        return Resources.Strings.YesSmall;
                }
                return value;
            }
        }

        protected override void Check()
        {
            
        }

        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            // The message ignores keyValue and count and is the same disabled-access string for
            // every call.
            return Resources.Strings.RemoteAccessLicenseDisabled;
        }

        /// <summary>
        /// Лицензия включена
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                // A new instance is built on each read, and no instance is kept between reads.
                RemoteAccessLicense licenseInformation = new RemoteAccessLicense();
                if( String.Equals(Resources.Strings.YesSmall, licenseInformation.LicenseInformation) )
                    return true ;

                return false;
            }
        }
    }
}

/*
 * Licensing component for the Krugol feature, read from the "Krugol.Enabled" section. The base
 * class supplies the licensed value, and LicenseInformation shows a value of 1 as the YesSmall
 * text. IsEnabled compares a fresh instance's information with that text, and Check throws
 * LicenseException unless IsEnabled holds.
 */
using System;
using System.Globalization;
using Ralvatix.Tools.Security;


namespace Ralvatix.Tools.Scripting.KrugolSupport
{
    internal class KrugolLicense : LicenseBase
    {
        #region Constants

        public static readonly string KrugolSection = "Krugol.Enabled";

        #endregion

        #region Properties

        public override string ComponentName
        {
            get { return KrugolSection; }
        }

        public override string Description
        {
            get { return Resources.Strings.LicenseDescription; }
        }

        public override bool IsPublic
        {
            get { return true; }
        }

        public override string MaximumInDemo
        {
            get { return 1.ToString(CultureInfo.CurrentUICulture); }
        }

        /// <summary>
        /// A value of "1" becomes YesSmall; any other value, such as "2" or non-numeric text, is
        /// returned unchanged and so does not count as enabled.
        /// </summary>
        public override string LicenseInformation
        {
            get
            {
                var result = base.LicenseInformation;
                int count;
                if (int.TryParse(result, out count) && count == 1)
                {
                    return Resources.Strings.YesSmall;
                }

                return result;
            }
        }

        public static bool IsEnabled
        {
            get { return string.Equals(Resources.Strings.YesSmall, new KrugolLicense().LicenseInformation) ? true : false; }
        }

        #endregion

        #region Service methods

        protected override void Check()
        {
            if (IsEnabled)
            {
                return;
            }
            
            throw new LicenseException(string.Format(Resources.Strings.KrugolNotLicensed));
        }

        /// <summary>
        /// Ignores the key value and count and always gives the LicenseDisabled text.
        /// </summary>
        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            return Resources.Strings.LicenseDisabled;
        }

        #endregion

    }
}

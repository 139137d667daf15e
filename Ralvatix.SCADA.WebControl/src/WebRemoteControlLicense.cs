/*
 * Describes a public license component under a fixed key with a demo maximum of 1. Its license
 * information is replaced by the localized "yes" word when the base value parses as the integer 1,
 * and IsEnabled compares against that same word. Check does nothing, and the exception message is
 * fixed.
 */
using System;

using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Security;
using System.Globalization;

namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Лицензия на разрешение удаленного управления через WebControl
	/// </summary>
	class WebRemoteControlLicense : LicenseBase
	{
		private const string Key = "WebControl.RemoteControlEnabled";
		
		public override string ComponentName
		{
			get	{ return Key; }
		}

		public override string Description
		{
			get { return Strings.RemoteControlLicenseDescription; }
		}

		public override bool IsPublic
		{
			get { return true; }
		}

		public override string MaximumInDemo
		{
			get { return 1.ToString(CultureInfo.CurrentUICulture); }
		}

        public override string LicenseInformation
        {
            get
            {
                var info = base.LicenseInformation;
                int value;
                // Example: base "1" yields Strings.YesSmall; "0" or any non-numeric text is
                // returned unchanged.
                if (int.TryParse(info, out value))
                    if (value == 1)
                        return Resources.Strings.YesSmall;
                return info;
            }
        }

		protected override void Check()
		{
		}

		protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
		{
			return Strings.RemoteControlLicenseDisabled;
		}

        public static bool IsEnabled
        {
            get
            {
                // Builds a new license object on every read, so the value is re-evaluated each
                // time.
                if(string.Equals(Resources.Strings.YesSmall, new WebRemoteControlLicense().LicenseInformation))
                    return true;
                return false;
            }
        }
	}
}

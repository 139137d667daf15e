/*
 * Presents a license value as the localized "yes" text when it parses to 1, and derives IsEnabled
 * by comparing that display text with the same string. Check does nothing, and the exception
 * message ignores its arguments.
 */
using System;
using System.Globalization;
using Ralvatix.Tools.Security;
using Ralvatix.SCADA.RuntimeClient.Resources;

namespace Ralvatix.SCADA.RuntimeClient
{
  /// <summary>
  ///   License with a flag meaning availability of a remote control feature.
  /// </summary>
  class RemoteControlLicense : LicenseBase
  {
    public override string ComponentName
    {
      get { return Key; }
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
      // The demo maximum is the number 1 as text, formatted with the current UI culture.
      get { return 1.ToString(CultureInfo.CurrentUICulture); }
    }
    /// <summary>
    ///   Overrides the base value to represent the parameter value.
    /// </summary>
    public override string LicenseInformation
    {
      get
      {
        string value = base.LicenseInformation;
        int flag;
        // A stored "1" becomes Strings.YesSmall. "0", other numbers or non-numeric text are
        // returned unchanged.
        if (Int32.TryParse(value, out flag) && flag == 1)
        {
          return Strings.YesSmall;
        }
        return value;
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
      // Compares with the same string the getter substitutes, so a stored 1 gives true and 0 gives
      // false.
      get { return String.Equals(Strings.YesSmall, new RemoteControlLicense().LicenseInformation); }
    }
    private const string Key = "Project.RemoteControlEnabled";
  }
}

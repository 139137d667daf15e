/*
 * Enforces the licence for the web-service client component. Check throws a LicenseException when
 * the licence is not enabled and any item of the current project holds a web-service manager with
 * at least one service. GetLicensedParamsInfo makes the same per-item test through CheckIfIsUsed
 * and reports it as text. Whether the licence is enabled depends on LicenseInformation, which
 * turns a base value equal to MAXIMUM_IN_DEMO into the YesSmall string that IsEnabled compares
 * against.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Licensing
{
  using System;
  using System.Globalization;

  using Ralvatix.Tools.Security;
  using Ralvatix.ObjectModel.ProjectManaging;
  using Ralvatix.ObjectModel.WebServicesInterfaces;

  internal sealed class WebSvcLicense : LicenseBase
  {
    private const string KEY = @"WebService.Client";
    /// <summary>
    /// The only base licence value that LicenseInformation turns into YesSmall, so it is the value
    /// IsEnabled accepts as licensed.
    /// </summary>
    private const Int32 MAXIMUM_IN_DEMO = 1;

    public override string ComponentName
    {
      get
      {
        return WebSvcLicense.KEY;
      }
    } // ComponentName

    public override string Description
    {
      get
      {
        return Resources.Strings.LicenseDescription;
      }
    } // Description

    public override bool IsPublic
    {
      get
      {
        return true;
      }
    } // IsPublic

    public override string MaximumInDemo
    {
      get
      {
        // Formatted with the current culture, so the text shown for the demo limit follows the
        // user's regional settings.
        return WebSvcLicense.MAXIMUM_IN_DEMO.ToString(CultureInfo.CurrentCulture);
      }
    } // MaximumInDemo

    protected override void Check()
    {
      // A licensed component never needs the project scan, so the check returns at once.
      if (IsEnabled)
      {
        return;
      }

      Project project = Project.Instance;
      // With no current project there is nothing to inspect, and the check passes.
      if (project != null)
      {
        project.ProjectItems.ForEach
        (
          delegate(IProjectItem projectItem)
          {
            // The exception is thrown inside the delegate, so ForEach stops at the first item that
            // uses web services.
            if (WebSvcLicense.CheckIfIsUsed(projectItem))
            {
              throw new
                LicenseException
                (
                  String.Format(
                    Resources.Strings.WebServicesNotLicensed
                  )
                );
            }
          }
        );
      }
    } // Check

    public override string LicenseInformation
    {
      get
      {
        string licenseInformtion = base.LicenseInformation;

        Int32 licenseValue;
        // A base value that is not a whole number is passed through unchanged, for example an
        // empty or textual value.
        if (!Int32.TryParse(licenseInformtion, out licenseValue))
        {
          return licenseInformtion;
        }

        // Any number other than MAXIMUM_IN_DEMO is also passed through: "2" stays "2", while "1"
        // becomes YesSmall.
        if (licenseValue != WebSvcLicense.MAXIMUM_IN_DEMO)
        {
          return licenseInformtion;
        }

        return Resources.Strings.YesSmall;
      }
    } // LicenseInformation

    public override string GetLicensedParamsInfo()
    {
      Project project = Project.Instance;
      if (project != null)
      {
        foreach (IProjectItem projectItem in project.ProjectItems)
        {
          if (WebSvcLicense.CheckIfIsUsed(projectItem))
          {
            // Stops at the first item with services; later items are not examined.
            return Resources.Strings.Used;
          }
        }
      }

      return Resources.Strings.NotUsed;
    } // GetLicensedParamsInfo

    private bool IsEnabled
    {
      get
      {
        // string.Equals on two strings is an ordinal, case-sensitive test, so only the exact
        // YesSmall text counts as enabled.
        return (string.Equals(Resources.Strings.YesSmall, LicenseInformation));
      }
    } // IsEnabled

    private static bool CheckIfIsUsed(IProjectItem projectItem)
    {
      // An item that returns no service, or a service that is not an IWebSvcManager, counts as not
      // using web services.
      IWebSvcManager WebSvcManager =
        projectItem.GetService(typeof(IWebSvcManager)) as IWebSvcManager;

      if (WebSvcManager != null)
      {
        if (WebSvcManager.Services.Count > 0)
        {
          return true;
        }
      }

      return false;
    } // CheckIfIsUsed
  } // WebSvcLicense
} // Ralvatix.ObjectModel.WebServiceBase.Licensing

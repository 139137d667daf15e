using System;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Licence gate that a program runs before its start: a protected trial with no days left, or a
    /// temporary licence past its last date, does not start, and every licence registered so far
    /// is checked.
    /// </summary>
    public static class ApplicationChecker
    {
        /// <exception cref="LicenseException">The registration does not allow the start.</exception>
        public static void CheckApplication()
        {
            RegistrationInformation registration = ApplicationHost.Instance.RegistrationInformation;

            if (registration.IsProtect && registration.IsTrial && registration.TrialLeft < 0)
            {
                throw new LicenseException(Strings.No_day_left_exit);
            }

            if (!registration.IsTrial && registration.TemporaryLicenseLastData != DateTime.MinValue &&
                registration.TemporaryLicenseLastData < DateTime.Now.Date)
            {
                throw new LicenseException(Strings.No_day_left_exit);
            }

            LicenseManager.CheckLicense();
        }
    }
}

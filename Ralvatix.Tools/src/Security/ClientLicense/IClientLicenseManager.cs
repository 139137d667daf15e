using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Security.ClientLicense
{
    /// <summary>
    /// Takes added licences, checks them and exposes the resulting registration information.
    /// </summary>
    public interface IClientLicenseManager
    {
        /// <summary>
        /// Get registration information from module license info
        /// </summary>
        RegistrationInformation RegistrationInfo { get; }

        /// <summary>
        /// Add license
        /// </summary>
        void AddLicense(LicenseBase license);

        /// <summary>
        /// Checking license
        /// </summary>
        void Check();
    }
}

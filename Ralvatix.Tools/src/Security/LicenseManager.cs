/*
 * Keeps a static registry of licenses keyed by ComponentName. A later registration under the same
 * name replaces the earlier one. CheckLicense runs each registered license's own check.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// Менеджер лицензий
	/// </summary>
	public sealed class LicenseManager
	{
		/// <summary>
		/// Лицензии
		/// </summary>
		public static LicenseBase[] Licenses
		{
			get
			{
				LicenseBase[] licenses = new LicenseBase[s_licenses.Values.Count];
				// Returns a snapshot, so changing the returned array does not touch the registry.
				s_licenses.Values.CopyTo(licenses, 0);
				return licenses;
			}
		}

		/// <summary>
		/// Проверка лицензий
		/// </summary>
		public static void CheckLicense()
		{
			foreach (LicenseBase lic in s_licenses.Values)
			{
				// If one check throws, the licenses after it are not checked.
				lic.CheckLicense();
			}
		}

		/// <summary>
		/// Регистрация лицензии
		/// </summary>
		/// <param name="license">Лицензия</param>
		public static void RegisterLicense(LicenseBase license)
		{
			if (license == null)
			{
				throw new ArgumentNullException("license", Strings.ArgumentNull);
			}
			if (string.IsNullOrEmpty(license.ComponentName))
			{
				// An empty name is also rejected with ArgumentNullException.
				throw new ArgumentNullException("license", Strings.ArgumentNull);
			}

			s_licenses[license.ComponentName] = license;
		}

		#region ProtectedFields
		private static readonly Dictionary<string, LicenseBase> s_licenses = new Dictionary<string, LicenseBase>();
		#endregion
	}
}

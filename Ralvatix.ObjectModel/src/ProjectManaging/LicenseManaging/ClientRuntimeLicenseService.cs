/*
 * Reads serialized registration information from the given bytes and builds a client license
 * manager from it. The manager gets one tag-sources license and then runs its check.
 */
using System.IO;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security.ClientLicense;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.ProjectManaging.LicenseManaging
{
	internal class ClientRuntimeLicenseService:IRuntimeLicenseService
	{
		#region IRuntimeLicenseService Members

		public void CheckRegInfo(ref byte[] regInfoStream)
		{
			using(MemoryStream ms = new MemoryStream(regInfoStream))
			{
				CustomSerializer serializer = new CustomSerializer();
				RegistrationInformation reg = serializer.Deserialize<RegistrationInformation>(ms);  
				ClientLicenseManager licenseManager = new ClientLicenseManager(reg);
				licenseManager.AddLicense(new ClientTagsSourcesLicense(reg));
				// The check runs only after the tag-sources license has been added, so that
				// license is part of what gets checked.
				licenseManager.Check();
			}
		}

		#endregion
	}
}

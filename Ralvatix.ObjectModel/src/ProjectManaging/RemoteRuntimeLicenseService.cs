/*
 * Runtime license service that passes registration-info checks to the RemoteLicenseServer service
 * of a project server. The byte array is passed by reference, so the license server can replace it
 * with its own result.
 */
using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Server.RemoteLicense;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.ProjectManaging
{
	internal class RemoteRuntimeLicenseService : IRuntimeLicenseService
	{
		#region fields
		private readonly ProjectServer m_server;
		#endregion fields

        #region constructors
        public RemoteRuntimeLicenseService(ProjectServer server)
        {
            m_server = server;
        }
        #endregion constructors

			#region properties
		/// <summary>
		/// The service is looked up on every access. An ObjectModelServerException is thrown when
		/// the server does not provide it.
		/// </summary>
		private RemoteLicenseServer LicenseServer
		{
			get
			{
				var licServer = (RemoteLicenseServer)m_server.GetService(typeof(RemoteLicenseServer));
				if (licServer == null)
				{
					throw new ObjectModelServerException(String.Format(Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(RemoteLicenseServer)));
				}
				return licServer;
			}
		}
		#endregion properties

		#region IRuntimeLicenseService Members
		public void CheckRegInfo(ref byte[] regInfoStream)
		{
			LicenseServer.CheckClientLicenses(ref regInfoStream);
		}
		#endregion
	}
}

/*
 * Checks client licenses when a project opens. Subscribe hooks Project.Opened, and the handler
 * runs CheckLicenses only when the host's registration information is marked protected.
 * CheckLicenses serializes that registration information to a byte array and passes it by
 * reference to the project's IRuntimeLicenseService, if one is registered.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel
{
    public class RemoteLicenseChecker
    {
        public static void Subscribe()
        {
            // The handler is static, so each call adds another subscription and the check runs
            // once per subscription on every open.
            Project.Opened += OnProjectOpened;
        }

        public static void CheckLicenses()
        {
            ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, 
                "Выполняется проверка клиентских лицензий...");

            var objData = new byte[] {};
            using (var objStrm = new MemoryStream())
            {
                var serializer = new CustomSerializer();
                // The registration information is turned into bytes so it can be handed to the
                // service as a plain array.
                serializer.Serialize(objStrm, ApplicationHost.Instance.RegistrationInformation);

                objStrm.Position = 0;
                objData = objStrm.ToArray();
            }

            // Project.Instance is read without a null check, so a project must exist when this
            // runs. Without a registered service, the check is skipped, but both trace messages
            // are still written.
            var service = (IRuntimeLicenseService)Project.Instance.GetService(typeof(IRuntimeLicenseService));
            if (service != null)
                service.CheckRegInfo(ref objData);
            
            ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0,
                "Проверка клиентских лицензий завершена.");
        }

        private static void OnProjectOpened(object sender, EventArgs e)
        {
            if (!ApplicationHost.Instance.RegistrationInformation.IsProtect)
                return;

            CheckLicenses();
        }
    }
}

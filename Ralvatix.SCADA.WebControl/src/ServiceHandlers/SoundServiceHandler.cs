/*
 * Remote entry point for sound polling and download: each call resolves the calling session's
 * SoundManager and delegates to it.
 */
using System;

using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Utilities;

using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    internal class SoundServiceHandler :
        ApplicationServerServiceHandler,
        IServerSoundHandler
    {
        /// <summary>
        /// Constant GUID reported through ServiceTypeCode for this handler.
        /// </summary>
        public static readonly Guid SServiceTypeCode = new Guid("C35132DE-F78B-4e88-91D9-2C69E99F2B8B");

        public Byte[] GetSound(String userName, String sessionId, String projectName, Guid projectItemId)
        {
            return GetSoundManager(userName, sessionId, projectName).GetSound(projectItemId);
        }

        public SoundChangeType CheckSoundChange(
            String userName,
            String sessionId,
            String projectName,
            Guid projectItemId,
            out string soundFileName)
        {
            return GetSoundManager(userName, sessionId, projectName).CheckSoundChange(projectItemId, out soundFileName);
        }

        /// <summary>
        /// Looks the manager up afresh on every call through the application, the project session
        /// and GetService. It does no argument checks or exception wrapping, so errors reach the
        /// caller as thrown.
        /// </summary>
        private static SoundManager GetSoundManager(String userName, String sessionId, String projectName)
        {
            return (SoundManager)WebControlApplication.Instance.GetManager(projectName, userName, sessionId)
                .Project.GetSession(sessionId).GetService(typeof(SoundManager));
        }

        protected override Guid ServiceTypeCode
        {
            get
            {
                return SServiceTypeCode;
            }
        }

    }

}

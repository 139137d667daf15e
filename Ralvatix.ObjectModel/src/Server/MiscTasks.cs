/*
 * Exposes file loading, saving, existence checks and path resolution to remote callers by
 * forwarding each call to FileLoadServiceHelper, under an infinite remoting lifetime; only
 * LoadFile applies the thread language and wraps failures.
 */
using System;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.Server
{
    public class MiscTasks : MarshalByRefObject, IFileService, IFileLoadService
    {
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService() // for infinite life
        {
            return null;
        }

        #region IFileLoadService Members

        public byte[] LoadFile(string fileName)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            // Any exception is rethrown as ObjectModelServerException with a localized message
            // naming the file and the original as inner exception; the other members let
            // exceptions pass through unchanged.
            try
            {
                return FileLoadServiceHelper.LoadFile(fileName);
            }
            catch(Exception ex)
            {
                throw new ObjectModelServerException(string.Format(CultureInfo.CurrentUICulture, Strings.FileErrorWhenLoading, fileName), ex);
            }
        }

        public bool IsFileExist(string fileName)
        {
            return FileLoadServiceHelper.IsFileExist(fileName);
        }

        public void SaveFile(string fileName, byte[] content)
        {
            // The helper receives an empty string as its first argument, ahead of the file name
            // and content.
            FileLoadServiceHelper.SaveFile(string.Empty, fileName, content);
        }

        public string GetAbsolutePath(string fileName)
        {
            return FileLoadServiceHelper.GetAbsolutePath(fileName);
        }

        #endregion
    }
}

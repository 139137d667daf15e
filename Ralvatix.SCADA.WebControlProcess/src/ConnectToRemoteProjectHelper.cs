/*
 * Connects the web control process to a project hosted by a remote project server and makes it the
 * local Project instance. Connect stores the settings and then works in two stages.
 * ConnectToRemoteProject opens a remoting proxy and collects the remote non-library project items,
 * and CompleteConnectToRemoteProject creates the remote Project over that proxy and adds the
 * collected items. With a UI the first stage runs on a BackgroundWorker and the second runs in its
 * completion handler; without a UI both run inline. Errors are logged and kept in LastError rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.ObjectModel.ProjectManaging;
using System.ComponentModel;
using System.Runtime.Remoting;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Security;
using LicenseException = Ralvatix.Tools.Security.LicenseException;

namespace Ralvatix.SCADA.WebControl.Process
{
    //-------------------------------------------
    /// <summary>
    /// Вспомогательный класс для подключения к удаленному проекту
    /// </summary>
    class ConnectToRemoteProjectHelper
    {
        //--------------------------------
        private BackgroundWorker _backgroundWorker;
        private ConnectionSettings _settings;
        /// <summary>
        /// Holds the failure of the most recent finished connect attempt, or null after an attempt
        /// that fully succeeded.
        /// </summary>
        private Exception _lastError;
        private ProjectServer _server = null;

        public Exception LastError
        {
            get
            {
                return _lastError;
            }
        }
        //--------------------------------

        //--------------------------------
        /// <summary>
        /// Подключение к удаленному проекту
        /// </summary>
        /// <param name="settings">Параметры подключения</param>
        public void Connect(ConnectionSettings settings)
        {
            _settings = settings;

            // In UI mode Connect returns before the connection exists, so LastError still reflects
            // the previous attempt until the worker completes.
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                // The worker and its handlers are created once and then reused, so repeated
                // connects do not subscribe the handlers twice. Starting the worker while it is
                // still busy makes RunWorkerAsync throw.
                if (_backgroundWorker == null)
                {
                    _backgroundWorker = new BackgroundWorker();
                    _backgroundWorker.DoWork += OnBackgroundWorkerDoWork;
                    _backgroundWorker.RunWorkerCompleted += OnBackgroundWorkerRunWorkerCompleted;
                }

                ConnectToRemoteProjectAsync();
            }
            else
            {
                try
                {
                    ConnectToRemoteProject();
                    CompleteConnectToRemoteProject();
                    _lastError = null;
                }
                catch (Exception ex)
                {
                    // The exception is not rethrown, so callers learn of the failure only through
                    // LastError.
                    ParseException(ex);
                    _lastError = ex;
                    return;
                }
            }
        }

        /// <summary>
        /// License failures are logged as errors unchanged. Any other failure is wrapped in an
        /// ObjectModelException with a connect-error message and logged as a warning. A null
        /// exception is ignored.
        /// </summary>
        private void ParseException(Exception e)
        {
            if (e == null)
            {
                return;
            }
            if (e is LicenseException)
            {
                Log.TraceError(ObjectModelLog.Trace, e, null);
            }
            else
            {
                Log.TraceWarning(ObjectModelLog.Trace, new ObjectModelException(Resources.Strings.ErrorWhenConnectToRemoteProject, e), null);
            }
        }

        private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            ConnectToRemoteProject();

        }

        private void OnBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failure in the background stage skips project creation entirely.
            if (e.Error != null)
            {
                ParseException(e.Error);
                _lastError = e.Error;
                return;
            }

            try
            {
                CompleteConnectToRemoteProject();
            }
            catch (Exception ex)
            {
                ParseException(ex);
                _lastError = ex;
                return;
            }

            // LastError is cleared only after a fully successful connect.
            _lastError = null;
        }

        private void ConnectToRemoteProjectAsync()
        {
            // Clears any items left from an earlier connect, so only the list filled by this run
            // can reach the project.
            _projectItems = new RemoteProjectItem[] { };
            _backgroundWorker.RunWorkerAsync();

        }
        private RemoteProjectItem[] _projectItems = new RemoteProjectItem[] { };


        public void ConnectToRemoteProject()
        {
            _server = (ProjectServer)RemotingServices.Connect(typeof(ProjectServer), StringUtilities.Format("tcp://{0}:{1}/Ralvatix.ObjectModel.ProjectServer.31rem", _settings.Address, _settings.Port));

            // The client id is set on the proxy before the first call to the server.
            _server.ClientId = ProcessApplication.Instance.ClientId;

                     
            ProjectStructure structure = (ProjectStructure)_server.GetService(typeof(ProjectStructure));

            var infos = structure.ListProjectItems();

            List<RemoteProjectItem> remoteProjectItems = new List<RemoteProjectItem>(infos.Length);

            // Library items are left out, so they never get added to the local project.
            remoteProjectItems.AddRange(infos
                                      .Where(info => info.ProjectItemType != ProjectItemType.Library)
                                      .Select(info =>
                                                  {
                                                      // Every item shares the one server proxy and carries
                                                      // the address and exchange period from the settings.
                                                      var server = _server;
                                                      return new RemoteProjectItem(server, info.Id, _settings.Address, _settings.ExchangePeriod);
                                                  }));

            _projectItems = remoteProjectItems.ToArray();
        }


        private void CompleteConnectToRemoteProject()
        {
            // Relies on the _server proxy from the first stage, so it must run only after
            // ConnectToRemoteProject has succeeded.
            Project.CreateRemote(_server, true, new WebControlLoginStrategy());
            Project.Instance.IsDesignMode = false;

            Project project = Project.Instance;

            if (project != null)
            {
                foreach (RemoteProjectItem projectItem in _projectItems)
                {
                    project.ProjectItems.Add(projectItem);
                }
            }
        }
        //--------------------------------
    }
    //-------------------------------------------
}

/*
 * Wraps one configured application and exposes its optional restart policy: only applications that
 * also implement IActive are health-checked and restart-limited, and the rest get fixed answers.
 */
using System;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Applications
{
    public class ApplicationManager
    {
        private readonly IApplication m_application;

        public ApplicationManager(IApplication app)
        {
            m_application = app;
        }

        public IApplication Application => m_application;

        public IActive RestartSettings => m_application as IActive;

        public string GetArgument()
        {
            return m_application.GetArguments();
        }

        public bool IsActive()
        {
            var settings = RestartSettings;
            // An application without IActive is always reported as not active.
            return settings != null && settings.IsActive();
        }

        public bool PossibleToRestart(int currentCountRestart, DateTime lastRestartDateTime)
        {
            var settings = RestartSettings;
            if (settings == null)
            {
                // No restart policy means no limit, so a restart is always allowed.
                return true;
            }
            return settings.PossibleToRestart(currentCountRestart, lastRestartDateTime);
        }
    }
}

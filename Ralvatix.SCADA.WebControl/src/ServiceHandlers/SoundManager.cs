/*
 * Tracks sound start and stop events from every project item for one user session and hands them
 * to polling clients. On construction it attaches OnTaskChanged to each item's sound task service,
 * and Dispose detaches it. Each event records the latest change for its project item in a
 * dictionary guarded by m_sync. CheckSoundChange consumes that pending change together with the
 * current sound file name, and GetSound returns the current sound file's bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Sound;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    internal class SoundManager :
        ServiceHandlerManagerBase,
        IServiceProvider
    {
        #region Fields
        /// <summary>
        /// Holds at most one pending change per project item, and a later event overwrites an
        /// unread one; Start followed by Stop before a poll reports only Stop.
        /// </summary>
        private readonly IDictionary<Guid, SoundChangeType> m_changes = new Dictionary<Guid, SoundChangeType>();
        /// <summary>
        /// Guards m_changes between the event handler and CheckSoundChange.
        /// </summary>
        private readonly Object m_sync = new Object();
        #endregion

        #region Construction / Destruction
        public SoundManager(UserSession userSession) :
            base(userSession)
        {
            // Only items in the project at construction time are subscribed. With no project or no
            // item collection, the manager never receives events.
            SubscribeForSoundEvents(false);
        }

        /// <summary>
        /// Overrides the base Dispose(bool), so unsubscribing runs through any reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SubscribeForSoundEvents(true);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// With invertAction false it attaches OnTaskChanged to each item's sound task service, and
        /// with true it detaches it. Both directions walk the project items as they are at the time
        /// of the call.
        /// </summary>
        private void SubscribeForSoundEvents(Boolean invertAction)
        {
            Project project = Project.Instance;
            if (project == null)
                return;

            ProjectItemCollection projectItems = project.ProjectItems;
            if (projectItems == null)
                return;

            foreach (IProjectItem projectItem in projectItems)
            {
                ISoundTaskManagerExtensionService service = (ISoundTaskManagerExtensionService)projectItem.GetService(
                    typeof(ISoundTaskManagerExtensionService));
                if (invertAction)
                {
                    service.TaskChanged -= OnTaskChanged;
                }
                else
                {
                    service.TaskChanged += OnTaskChanged;
                }
            }
        }
        #endregion

        #region IServiceProvider Members
        public Object GetService(Type serviceType)
        {
            if (serviceType != typeof(SoundManager))
                return null;
            return this;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns null when the project, the item or a current sound task is missing. Otherwise it
        /// loads the task's file through the item's IFileLoadService, using the full file name.
        /// </summary>
        public Byte[] GetSound(Guid projectItemId)
        {
            Project project = Project.Instance;
            if (project == null)
                return null;

            IProjectItem projectItem = project.ProjectItems[projectItemId];
            if (projectItem == null)
                return null;

            SoundTask soundTask = ((ISoundTaskManagerExtensionService)projectItem.GetService(typeof(ISoundTaskManagerExtensionService))).CurrentSoundTask;
            if (soundTask == null)
                return null;

            IFileLoadService service = (IFileLoadService)projectItem.GetService(typeof(IFileLoadService));

            return service.LoadFile(soundTask.FileName);
        }

        private void OnTaskChanged(Object sender, EventArgs e)
        {
            // An event argument of any other type makes this cast throw InvalidCastException.
            SoundTaskManagerEventArgs soundTaskManagerEventArgs = (SoundTaskManagerEventArgs)e;

            lock (m_sync)
            {
                SoundChangeType changeType = soundTaskManagerEventArgs.IsStart ? SoundChangeType.Start : SoundChangeType.Stop;

                if (m_changes.ContainsKey(soundTaskManagerEventArgs.ProjectItemId))
                {
                    m_changes[soundTaskManagerEventArgs.ProjectItemId] = changeType;
                }
                else
                {
                    m_changes.Add(soundTaskManagerEventArgs.ProjectItemId, changeType);
                }
            }
        }

        /// <summary>
        /// Reading a change removes it, so a second call before the next event returns
        /// SoundChangeType.None with an empty file name. The file name is looked up at read time,
        /// so it reflects the item's current sound task rather than the task at event time.
        /// </summary>
        public SoundChangeType CheckSoundChange(Guid projectItemId, out string fileName)
        {
            lock (m_sync)
            {
                if (m_changes.ContainsKey(projectItemId))
                {
                    SoundChangeType result = m_changes[projectItemId];

                    fileName = GetCurrentSoundFileName(projectItemId);

                    m_changes.Remove(projectItemId);
                    return result;
                }
            }

            fileName = "";
            return SoundChangeType.None;

        }

        /// <summary>
        /// Возвращает текущее имя фала звука, принадлежащий проекту с указанным ID.
        /// </summary>
        /// <param name="projectItemId">Идентификатор проекта</param>
        /// <returns>Имя файла</returns>
        private static String GetCurrentSoundFileName(Guid projectItemId)
        {
            // Stays empty when the project, the item, its sound service or a current task is
            // missing.
            string result = String.Empty;

            Project project = Project.Instance;

            if (project != null)
            {
                IProjectItem projectItem = project.ProjectItems[projectItemId];

                if (projectItem != null)
                {
                    ISoundTaskManagerExtensionService service = (ISoundTaskManagerExtensionService)
                    projectItem.GetService(typeof(ISoundTaskManagerExtensionService));

                    if (service != null)
                    {
                        SoundTask soundTask = service.CurrentSoundTask;

                        if (soundTask != null)
                        {
                            // Keeps only the file name part, so sounds\alarm.wav gives alarm.wav,
                            // whereas GetSound loads by the full name.
                            result = Path.GetFileName(soundTask.FileName);
                        }
                    }
                }
            }

            return result;
        }

        #endregion
    }
}

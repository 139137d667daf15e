using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools;
using Ralvatix.Tools.Sound;
using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    /// <summary>
    /// Collects sound task start and stop events for every project item and hands each change once
    /// to a polling web client. It also remembers the last started file so that later polls still
    /// see it.
    /// </summary>
    class SoundManager : ServiceHandlerManagerBase, IServiceProvider
    {
        /// <summary>
        /// Список изменений звуков мнемосхемы
        /// </summary>
        private readonly IDictionary<Guid, SoundChangeType> m_changes = new Dictionary<Guid, SoundChangeType>();

        public SoundManager(ApplicationService owner)
            : base(owner)
        {
            // Subscribes only to the items present now. If the project or its item list is null,
            // nothing is subscribed and it is not retried.
            SubscribeForSoundEvents(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the handler from the items present at disposal; overriding Dispose(bool), it
            // runs through any reference.
            SubscribeForSoundEvents(true);
        }

        /// <summary>
        /// Подписка на получение событий проигрывания звуков
        /// </summary>
        /// <param name="invertAction">Признак инвертирования действия подписки:
        /// true - отписка, false - подписка</param>
        private void SubscribeForSoundEvents(bool invertAction)
        {
            // получение корневого проекта
            Project project = Project.Instance;
            if (project == null) return;

            // получение коллекции объектов корневого проекта
            ProjectItemCollection projectItems = project.ProjectItems;
            if (projectItems == null) return;

            foreach (IProjectItem projectItem in projectItems)
            {
                ISoundTaskManagerExtensionService soundManager =
                    (ISoundTaskManagerExtensionService)projectItem.GetService(typeof(ISoundTaskManagerExtensionService));

                // Assumes every project item supplies ISoundTaskManagerExtensionService; the
                // result is not checked for null.
                if (invertAction)
                    soundManager.TaskChanged -= OnTaskChanged;
                else
                    soundManager.TaskChanged += OnTaskChanged;
            }
        }

        #region Реализация IServiceProvider

        /// <summary>
        /// Получение внутренного сервиса
        /// </summary>
        /// <param name="serviceType">Тип запрашиваемого сервиса</param>
        /// <returns>Сервис данного типа или null, если запрашиваемый сервис не найден</returns>
        public object GetService(Type serviceType)
        {
            // Answers only requests for its own type; SoundServiceHandler finds the manager this
            // way.
            if (serviceType != typeof(SoundManager))
                return null;

            return this;
        }

        #endregion

        /// <summary>
        /// Получить звуковой файл
        /// </summary>
        /// <param name="projectItemId">Идентификатор звука</param>
        /// <returns>Байтовый массив с содержимым файла звука</returns>
        public byte[] GetSound(Guid projectItemId)
        {
            // получение корневого проекта
            Project project = Project.Instance;
            if (project == null) return null;

            // получение объекта проекта
            IProjectItem projectItem = project.ProjectItems[projectItemId];
            if (projectItem == null) return null;

            // получение сервиса ведения заданий на проигрывание звука
            ISoundTaskManagerExtensionService soundManager =
                (ISoundTaskManagerExtensionService)projectItem.GetService(typeof(ISoundTaskManagerExtensionService));

            // получение текущего выполняемого задания с учетом приоритетов
            SoundTask soundTask = soundManager.CurrentSoundTask;
            // Null when the item has no running task, e.g. after a Stop.
            if (soundTask == null) return null;

            // получение сервиса загрузки файлов
            IFileLoadService loadService =
                (IFileLoadService)projectItem.GetService(typeof(IFileLoadService));

            // Loads the full stored path of the current task, while CheckSoundChange reports only
            // the bare name. A higher priority task started in between serves a different file
            // than the one reported.
            return loadService.LoadFile(soundTask.FileName);
        }

        /// <summary>
        /// Обработчик события Начало и окончание выполнения задания на проигрывание звука
        /// </summary>
        /// <param name="sender">Отправитель сообщения</param>
        /// <param name="e">Аргументы</param>
        private void OnTaskChanged(object sender, EventArgs e)
        {
            // Only SoundTaskManagerEventArgs are accepted; any other argument type throws
            // InvalidCastException.
            SoundTaskManagerEventArgs args = (SoundTaskManagerEventArgs)e;

            // Events and polling requests share m_changes, so both go through m_sync.
            lock (m_sync)
            {
                SoundChangeType changeType = args.IsStart ? SoundChangeType.Start : SoundChangeType.Stop;
                // Only the newest change per item is kept: Start followed by Stop before a poll
                // leaves just Stop.
                if (m_changes.ContainsKey(args.ProjectItemId))
                {
                    m_changes[args.ProjectItemId] = changeType;
                    return;
                }

                m_changes.Add(args.ProjectItemId, changeType);
            }
        }

        /// <summary>
        /// Последние состояния проигрывания звуков мнемосхем
        /// </summary>
        private Dictionary<Guid, KeyValuePair<SoundChangeType, string>> m_lastSoundState = new Dictionary<Guid, KeyValuePair<SoundChangeType, string>>();

        private readonly object m_sync = new object();

        /// <summary>
        /// Метод получения факта изменения состояния проигрывания звука
        /// </summary>
        /// <param name="projectItemId">id объекта</param>
        /// <param name="fileName">Имя звукового файла</param>
        /// <returns>Тип изменения</returns>
        public SoundChangeType CheckSoundChange(Guid projectItemId, out string fileName)
        {
            lock (m_sync)
            {
                // A pending change is returned once and then removed.
                if (m_changes.ContainsKey(projectItemId))
                {
                    SoundChangeType ct = m_changes[projectItemId];

                    // Taken from the current task at poll time, not from the event, so it names
                    // whatever plays now.
                    fileName = GetCurrentSoundFileName(projectItemId);

                    m_changes.Remove(projectItemId);

                    // The remembered state is replaced. With an empty file name it is dropped, and
                    // later polls return None.
                    if (m_lastSoundState.ContainsKey(projectItemId))
                    {
                        m_lastSoundState.Remove(projectItemId);
                    }
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        m_lastSoundState.Add(projectItemId, new KeyValuePair<SoundChangeType, string>(ct, fileName));
                    }

                    return ct;
                }

                // Если нету изменения, значит, текущий клиент обновляется в интрервале между запросов php
                // Тогда надо вернуть последное известное состоянеие
                if (m_lastSoundState.ContainsKey(projectItemId))
                {
                    KeyValuePair<SoundChangeType, string> kvp = m_lastSoundState[projectItemId];
                    // Only a remembered Start is repeated; a remembered Stop yields None with an
                    // empty name.
                    if (kvp.Key == SoundChangeType.Start)
                    {
                        fileName = kvp.Value;
                        return kvp.Key;
                    }
                }

                fileName = string.Empty;
                return SoundChangeType.None;
            }
        }

        /// <summary>
        /// Метод возвращает имя файла, воспроизводящегося в данный момент.
        /// В случае, если ни один файл в данный момент не воспроизводится,
        /// возвращает пустую строку.
        /// </summary>
        /// <param name="projectItemId"></param>
        /// <returns></returns>
        private static string GetCurrentSoundFileName(Guid projectItemId)
        {
            String res = string.Empty;
            Project project = Project.Instance;
            if (project != null)
            {
                IProjectItem projectItem = project.ProjectItems[projectItemId];
                if (projectItem != null)
                {
                    ISoundTaskManagerExtensionService soundService = (ISoundTaskManagerExtensionService)projectItem.GetService(typeof(ISoundTaskManagerExtensionService));
                    if (soundService != null)
                    {
                        SoundTask curTask = soundService.CurrentSoundTask;
                        if (curTask != null)
                        {
                            // Strips the directory, so only the bare file name reaches the client.
                            res = System.IO.Path.GetFileName(curTask.FileName);
                        }
                    }
                }
            }
            return res;
        }
    }
}

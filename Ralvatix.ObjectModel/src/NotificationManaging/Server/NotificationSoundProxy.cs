/*
 * Turns alarm changes into sound tasks on the bound ISound project item. OnNotify first forgets
 * its task if the sound item no longer holds it. CheckCondition then tracks active state,
 * acknowledgement and highest severity to decide whether anything changed. On a change the old
 * task is removed and, for an active unacknowledged alarm, a new task is queued. The file comes
 * from FileNameSound or the severity dictionary, is resolved against the sound library folder,
 * downloaded through IFileLoadService into a temp file and cached per path, and Dispose deletes
 * those temp files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Sound;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationManaging.Server
{
    [Serializable]
    public class NotificationSoundProxy : NotificationProxy, INotificationSound
    {
        /// <summary>
        /// Expanded by PathMacroses to the folder used for file names given without a directory.
        /// </summary>
        public const string SoundLibraryPathMacros = "%SoundLibrary%";

        /// <summary>
        /// Maps a resolved server path to its local temp copy, so each file is downloaded at most
        /// once per proxy. Entries stay until Dispose deletes the copies.
        /// </summary>
        private readonly Dictionary<string, string> m_dictionaryFiles = new Dictionary<string, string>();
        /// <summary>
        /// Last alarm state seen by CheckCondition. m_isAcked is updated only while the alarm is
        /// active.
        /// </summary>
        private bool m_isActive;
        private bool m_isAcked;
        /// <summary>
        /// Highest severity seen while the alarm stays active. It is reset to 0 when the alarm
        /// clears, when the task disappears or when Enabled is assigned.
        /// </summary>
        private int m_severity;
        /// <summary>
        /// Task currently queued on the ISound item, or null.
        /// </summary>
        private SoundTask m_soundTask;

        #region INotificationSound Members

        /// <summary>
        /// Полное имя файла
        /// </summary>
        [Browsable(false)]
        public string FullFileName
        {
            get
            {
                IProjectItem projectItem = ProjectItem;
                return projectItem == null ? string.Empty : projectItem.FileName;
            }
        }

        /// <summary>
        /// Число, характеризующее время проигрывания
        /// </summary>
        public int PlayTime { get; set; }

        /// <summary>
        /// Использовать файлы словаря ?
        /// </summary>
        public bool FromSeverityDictionary { get; set; }

        /// <summary>
        /// Файл
        /// </summary>
        public string FileNameSound { get; set; }
        #endregion

        /// <summary>
        /// Включено
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Assigning Enabled, even to the same value, removes any queued task and resets
                // severity, so the next active alarm starts from severity 0.
                if (m_soundTask != null)
                {
                    if (((ISound)ProjectItem).IsExistTask(m_soundTask))
                    {
                        ((ISound)ProjectItem).DeleteTask(m_soundTask);
                    }

                    m_severity = 0;
                    m_soundTask = null;
                }

                base.Enabled = value;
            }
        }

        public override void Dispose()
        {
            // Each cached temp copy is deleted. Failures are published inside DeleteFile, so one
            // bad file does not stop the others.
            foreach (KeyValuePair<string, string> pair in m_dictionaryFiles)
            {
                DeleteFile(pair.Value);
            }
            base.Dispose();
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        protected override void Initialize(INotification notification)
        {
            // Only a NotificationSound source supplies settings. Any other type leaves PlayTime 0,
            // FileNameSound null and FromSeverityDictionary false.
            NotificationSound.NotificationSound notificationSound = notification as NotificationSound.NotificationSound;
            if (notificationSound == null)
            {
                return;
            }

            PlayTime = notificationSound.PlayTime;
            FileNameSound = notificationSound.FileNameSound;
            FromSeverityDictionary = notificationSound.FromSeverityDictionary;
        }

        /// <summary>
        /// Удаление файла
        /// </summary>
        private static void DeleteFile(string clientFileName)
        {
            try
            {
                if (File.Exists(clientFileName))
                {
                    File.Delete(clientFileName);
                }
            }
            catch (Exception exception)
            {
                // The error is published and swallowed, so callers such as Dispose keep going.
                RemoteErrorPublisher.Publish(null, exception);
            }
        }

        /// <summary>
        /// Копирования файла
        /// </summary>
        private static string CopyFile(IServiceProvider projectItem, string serverFileName)
        {
            string clientFileName = string.Empty;
            try
            {
                // The file bytes are read on the server side by path and written to a new local
                // temp file.
                IFileLoadService projectServerObject = (IFileLoadService)projectItem.GetService(typeof(IFileLoadService));
                byte[] buffer = projectServerObject.LoadFile(serverFileName);
                // GetTempFileName already creates an empty file; FileMode.Create then overwrites
                // it with the downloaded bytes.
                clientFileName = Path.GetTempFileName();
                using (FileStream fileStream = new FileStream(clientFileName, FileMode.Create, FileAccess.Write))
                {
                    fileStream.Write(buffer, 0, buffer.Length);
                    fileStream.Close();
                }
            }
            catch (Exception exception)
            {
                RemoteErrorPublisher.Publish(null, exception);

                // A temp file that was already created is deleted before rethrowing, so a failed
                // download leaves no stray copy behind.
                if (clientFileName != string.Empty)
                {
                    DeleteFile(clientFileName);
                }

                throw;
            }

            // After a failure nothing is returned; the error reaches the caller.
            return clientFileName;
        }

        /// <summary>
        /// Returns true when the alarm became active or inactive, when acknowledgement flipped
        /// while active, or when severity rose above the stored highest. Example: active at
        /// severity 500, then active at 300 returns false because 300 is not above 500. Going
        /// inactive resets the severity to 0 and returns true.
        /// </summary>
        private bool CheckCondition(IAlarmCondition alarmCondition)
        {
            bool changed = false;

            if (m_isActive != alarmCondition.Active)
            {
                changed = true;
                m_isActive = alarmCondition.Active;
            }

            if (alarmCondition.Active)
            {
                int severity = 0;
                // An alarm without an active subcondition counts as severity 0.
                if (alarmCondition.ActiveSubCondition != null)
                {
                    severity = alarmCondition.ActiveSubCondition.Severity;
                }

                if (m_isAcked != alarmCondition.Acked)
                {
                    changed = true;
                    m_isAcked = alarmCondition.Acked;
                }

                if (severity > m_severity)
                {
                    m_severity = severity;
                    changed = true;
                }
            }
            else
            {
                m_severity = 0;
            }

            return changed;
        }

        /// <summary>
        /// Picks the sound of the dictionary entry with the lowest level that is still at least the
        /// given severity, below a 2000 cap. Example: levels 100, 500 and 900 with severity 450
        /// give the sound of 500. A severity above every level, or a missing IAlarmManager, gives
        /// an empty string.
        /// </summary>
        private string GetSoundFromSeverity(int severity)
        {
            string sound = string.Empty;
            IAlarmManager alarmManager = GetService(typeof(IAlarmManager)) as IAlarmManager;

            if (alarmManager != null)
            {
                if (alarmManager.SeverityDictionary.Severites != null && alarmManager.SeverityDictionary.Severites.Count > 0)
                {
                    int chosenLevel = 2000;
                    foreach (KeyValuePair<int, IEventSeverity> pair in alarmManager.SeverityDictionary.Severites)
                    {
                        if (pair.Value.SeverityLevel >= severity && pair.Value.SeverityLevel < chosenLevel)
                        {
                            chosenLevel = pair.Value.SeverityLevel;
                            sound = pair.Value.Sound;
                        }
                    }
                }
            }
            return sound;
        }

        /// <summary>
        /// A bare name such as "alarm.wav" is placed in the folder that %SoundLibrary% expands to.
        /// A name that already has a directory is used unchanged.
        /// </summary>
        private static string GetFullFileName(string shortFileName)
        {
            string fileName = shortFileName;
            string dirName = Path.GetDirectoryName(shortFileName);
            if (dirName == string.Empty)
            {
                string dir = PathMacroses.ProcessPathMacroses(SoundLibraryPathMacros);
                fileName = Path.Combine(dir, Path.GetFileName(shortFileName));
            }
            return fileName;
        }

        public override void OnNotify(IAlarmCondition alarmCondition,string changedObjectFullName,string tag,string condition,ChangeMask changeMask)
        {
            try
            {
                Constraints.CheckNotNull(alarmCondition, "alarmCondition");
                Constraints.CheckNotNullOrEmpty(changedObjectFullName, "changedObjectFullName");
                Constraints.CheckNotNullOrEmpty(tag, "tag");
                Constraints.CheckNotNullOrEmpty(condition, "condition");


                // If the sound item no longer holds the task, it is forgotten and severity reset,
                // so any positive severity counts as a rise in CheckCondition.
                if (m_soundTask != null)
                {
                    if (!((ISound)ProjectItem).IsExistTask(m_soundTask))
                    {
                        m_severity = 0;
                        m_soundTask = null;
                    }
                }

                if (CheckCondition(alarmCondition))
                {
                    // Any change replaces the old task, so an acknowledgement or a clear removes
                    // the sound without queuing a new one.
                    if (m_soundTask != null)
                    {
                        ((ISound)ProjectItem).DeleteTask(m_soundTask);
                        m_soundTask = null;
                    }

                    if (alarmCondition.Active && !alarmCondition.Acked)
                    {
                        // The dictionary lookup uses the stored highest severity, not the current
                        // subcondition's.
                        string shortFileName = FromSeverityDictionary ? GetSoundFromSeverity(m_severity) : FileNameSound;

                        if (shortFileName == string.Empty)
                        {
                            // The exception is traced by the catch below. The old task has already
                            // been removed at this point.
                            throw new Exception(Strings.FileNotAssign);
                        }


                        string fileName = GetFullFileName(shortFileName);
                        string wavFile;

                        // Cached copies are reused, so a repeated alarm on the same file does not
                        // download it again.
                        if (m_dictionaryFiles.ContainsKey(fileName))
                        {
                            wavFile = m_dictionaryFiles[fileName];
                        }
                        else
                        {
                            wavFile = CopyFile(ProjectItem, fileName);
                            m_dictionaryFiles.Add(fileName, wavFile);
                        }

                        // The task carries the stored highest severity, PlayTime and this
                        // notification's full name.
                        m_soundTask = new SoundTask(wavFile, m_severity, true, PlayTime, FullName);
                        ((ISound)ProjectItem).AddTask(m_soundTask);
                    }
                }
            }
            catch (Exception error)
            {
                // Every failure, including the argument checks, ends here as a trace entry, so the
                // caller never receives an exception.
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, error);
            }
        }
    }
}

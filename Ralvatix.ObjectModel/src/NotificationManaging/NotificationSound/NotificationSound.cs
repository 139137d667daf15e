/*
 * Plays sounds for alarm conditions that are active and not yet acknowledged. State changes arrive
 * through OnConditionStateChanged or the public OnNotify, and both end in the private OnNotify. It
 * keys each alarm by object path, tag and condition, keeps one SoundTask per key in
 * m_dictionarySoundTask, and replaces a task only when severity rises. The sound file comes either
 * from FileNameSound or from severity data, is loaded through IFileLoadService into a temp copy
 * cached in m_dictionaryFiles, and the copies are deleted on Dispose. Tasks are cleared when
 * Enabled is set and when the project stops. Settings persist by name through SerializationInfo
 * and in a fixed order through the custom serializer.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Sound;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationSound
{
	[Serializable]
	[ValidParent(typeof(TaggedObject))]
    [LDisplayName("NotificationSoundName")]
    public class NotificationSound: Notification, INotificationSound
    {
        /// <summary>
        /// These names are the SerializationInfo keys, the event map keys and the names passed to
        /// OnPropertyChanged, so renaming one breaks reading stored objects as well as change
        /// notification.
        /// </summary>
        public const string PlayTimeProperty = "PlayTime";
        public const string FromSeverityDictionaryProperty = "FromSeverityDictionary";
        public const string FileNameSoundProperty = "FileNameSound";

        #region Events

        [Browsable(false)]
        public event PropertyChangedEventHandler PlayTimeChanged
        {
            // Handlers live in the shared PropertyChangedEventHandlerMap under the property name
            // instead of in a delegate field on this class.
            add { PropertyChangedEventHandlerMap.AddHandler(PlayTimeProperty, value); }
            remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, PlayTimeProperty, value); }
        }

        [Browsable(false)]
        public event PropertyChangedEventHandler FromSeverityDictionaryChanged
        {
            add { PropertyChangedEventHandlerMap.AddHandler(FromSeverityDictionaryProperty, value); }
            remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, FromSeverityDictionaryProperty, value); }
        }

        [Browsable(false)]
        public event PropertyChangedEventHandler FileNameSoundChanged
        {
            add { PropertyChangedEventHandlerMap.AddHandler(FileNameSoundProperty, value); }
            remove { PropertyChangedEventHandlerMap.RemoveHandler(PropertyChangedEventHandlerMap, FileNameSoundProperty, value); }
        }
        #endregion
        #region Constants

        // Если изменяется версия, то необходимо сделать изменение в 
        // конструкторе NotificationSound(ICustomDeserializer deserializer).
        private const Int32 Version = 1;

        /// <summary>
        /// GetFullFileName expands this macro to find the folder for sound names given without a
        /// directory.
        /// </summary>
        public const string SoundLibraryPathMacros = "%SoundLibrary%";
        #endregion
        #region Data

        private Int32 m_playTime;
        private Boolean m_fromSeverityDictionary;
        private String m_fileNameSound;
        /// <summary>
        /// Maps a full server sound path to its local temp copy. It is locked on itself and never
        /// serialized.
        /// </summary>
        private Dictionary<String, String> m_dictionaryFiles = new Dictionary<String, String>();
        /// <summary>
        /// Maps an alarm key (object path + tag + condition) to the task now playing for it. It is
        /// locked on itself.
        /// </summary>
        private Dictionary<String, SoundTask> m_dictionarySoundTask = new Dictionary<String, SoundTask>();
        #endregion

        public NotificationSound(String name, IProjectItemBoundObject owner)
            : base(name, owner)
        {
            // A new notification starts with play time 300, takes sounds from severity data and
            // has no file of its own.
            m_playTime = 300;
            m_fromSeverityDictionary = true;
            m_fileNameSound = String.Empty;
        }
        protected NotificationSound(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            m_playTime =(Int32) info.GetValue(PlayTimeProperty, typeof(Int32));
            m_fromSeverityDictionary = (Boolean)info.GetValue(FromSeverityDictionaryProperty, typeof(Boolean));
            // A stream without a FileNameSound entry is still read and leaves the name empty,
            // whereas PlayTime and FromSeverityDictionary must be present.
            if(SerializationUtilities.IsValueExists(FileNameSoundProperty,info))
            {
                m_fileNameSound =(String)info.GetValue(FileNameSoundProperty,typeof(String));
            }
            else
            {
                m_fileNameSound = String.Empty;
            }
		}
		public NotificationSound(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Reads the fields in exactly the order Serialize writes them after the base data:
			// version, play time, flag, file name.
			Int32 version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);
            m_playTime = deserializer.ReadInt32();
            m_fromSeverityDictionary = deserializer.ReadBoolean();
            m_fileNameSound = deserializer.ReadString();
        }
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            // The keys written here must match the ones the SerializationInfo constructor reads
            // back.
            base.GetObjectData(info, context);
            info.AddValue(PlayTimeProperty, m_playTime);
            info.AddValue(FromSeverityDictionaryProperty, m_fromSeverityDictionary);
            info.AddValue(FileNameSoundProperty, m_fileNameSound);
        }
        
        #region Properties
        
        public override Boolean Enabled
        {
        	get
        	{
        		return base.Enabled;
        	}
        	set
        	{
                // Any playing sounds are stopped and forgotten both when enabling and when
                // disabling, so the next notification starts fresh.
                ResetSoundTasks();
                base.Enabled = value;
        	}
        }

        [Browsable(false)]
        public Int32 PlayTime
        {
            get
            {
                return m_playTime;
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                // The range check runs before the equality test, so even assigning the current
                // value is checked against 1 and 86400.
                Constraints.CheckBounds(value, 1, 86400, PlayTimeProperty);
                if (m_playTime == value)
                {
                    return;
                }
                // The transaction records the old value for undo. When CreateTransaction returns
                // null the field still changes and only the commit is skipped.
                using(Transaction transaction = PropertyCommand<Int32>.CreateTransaction(UndoPolicy, Strings.NotificationSound_PlayTime_Changed, this, PlayTimeProperty, m_playTime))
                {
                    m_playTime = value;
                    // The object is marked dirty and the change event is raised inside the
                    // transaction, before it commits.
                    IsDirty = true;
                    OnPropertyChanged(PlayTimeProperty);
                    if(transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }
        [Browsable(false)]
        public Boolean FromSeverityDictionary
        {
            get
            {
                return m_fromSeverityDictionary;
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_fromSeverityDictionary == value)
                {
                    return;
                }
                using(Transaction transaction = PropertyCommand<Boolean>.CreateTransaction(UndoPolicy, Strings.NotificationSound_FromSeverityDictionary_Changed, this, FromSeverityDictionaryProperty, m_fromSeverityDictionary))
                {
                    m_fromSeverityDictionary = value;
                    IsDirty = true;
                    OnPropertyChanged(FromSeverityDictionaryProperty);
                    if(transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }
        [Browsable(false)]
        public String FileNameSound
        {
            get
            {
                return m_fileNameSound;
            }
            set
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly);
                if (m_fileNameSound == value)
                {
                    return;
                }
                using(Transaction transaction = PropertyCommand<String>.CreateTransaction(UndoPolicy, Strings.NotificationSound_FileNameSound_Changed, this, FileNameSoundProperty, m_fileNameSound))
                {
                    m_fileNameSound = value;
                    IsDirty = true;
                    OnPropertyChanged(FileNameSoundProperty);
                    if(transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }
        /// <summary>
        /// This property hides the base property and forwards both accessors to it, so the value is
        /// the same whether the caller holds the base or the derived type.
        /// </summary>
        [Browsable(false)]
        public new Boolean NotifyOnSetNormalCondition
        {
            get
            {
                return base.NotifyOnSetNormalCondition;
            }
            set
            {
                base.NotifyOnSetNormalCondition = value;
            }
        }
        #endregion
        #region Helpers
        /// <summary>
        /// A missing file is skipped and any delete error is only published, so cleanup never
        /// throws to the caller.
        /// </summary>
        private void DeleteFile(String clientFileName)
        {
            try
            {
                if (File.Exists(clientFileName))
                {
                    File.Delete(clientFileName);
                }
            }
            catch (Exception ex)
            {
                Ralvatix.ObjectModel.Server.RemoteErrorPublisher.Publish(this, ex);
            }
        }
        /// <summary>
        /// Loads the sound through the file load service and writes it to a new temporary file;
        /// returns that path, or throws if the file could not be made.
        /// </summary>
        private String CopyFile(IServiceProvider projectItem, String serverFileName)
        {
            // The name stays empty until GetTempFileName returns, and the catch relies on that to
            // tell whether there is a file to remove.
            String tempFileName = String.Empty;
            try
            {
                // If projectItem offers no IFileLoadService, the cast yields null and the next
                // call throws, which goes through the same catch.
                IFileLoadService fileLoadService = (IFileLoadService)projectItem.GetService(typeof(IFileLoadService));
                Byte[] loadData = fileLoadService.LoadFile(serverFileName);
                // GetTempFileName already creates an empty file, and FileMode.Create overwrites it
                // with the loaded bytes.
                tempFileName = Path.GetTempFileName();
                using (FileStream stream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write))
                {
                    stream.Write(loadData, 0, loadData.Length);
                    stream.Close();
                }
            }
            catch (Exception ex1)
            {
                Ralvatix.ObjectModel.Server.RemoteErrorPublisher.Publish(this, ex1);
                if (tempFileName != String.Empty)
                {
                    // On failure after the temp file was made, it is removed, and the error
                    // reaches the caller.
                    DeleteFile(tempFileName);
                }

                // The bare throw rethrows with the original stack trace after the publish and
                // cleanup.
                throw;
            }
            return tempFileName;
        }
        private void ResetSoundTasks()
        {
            // Deleting under the lock keeps OnNotify from adding a task between the loop and the
            // Clear.
            lock (m_dictionarySoundTask)
            {
                foreach (KeyValuePair<string, SoundTask> pair in m_dictionarySoundTask)
                {
                    SoundTask task = pair.Value;
                    if (ProjectItem.IsExistTask(task))
                    {
                        ProjectItem.DeleteTask(task);
                    }
                }
                m_dictionarySoundTask.Clear();
            }
        }
        /// <summary>
        /// Picks the entry with the lowest SeverityLevel that is at least the given severity and
        /// below 2000. For example, with levels 100, 500 and 900, severity 400 gives the sound of
        /// 500 and severity 950 gives an empty string. On equal levels the first one found wins,
        /// because the comparison is strict. The result is empty when there is no alarm manager or
        /// no severities.
        /// </summary>
        private String GetSoundFromSeverity(Int32 severity)
        {
            String sound = String.Empty;
            IAlarmManager alarmManager = GetService(typeof(IAlarmManager)) as IAlarmManager;
            if ((alarmManager != null) && (alarmManager.SeverityDictionary.Severites != null) && (alarmManager.SeverityDictionary.Severites.Count > 0))
            {
                Int32 minNonAckCommonLevel = 2000;
                foreach(KeyValuePair<int,IEventSeverity> pair in alarmManager.SeverityDictionary.Severites)
                {
                    if((pair.Value.SeverityLevel >= severity) && (pair.Value.SeverityLevel < minNonAckCommonLevel))
                    {
                        minNonAckCommonLevel = pair.Value.SeverityLevel;
                        sound = pair.Value.Sound;
                    }
                }
            }
            return sound;
        }
        #endregion
        #region Internal
        /// <summary>
        /// For example, "alarm.wav" has an empty directory, so it becomes the expanded sound
        /// library folder plus "alarm.wav". A name that has a directory is returned unchanged, and
        /// so is a root path, for which GetDirectoryName returns null rather than an empty string.
        /// </summary>
        internal static String GetFullFileName(String shortFileName)
        {
            String result = shortFileName;
            String path = Path.GetDirectoryName(shortFileName);
            if(path == String.Empty)
            {
                String fullWavDirName = PathMacroses.ProcessPathMacroses(NotificationSound.SoundLibraryPathMacros);
                result = Path.Combine(fullWavDirName, Path.GetFileName(shortFileName));
            }
            return result;
        }
        #endregion
        public override void Dispose()
        {
            // Removes every local temp copy made by CopyFile before the base disposes.
            foreach (KeyValuePair<String, String> pair in m_dictionaryFiles)
            {
                DeleteFile(pair.Value);
            }
            base.Dispose();
        }
        /// <summary>
        /// Factory for the custom deserializer. It reads through the ICustomDeserializer
        /// constructor.
        /// </summary>
        public static Object Load(ICustomDeserializer deserializer)
        {
            return new NotificationSound(deserializer);
        }
        /// <summary>
        /// Drives the per-alarm sound lifecycle. A cleared alarm stops its task. A new or more
        /// severe alarm gets a new task that plays the resolved file. An alarm that is no more
        /// severe than its current task leaves that task alone.
        /// </summary>
        private void OnNotify(IAlarmCondition alarmCondition, string changedObjectFullName, string tag, String condition, IEventSeverity eventSeverity)
        {
            Constraints.CheckNotNullOrEmpty(changedObjectFullName, "changedObjectFullName");
            Constraints.CheckNotNullOrEmpty(tag, "tag");
            Constraints.CheckNotNullOrEmpty(condition, "condition");
            try
            {
                // The key joins the three strings with no separator, for example "Obj1" + "Level"
                // + "High".
                String keyOfAlarm = changedObjectFullName + tag + condition;
                SoundTask oldTask;
                lock (m_dictionarySoundTask)
                {
                    m_dictionarySoundTask.TryGetValue(keyOfAlarm, out oldTask);
                }
                // A missing, inactive or acknowledged condition stops any sound for this key and
                // then returns.
                if ((alarmCondition == null) || !alarmCondition.Active || alarmCondition.Acked)
                {
                    if (oldTask != null)
                    {
                        lock (m_dictionarySoundTask)
                        {
                            if (ProjectItem.IsExistTask(oldTask))
                            {
                                ProjectItem.DeleteTask(oldTask);
                            }
                            m_dictionarySoundTask.Remove(keyOfAlarm);
                        }
                    }
                    return;
                }
                // With no active subcondition the severity counts as 0, which also becomes the
                // task priority.
                int severity = (alarmCondition.ActiveSubCondition == null) ? 0 : alarmCondition.ActiveSubCondition.Severity;
                if (oldTask != null)
                {
                    // For example, with an old priority of 500, a new severity of 300 or 500 keeps
                    // the current sound, while 700 deletes it so a new task can be made below.
                    if (oldTask.Priority >= severity)
                    {
                        return;
                    }
                    lock (m_dictionarySoundTask)
                    {
                        if (ProjectItem.IsExistTask(oldTask))
                        {
                            ProjectItem.DeleteTask(oldTask);
                        }
                        m_dictionarySoundTask.Remove(keyOfAlarm);
                    }
                }
                // With FromSeverityDictionary off, the fixed file is used. With it on, the
                // supplied severity's sound is used, and when none was supplied the sound is
                // looked up from the severity number. An empty result plays nothing, although any
                // older task has already been removed.
                String sFileNameSound = (!FromSeverityDictionary) ? this.FileNameSound : ((eventSeverity != null) ? eventSeverity.Sound :  GetSoundFromSeverity(severity));
                if (String.IsNullOrEmpty(sFileNameSound))
                {
                    return;
                }
                // The name is resolved to a full path before the cache lookup, so a bare name and
                // its full library path share one cached copy.
                sFileNameSound = NotificationSound.GetFullFileName(sFileNameSound);
                String clientFullFileName;
                // Each sound file is copied once and the copy reused; a failed copy is not cached,
                // so it is tried again.
                lock (m_dictionaryFiles)
                {
                    if (m_dictionaryFiles.ContainsKey(sFileNameSound))
                    {
                        clientFullFileName = m_dictionaryFiles[sFileNameSound];
                    }
                    else
                    {
                        // CopyFile runs while the lock is held, so other notifications wait for
                        // the load. If it throws, the Add is skipped and the outer catch logs the
                        // error.
                        clientFullFileName = CopyFile(ProjectItem, sFileNameSound);
                        m_dictionaryFiles.Add(sFileNameSound, clientFullFileName);
                    }
                }

                // The severity is passed where the later Priority comparison reads it, and
                // PlayTime is taken at the moment the task is made.
                SoundTask task = new SoundTask(clientFullFileName, severity, true, PlayTime, this.FullName);
                lock (m_dictionarySoundTask)
                {
                    // The dictionary Add and AddTask run under one lock, so ResetSoundTasks sees
                    // either both or neither.
                    m_dictionarySoundTask.Add(keyOfAlarm, task);
                    ProjectItem.AddTask(task);
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged and swallowed, so a sound problem never propagates to
                // whoever raised the alarm change.
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }
        /// <summary>
        /// Values are copied through the property setters, so each one passes the read-only check,
        /// the undo transaction and the change events. Cloned arguments are appended to the
        /// existing ones, and a source that is not a NotificationSound gets only the base copy.
        /// </summary>
        public override void CloneData(INotification notification)
        {
            base.CloneData(notification);
            NotificationSound sound = notification as NotificationSound;
            if (sound == null)
            {
                return;
            }
            this.PlayTime = sound.PlayTime;
            this.FileNameSound = sound.FileNameSound;
            this.FromSeverityDictionary = sound.FromSeverityDictionary;
            foreach (Argument newArg in sound.ArgumentEngine.Arguments)
            {
                this.ArgumentEngine.Arguments.Add((Argument)newArg.Clone());
            }
        }
        public override void OnNotify(IAlarmCondition alarmCondition, string changedObjectFullName, string tag, string condition, ChangeMask changeMask)
        {
            // With no event severity supplied, dictionary mode falls back to GetSoundFromSeverity.
            // The change mask is not used.
            OnNotify(alarmCondition, changedObjectFullName, tag, condition, null);
        }

        #region INotifycationSound Members
        public void ResetAllReferences()
        {
        }
        #endregion

        public override void OnConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag, string condition, ChangeMask changeMask)
        {
            TaggedObjectRuntime taggedObjectSender = sender as TaggedObjectRuntime;
            // The object id comes from the runtime object's tree node or from the sender itself as
            // a tree node. It is Guid.Empty when neither applies.
            ObjectTreeNode objectTreeNode = (taggedObjectSender != null) ? taggedObjectSender.ObjectTreeNode : (sender as ObjectTreeNode);
            Guid objectId = (objectTreeNode != null) ? objectTreeNode.Id : Guid.Empty;
            // Only alarms registered in m_dictionaryLocators under id + tag + condition are
            // handled, and only while the notification is enabled.
            if (Enabled && (m_dictionaryLocators.ContainsKey(objectId.ToString() + tag + condition)))
            {
                IEventSeverity severity = null;
                IAlarmCondition changedCondition = null;
                try
                {
                    changedCondition = sender.GetCondition(tag, condition);
                }
                catch (ProjectSecurityException ex)
                {
                    // On a security error the condition stays null, so OnNotify treats the alarm
                    // as cleared and stops its sound.
                    ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                }
                TaggedObjectRuntime runtimeObject = sender as TaggedObjectRuntime;
                if ((changedCondition != null) && (runtimeObject != null))
                {
                    // The severity object is resolved from the stored tag descriptor only for a
                    // runtime sender on a primary tree node that has an active subcondition.
                    // Otherwise it stays null and OnNotify looks the sound up by number.
                    TaggedObjectPrimaryTreeNode runtimeNode = runtimeObject.ObjectTreeNode as TaggedObjectPrimaryTreeNode;
                    if (runtimeNode != null)
                    {
                        TagDescriptor tagDescriptor = runtimeNode.StoredObject.TagDescriptors[tag];
                        AlarmConditionType conditionType = tagDescriptor.AlarmConditionTypes[condition];
                        if (changedCondition.ActiveSubCondition != null)
                        {
                            AlarmSubConditionType subCondition = conditionType.SubConditions[changedCondition.ActiveSubCondition.Name];
                            severity = subCondition.Severity.GetSeverity(GetAlarmManager());
                        }
                    }
                }
                // The locator that matches the change mask is used, or the first one registered
                // for the key. Its SavedHintPath, not the object id, becomes the object part of
                // the alarm key.
                AlarmConditionLocator mainLocator = FindLocator(m_dictionaryLocators[objectId.ToString() + tag + condition], changeMask) ?? m_dictionaryLocators[objectId.ToString() + tag + condition][0];
                OnNotify(changedCondition, mainLocator.SavedHintPath, tag, condition, severity);
            }
        }
        private IAlarmManager GetAlarmManager()
        {
            // A missing service is logged and null is returned, so callers get no exception from
            // here.
            IAlarmManager alarmManager = (IAlarmManager)GetService(typeof(IAlarmManager));
            if (alarmManager == null)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ServiceNotFound, "IAlarmManager"));
            }
            return alarmManager;
        }
        public override void AcceptVisitor(Visitor visitor)
        {
            // The visitor receives no further objects when it goes to children, and the owner when
            // it does not.
            visitor.Visit(this, (visitor.IsGoChild()) ? new object[0] : new object[] { Owner });
        }

        protected internal override Notification CloneWithContext(CloneContext context)
        {
            // Settings are copied straight into fields, so there is no undo entry and no change
            // event. The clone gets new empty caches, so disposing either object cannot delete
            // temp files or tasks held by the other.
            NotificationSound result = (NotificationSound)base.CloneWithContext(context);
            result.m_playTime = m_playTime;
            result.m_fromSeverityDictionary = m_fromSeverityDictionary;
            result.m_fileNameSound = m_fileNameSound;
            result.m_dictionaryFiles = new Dictionary<String, String>();
            result.m_dictionarySoundTask = new Dictionary<String, SoundTask>();
            return result;
        }
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // Only the Stopping state clears tasks, and it does so before the base handles the
            // change.
            if (state == ProjectItemState.Stopping)
            {
                ResetSoundTasks();
            }
            base.OnDesignModeChanging(state);
        }
        /// <summary>
        /// The write order after the base data must match the order in which the
        /// ICustomDeserializer constructor reads, starting with Version.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(m_playTime);
            serializer.Write(m_fromSeverityDictionary);
            serializer.Write(m_fileNameSound);
        }
    }
}

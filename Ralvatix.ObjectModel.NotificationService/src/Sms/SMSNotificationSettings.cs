/*
 * Holds one named SMS notification configuration: the GSM device and SMTP server it refers to by
 * name, plus its recipient collection. It supports custom serialization, deep cloning and
 * undo-aware property setters. Each setter ignores an unchanged value, then opens a
 * PropertyCommand transaction under the current undo policy with the old value, assigns, commits,
 * marks the object dirty and raises PropertyChanged. The device and server objects are looked up
 * by name from the owning service on every read. Both lookups return null when NotificationService
 * is not an ISmsNotificationService.
 */
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
    [Serializable()]
    public sealed class SMSNotificationSettings : ISmsNotificationSettings, ISerializable
    {
        private bool _isDirty = false;
        private String _name;
        private String _gsmDeviceName;
        private String _smtpServerName;

        public SMSNotificationSettings():base()
        {
            this._name = Strings.SMSNotificationSettings;
            // The collection is given this object as its owner and starts empty; the name falls
            // back to a localized default.
            Recipients = new SMSNotificationRecipientsCollection(this, new List<ISmsNotificationRecipient>());
        }

        public SMSNotificationSettings(String name)
        {
            // Unlike the parameterless constructor, a caller-supplied name must be non-null and
            // non-empty.
            Constraints.ParameterNotNullOrEmpty(name, "name");
            this._name = name;
            Recipients = new SMSNotificationRecipientsCollection(this, new List<ISmsNotificationRecipient>());
        }


        /// <summary>
        /// Reads back the keys GetObjectData writes; only SMTPServerName falls back to an empty
        /// string when absent, so data saved without that key still loads.
        /// </summary>
        public SMSNotificationSettings(SerializationInfo info, StreamingContext context)
        {
            NotificationService = SerializationUtilities.GetValue<ISmsNotificationService>(info, "SmsNotificationService");
            _name = info.GetString("Name");
            _gsmDeviceName = info.GetString("GSMDeviceName");
            _smtpServerName = SerializationUtilities.GetValueOrDefault<String>(info, "SMTPServerName" , String.Empty);
            Recipients = new SMSNotificationRecipientsCollection(this, SerializationUtilities.GetValue<IList<ISmsNotificationRecipient>>(info, "Recipients"));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the service cast to ISmsNotificationService, so a NotificationService of any
            // other type is stored as null.
            info.AddValue("SmsNotificationService", SmsNotificationService);
            info.AddValue("Name", _name);
            info.AddValue("GSMDeviceName", _gsmDeviceName);
            info.AddValue("SMTPServerName", _smtpServerName);
            // Recipients are stored as a plain list; the deserialization constructor wraps it in a
            // new collection owned by the restored object.
            info.AddValue("Recipients", Recipients.ToList());
        }

        [Browsable(false)]
        public String GsmDeviceName
        {
            get
            {
                return this._gsmDeviceName;
            }
            set
            {
                if (value == this._gsmDeviceName)
                    return;

                // The transaction is created before assignment so it captures the old value for
                // undo; when it is null the value still changes, just without a commit.
                using (Transaction transaction = PropertyCommand<String>.CreateTransaction(UndoPolicy.Current, String.Format(Strings.UndoCommand_PropertyChanged, Strings.SMSNotificationSettingsGSMDeviceName_Changed), this, "GsmDeviceName", this._gsmDeviceName))
                {
                    _gsmDeviceName = value;
                    if (transaction != null)
                        transaction.Commit();

                    // Dirty flag and change notification happen whether or not a transaction
                    // existed.
                    this.IsDirty = true;
                    OnPropertyChanged("GsmDeviceName");
                }
            }
        }

        [Browsable(false)]
        public IGsmDevice GsmDevice
        {
            get
            {
                // Resolved through the service's GSMDevices indexer on each access, so renaming
                // GsmDeviceName changes the device returned.
                return this.SmsNotificationService == null ? (IGsmDevice)null : (IGsmDevice)this.SmsNotificationService.GSMDevices[this.GsmDeviceName];
            }
        }

        [Browsable(false)]
        public String SmtpServerName
        {
            get
            {
                return this._smtpServerName;
            }
            set
            {
                if (value == this._smtpServerName)
                    return;

                // The undo description reuses the email settings' SMTP server resource string.
                using (Transaction transaction = PropertyCommand<String>.CreateTransaction(UndoPolicy.Current, String.Format(Strings.UndoCommand_PropertyChanged, Strings.EmailNotificationSettingsSMTPServerName), this, "SmtpServerName", this._smtpServerName))
                {
                    this._smtpServerName = value;
                    if (transaction != null)
                        transaction.Commit();

                    IsDirty = true;
                    OnPropertyChanged("SmtpServerName");
                }
            }
        }

        [Browsable(false)]
        public INotificationService NotificationService {get; set;}

        [Browsable(false)]
        public ISMTPServerSettings SmtpServer
        {
            get
            {
                if (this.SmsNotificationService == null)
                    return null;
                // The SMTP servers belong to the email service, fetched by type from the
                // notification manager; if none is returned, SmtpServer is null.
                var emailService = this.SmsNotificationService.NotificationManager.GetService(typeof(IEmailNotificationService)) as IEmailNotificationService;

                return emailService == null ? null : (ISMTPServerSettings)emailService.SMTPServers[this.SmtpServerName];
            }
        }

        [Browsable(false)]
        public ISmsNotificationRecipientsCollection Recipients { get; private set; }

        public String GetRecipientsDescription()
        {
            StringBuilder builder = new StringBuilder();

            // For recipients "A" and "B" the builder holds "A; B; " and the trailing separator is
            // then cut to give "A; B"; no recipients gives an empty string.
            foreach(var recipient in Recipients)
            {
                builder.Append(recipient.Name + "; ");
            }

            if (builder.Length > 0)
                builder.Remove(builder.Length - "; ".Length, "; ".Length);

            return builder.ToString();
        }

        public Object Clone()
        {
            // MemberwiseClone shares the NotificationService reference; recipients are replaced by
            // a deep-cloned list owned by the clone so edits do not reach the original.
            var result = (SMSNotificationSettings)this.MemberwiseClone();
            result.Recipients = new SMSNotificationRecipientsCollection(result, this.Recipients.ToList().DeepClone());
            result.IsDirty = false;

            return result;
        }

        [LDisplayName("SMSNotificationSettingsName")]
        [LDescription("SMSNotificationSettingsNameDescription")]
        [LCategory("Basic")]
        public String Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // The null/empty check runs before the equality shortcut, so an empty value is
                // rejected even if it matches the current name.
                Constraints.ParameterNotNullOrEmpty(value,"Name");
                if (this._name == value)
                    return;
                // Uniqueness is checked against the owning service's Settings, or against null
                // when there is no SMS service.
                Constraints.CheckNameNotExist(value, this.SmsNotificationService == null ?  null : this.SmsNotificationService.Settings, "Name");
                using (Transaction transaction = PropertyCommand<String>.CreateTransaction(UndoPolicy.Current, String.Format(Strings.UndoCommand_PropertyChanged, Strings.SMSNotificationSettingsName), this, "Name", this._name))
                {
                    this._name = value;
                    if (transaction != null)
                        transaction.Commit();

                    IsDirty = true;
                    OnPropertyChanged("Name");
                }
            }
        }

        [Browsable(false)]
        public String FullName
        {
            get
            {
                // With service FullName "Root.Sms" and Name "Alarm" this yields "Root.Sms.Alarm";
                // without a service it is just the Name.
                return this.SmsNotificationService == null ? this.Name : ((INamed)this.SmsNotificationService).FullName + '.' + this.Name;
            }
        }

        [Browsable(false)]
        public Boolean IsVisibleName
        {
            get { return true; }
        }

        [Browsable(false)]
        public Boolean IsDirty
        {
            // Reports dirty when either the local flag or the recipients collection is dirty;
            // assigning false clears only the local flag.
            get { return this._isDirty || Recipients.IsDirty; }
            set { this._isDirty = value; }
        }


        public event PropertyChangedEventHandler IsReadOnlyChanged;

        [Browsable(false)]
        public bool IsReadOnly { get { return this.SmsNotificationService != null && this.SmsNotificationService.IsReadOnly; } }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            // No property is individually locked; read-only state comes only from IsReadOnly.
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(String propertyName)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var changed = PropertyChanged;
            if (changed != null) changed(this, new PropertyChangedEventArgs(propertyName));
        }

        [Browsable(false)]
        internal ISmsNotificationService SmsNotificationService
        {
            get
            {
                // Null whenever NotificationService is unset or not an SMS service, which the
                // lookups above rely on.
                return this.NotificationService as ISmsNotificationService;
            }
        }


    }
}

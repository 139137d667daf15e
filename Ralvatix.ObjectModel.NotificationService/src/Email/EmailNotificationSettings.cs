/*
 * Holds e-mail notification settings: a name, the name of an SMTP server and a recipients
 * collection owned by this object. The Name and SMTPServerName setters record an undoable property
 * command in a transaction, mark the object dirty and raise PropertyChanged. The dirty state also
 * counts the recipients collection's own flag. Serialization writes and reads the owning service,
 * name, server name and recipient list under fixed keys. The SMTP server settings are found by
 * looking up the server name in the owning e-mail service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Email
{
    [Serializable]
    public sealed class EmailNotificationSettings : IEmailNotificationSettings
    {
		public EmailNotificationSettings()
			: base()
        {
            // The default constructor takes its name from the localized resource, so it skips the
            // non-empty check done by the named constructor.
            _name = Strings.EmailNotificationSettings;
            Recipients = new EmailNotificationRecipientsCollection(this, new List<IEmailNotificationRecipient>());
        }

        public EmailNotificationSettings(string name)
            : base()
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");

            _name = name;
            Recipients = new EmailNotificationRecipientsCollection(this, new List<IEmailNotificationRecipient>());
        }

		/// <summary>
		/// The keys read here must match those written in GetObjectData.
		/// </summary>
		public EmailNotificationSettings(SerializationInfo info, StreamingContext context)
        {
            NotificationService = SerializationUtilities.GetValue<IEmailNotificationService>(info, "EmailNotificationService");

            _name                 = info.GetString("Name");
            _smtpServerName       = info.GetString("SMTPServerName");

			// The recipients are wrapped in a new collection with this object as owner, as in the
			// other constructors.
			Recipients = new EmailNotificationRecipientsCollection(this,
				SerializationUtilities.GetValue<IList<IEmailNotificationRecipient>>(info, "Recipients"));
		}

        #region Properties

        private string _name;
        [LCategory("Basic")]
        [LDisplayName("EmailNotificationSettingsName")]
        [LDescription("EmailNotificationSettingsNameDescription")]
        public string Name
        {
			get 
			{ 
				return _name; 
			}
            set
            {
                /* Перед присваиванием значения имени происходят проверки на:
             *	- пустоту указанного имени;
             *	- встречаемость указанного имени в контейнерах верхнего уровня.
             *	В случае невыполнения вышеуказанных проверок будет сгенерированно исключение.
             */
                Constraints.ParameterNotNullOrEmpty(value, "Name");
                // Returning early on an unchanged name keeps the duplicate check below from
                // finding this object's own name among the sibling settings, and avoids an empty
                // undo entry and event.
                if (_name == value) return;
                Constraints.CheckNameNotExist(value, EmailNotificationService?.Settings, "Name");

                // The transaction is created before assignment so the command captures the old
                // value; transaction may be null, hence the conditional Commit.
                using var transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy.Current,
                     string.Format(Strings.UndoCommand_PropertyChanged, Strings.EmailNotificationSettingsName), this, nameof(Name), _name);
                _name = value;
				transaction?.Commit();

				IsDirty = true;
				OnPropertyChanged(nameof(Name));
			}
        }

		[Browsable(false)]
        public string FullName
        {
            // For example, a service whose FullName is "Svc" and a Name of "Alerts" give
            // "Svc.Alerts"; when detached, the name alone is returned.
            get { return NotificationService == null ? Name : NotificationService.FullName + "." + Name; }
        }

		[Browsable(false)]
		public bool IsVisibleName
        {
            get { return true;}
        }

		private bool _isDirty = false;
		[Browsable(false)]
        public bool IsDirty
        {
			get 
            { 
                // The object is dirty if its own flag or the recipients collection's flag is set;
                // setting false here clears only the own flag.
                return _isDirty || ((IDirtyState)Recipients).IsDirty; 
            }
            set { _isDirty = value; }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone shares the NotificationService reference and the PropertyChanged
            // subscribers. The recipients are deep-cloned into a new collection owned by the
            // clone, so edits to them don't reach the original.
            var clone = (EmailNotificationSettings)MemberwiseClone();
            clone.Recipients = new EmailNotificationRecipientsCollection(clone,
                ArrayUtilities.DeepClone(Recipients.ToList()));
            clone.IsDirty = false;
            return clone;
        }

        #endregion

        #region IReadOnlyState Members

        public event PropertyChangedEventHandler IsReadOnlyChanged;

		[Browsable(false)]
		public bool IsReadOnly
        {
            get
            {
                // Read-only state follows the owning service and is false when no service is
                // attached.
                return NotificationService != null ? NotificationService.IsReadOnly : false;
            }
        }

        public bool GetPropertyReadOnlyState(string propertyName)
        {
            return false;
        }

        #endregion

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {

			info.AddValue("EmailNotificationService", NotificationService);
			info.AddValue("Name", _name);
			info.AddValue("SMTPServerName", _smtpServerName);
			// The recipients are stored as a list, which the deserializing constructor reads back
			// as IList.
			info.AddValue("Recipients", Recipients.ToList());
		}

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IEmailNotificationSettings Members

        [Browsable(false)]
        public INotificationService NotificationService { get; set; }

        private string _smtpServerName;
        [Browsable(false)]
        public string SMTPServerName
        {
            get
            {
                return _smtpServerName;
            }
            set
            {
                if (value == _smtpServerName) return;

				using var transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy.Current,
					 string.Format(Strings.UndoCommand_PropertyChanged, Strings.EmailNotificationSettingsSMTPServerName), this, nameof(SMTPServerName), _smtpServerName);
				_smtpServerName = value;
				transaction?.Commit();

				IsDirty = true;
				OnPropertyChanged(nameof(SMTPServerName));
			}
        }

        [Browsable(false)]
        public ISMTPServerSettings SMTPServerSettings
        {
            get
            {
                // This is null when the owning service is not an e-mail service; otherwise the
                // server is looked up by its name.
                return (ISMTPServerSettings)EmailNotificationService?.SMTPServers[SMTPServerName];
            }
        }


        [Browsable(false)]
        public IEmailRecipientsCollection Recipients { get; private set; }

        public string GetRecipientsDescription()
        {
            var result = new StringBuilder();
            foreach (var recipient in Recipients)
            {
                result.Append(recipient.Name + "; ");
            }
            // Drops the trailing separator. For example, recipients "A" and "B" build "A; B; " and
            // give "A; B"; no recipients give an empty string.
            if (result.Length > 0)
                result.Remove(result.Length - "; ".Length, "; ".Length);
            return result.ToString();
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// This is null when NotificationService is unset or is not an e-mail notification service.
        /// </summary>
        [Browsable(false)]
        internal IEmailNotificationService EmailNotificationService { get => NotificationService as IEmailNotificationService; }

        #endregion
    }
}

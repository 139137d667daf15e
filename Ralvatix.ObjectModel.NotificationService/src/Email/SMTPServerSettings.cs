/*
 * Holds one SMTP server's settings: host, port, login, password, domain, SSL flag and from/reply
 * addresses, all under a display name. Every setter follows one pattern. It ignores a value equal
 * to the current one, opens a transaction on UndoPolicy.Current holding the old value, stores the
 * new value, commits, and marks the object dirty. Serialization is custom through ISerializable,
 * so only the nine keys written by GetObjectData round-trip, and IsDirty is not one of them. Clone
 * returns a shallow copy that starts clean.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Email
{
	[Serializable]
	public sealed class SMTPServerSettings : ISerializable, ISMTPServerSettings
	{
		/// <summary>
		/// Name exposes this field, while FullName returns the server host instead.
		/// </summary>
		private string _name;
	    private string _smtpServerName;
	    private string _smtpLogin;
	    private string _fromAddress;
	    private string _replyAddress;
	    private string _smtpPassword;
	    private string _domain;
	    /// <summary>
	    /// 25 is the standard SMTP port. Both public constructors keep this initializer, but the
	    /// serialization constructor overwrites it from the stream.
	    /// </summary>
	    private int _smtpServerPort = 25;
        private bool _useSSL;

		/// <summary>
		/// Only the name is set here, so the host, login, password, domain and addresses stay null,
		/// the port stays 25 and UseSSL stays false.
		/// </summary>
		public SMTPServerSettings()
		{
		    _name = Resources.Strings.SMTPServerDefaultName;
		}

		public SMTPServerSettings(string name)
		{
			// The name goes through Constraints.ParameterNotNullOrEmpty before it is stored, and
			// no undo transaction is opened during construction.
			Constraints.ParameterNotNullOrEmpty(name, "name");
			_name = name;
		}

		#region INamed Members

		public string Name
		{
			get { return _name; }
			set
			{
				Constraints.ParameterNotNullOrEmpty(value, "Name");
				// Assigning the current name opens no transaction and leaves IsDirty as it was.
				// The string == operator compares by value.
				if (value == _name)
				{
					return;
				}

				// The transaction is created before the field changes, so the value it records is
				// the one being replaced.
				using (
					Transaction transaction = PropertyCommand<
						string>.CreateTransaction(UndoPolicy.Current,
					                          string.Format(Strings.UndoCommand_PropertyChanged, Strings.SMTPServerName),
					                          this, "Name", _name))
				{
					_name = value;
					// CreateTransaction can return null. The new value is then kept without a
					// commit, and using a null resource is legal in C#.
					if (transaction != null)
						transaction.Commit();
					// The object is marked dirty whether or not a transaction was created.
					IsDirty = true;
				}
			}
		}

        /// <summary>
        /// This returns the host, not _name, so it is null on a new instance until SmtpServerName
        /// is assigned.
        /// </summary>
        public string FullName
        {
            get { return _smtpServerName; }
        }

        public bool IsVisibleName
        {
            // Always false, whatever the settings hold.
            get { return false; }
        }
        #endregion

        #region IDirtyState Members

        /// <summary>
        /// GetObjectData does not write this flag, so a deserialized instance starts with false.
        /// </summary>
        public bool IsDirty { get; set; }

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// MemberwiseClone copies every field. Each setter replaces a field rather than
			// mutating it, so later assignments on the original or the copy don't reach the other.
			SMTPServerSettings smtpServerSettings = (SMTPServerSettings) MemberwiseClone();
			// Only the copy is reset to clean, the original keeps its flag, and cloning records no
			// undo step.
			smtpServerSettings.IsDirty = false;
			return smtpServerSettings;
		}

		#endregion

        #region ISMTPServerSettingsMembers
        public string SmtpServerName
        {
            get { return _smtpServerName; }
            set
            {
                // This setter and Name are the only ones that validate. Login, password, domain
                // and the two addresses store null or empty strings as given.
                Constraints.ParameterNotNullOrEmpty(value, "SmtpServerName");
                if (value==_smtpServerName)
                {
                    return;
                }

                using (
                    Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy.Current,
                                                                                        string.Format(Strings.UndoCommand_PropertyChanged, Strings.SMTPServerName),
                                                                                        this, "SmtpServerName", _smtpServerName))
                {
                    _smtpServerName = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }

        public int SmtpServerPort
        {
            get { return _smtpServerPort; }
            set
            {
                // Any int is stored as given; the equality test is the only check.
                if (_smtpServerPort == value)
                {
                    return;
                }

                using (
                    Transaction transaction = PropertyCommand<
                        int>.CreateTransaction(UndoPolicy.Current,
                                                  string.Format(Strings.UndoCommand_PropertyChanged, Strings.SMTPServerPort),
                                                  this, "SmtpServerPort", _smtpServerPort))
                {
                    _smtpServerPort = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }

        public string SmtpLogin
        {
            get { return _smtpLogin; }
            set
            {
                // Assigning null when the login is already null returns here, because == treats
                // two nulls as equal.
                if (_smtpLogin == value)
                {
                    return;
                }

                using (
                    Transaction transaction = PropertyCommand<
                        string>.CreateTransaction(UndoPolicy.Current,
                                                  string.Format(Strings.UndoCommand_PropertyChanged, Strings.SMTPServerLogin),
                                                  this, "SmtpLogin", _smtpLogin))
                {
                    _smtpLogin = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }

        public string FromAddress
        {
            get { return _fromAddress; }
            set
            {
                if (value == _fromAddress)
                {
                    return;
                }

                using (
                    Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy.Current,
                                                                                        string.Format(Strings.UndoCommand_PropertyChanged, Strings.NotificationEmailFrom),
                                                                                        this, "FromAddress", _fromAddress))
                {
                    _fromAddress = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }

        public string ReplyAddress
        {
            get { return _replyAddress; }
            set
            {
                if (value == _replyAddress)
                {
                    return;
                }

                using (
                    Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy.Current,
                                                                                        string.Format(Strings.UndoCommand_PropertyChanged, Strings.NotificationEmailReplyTo),
                                                                                        this, "ReplyAddress", _replyAddress))
                {
                    _replyAddress = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }

        public string SmtpPassword
        {
            get { return _smtpPassword; }
            set
            {
                if (_smtpPassword == value)
                {
                    return;
                }

                using (
                    Transaction transaction = PropertyCommand<
                        string>.CreateTransaction(UndoPolicy.Current,
                                                  string.Format(Strings.UndoCommand_PropertyChanged, Strings.SMTPServerPassword),
                                                  this, "SmtpPassword", _smtpPassword))
                {
                    // The password is kept in memory and serialized exactly as assigned.
                    _smtpPassword = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }

        public string Domain
        {
            get { return _domain; }
            set
            {
                if (_domain == value)
                {
                    return;
                }

                using (
                    Transaction transaction = PropertyCommand<
                        string>.CreateTransaction(UndoPolicy.Current,
                                                  string.Format(Strings.UndoCommand_PropertyChanged, Strings.SMTPServerDomain),
                                                  this, "Domain", _domain))
                {
                    _domain = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }

        public bool UseSSL
        {
            get { return _useSSL; }
            set
            {
                if (_useSSL == value)
                {
                    return;
                }

                // The same transaction pattern is used here, typed as bool so the old flag can be
                // restored.
                using (
                    Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy.Current,
                                                  string.Format(Strings.UndoCommand_PropertyChanged, Strings.SMTPServerUseSSL),
                                                  this, "UseSSL", _useSSL))
                {
                    _useSSL = value;
                    if (transaction != null)
                        transaction.Commit();
                    IsDirty = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Name must be read first, because it is the fallback passed for ServerName. Keys read
        /// with GetString, GetInt32 or GetBoolean must be present, or SerializationInfo throws
        /// SerializationException. Only ServerName, FromAddress and ReplyAddress go through
        /// GetValueOrDefault.
        /// </summary>
        public SMTPServerSettings(SerializationInfo info, StreamingContext context)
        {
            _name = info.GetString("Name");
            // The name read just above is passed as the default for the host.
            _smtpServerName = SerializationUtilities.GetValueOrDefault(info, "ServerName", _name);
            // This replaces the initializer's 25 with the stored port.
            _smtpServerPort = info.GetInt32("Port");
            _smtpLogin = info.GetString("Login");
            // An empty string is passed as the default, so a missing key does not leave the field
            // null.
            _fromAddress = SerializationUtilities.GetValueOrDefault(info, "FromAddress", string.Empty);
            _replyAddress = SerializationUtilities.GetValueOrDefault(info, "ReplyAddress", string.Empty);
            _smtpPassword = info.GetString("Password");
            _domain = info.GetString("Domain");
            _useSSL = info.GetBoolean("UseSSL");
        }

        /// <summary>
        /// Every key here must match one read by the constructor. Renaming "Port" on one side only,
        /// for example, makes GetInt32 throw on load. Null strings are written as they are.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", _name);
            info.AddValue("ServerName", _smtpServerName);
            info.AddValue("Port", _smtpServerPort);
            info.AddValue("Login", _smtpLogin);
            info.AddValue("FromAddress", _fromAddress);
            info.AddValue("ReplyAddress", _replyAddress);
            info.AddValue("Password", _smtpPassword);
            info.AddValue("Domain", _domain);
            info.AddValue("UseSSL", _useSSL);
        }
    }
}

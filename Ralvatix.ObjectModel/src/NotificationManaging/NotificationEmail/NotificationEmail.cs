/*
 * Holds an e-mail alarm notification: templates for the subject, a heading and the body, the names
 * of e-mail settings to send through, and a flag for logging the result as an event. Most property
 * setters check for read-only state, record the old value in an undo transaction, mark the object
 * dirty and raise PropertyChanged plus their own event. OnNotify expands the templates with alarm
 * data and queues messages on the e-mail runtime service; the send callback can add an event.
 * State is saved through ISerializable keys and through a custom binary format readable in
 * versions 1 to 3.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.GroupCommands;
using Ralvatix.Tools.ViewControllers;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using System.Diagnostics;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationEmail
{
	/// <summary>
	/// The ValidParent attribute limits where this notification may sit in the tree to under a
	/// TaggedObject.
	/// </summary>
	[Serializable]
	[ValidParent(typeof(TaggedObject))]
	[LDisplayName("NotificationEmailName")]
	public class NotificationEmail: Notification, INotificationEmail
	{
		#region Constants

		/// <summary>
		/// Version of binary format of serialization
		/// </summary>
		private const int Version = 3;

		/// <summary>
		/// These key names are used both as SerializationInfo keys and as the property names passed
		/// to undo transactions and PropertyChanged.
		/// </summary>
		private const string EmailAddressesProperty = "EmailAddresses";
		private const string EmailBodyProperty = "EmailBody";
		private const string EmailNameProperty = "EmailName";
		private const string EmailSampleProperty = "EmailSample";
		private const string EmailSubjectProperty = "EmailSubject";
		private const string EmailSettingsProperty = "EmailSettings";
		private const string AddMessageToEventLogProperty = "AddMessageToEventLog";

		#endregion

		#region Data

		/// <summary>
		/// Subject template; in OnNotify it becomes the message subject.
		/// </summary>
		private string m_emailSubject;
		/// <summary>
		/// Heading template; in OnNotify its expansion starts the message body, ahead of the
		/// expanded body template.
		/// </summary>
		private string m_emailName;
		private string m_emailBody;
		/// <summary>
		/// The sample and address fields are not written by Serialize or GetObjectData. They only
		/// get values from the constructor, from version 1 data or from their setters.
		/// </summary>
		private string m_emailSample;
		/// <summary>
		/// The sender and reply-to fields are never persisted and start as null.
		/// </summary>
		private string m_emailFrom;
		private string m_emailReplyTo;
		private List<string> m_emailAddresses;
		/// <summary>
		/// Names used as keys into the e-mail service's Settings collection; each name that is sent
		/// through results in its own queued message.
		/// </summary>
		private List<string> m_emailSettings;
		private bool m_addMessageToEventLog;

		#endregion

		#region Events

		public event EventHandler EmailBodyChanged;

		protected virtual void OnEmailBodyChanged()
		{
			EventHandler handler = EmailBodyChanged;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		public event EventHandler EmailFromChanged;

		protected virtual void OnEmailFromChanged()
		{
			EventHandler handler = EmailFromChanged;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		public event EventHandler EmailNameChanged;

		protected virtual void OnEmailNameChanged()
		{
			EventHandler handler = EmailNameChanged;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		public event EventHandler EmailReplyToChanged;

		protected virtual void OnEmailReplyToChanged()
		{
			EventHandler handler = EmailReplyToChanged;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		public event EventHandler EmailSubjectChanged;

		protected virtual void OnEmailSubjectChanged()
		{
			EventHandler handler = EmailSubjectChanged;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		public event EventHandler AddMessageToEventLogChanged;

		protected virtual void OnAddMessageToEventLogChanged()
		{
			EventHandler handler = AddMessageToEventLogChanged;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		public event EventHandler EmailSettingsChanged;

		protected virtual void OnEmailSettingsChanged()
		{
			EventHandler handler = EmailSettingsChanged;
			if( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Create a new instance
		/// </summary>
		public NotificationEmail( string name, IProjectItemBoundObject owner )
			: base( name, owner )
		{
			// The default subject is a date, a time and a name placeholder; the default heading
			// uses the full-date and full-name forms of the same parts.
			m_emailSubject =
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartDate ) + " - " +
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartTime ) + " " +
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartName );
			m_emailName =
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartFullDate ) + " - " +
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartTime ) + " " +
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartFullName );

			string partEnabled = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartEnabled );
			string partActive = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartActive );
			string partAcked = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartAcked );
			string partComment = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartComment );

			string partSubConditionName = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartSubConditionName );
			string partSubConditionEnabled = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartSubConditionEnabled );
			string partSubConditionSeverity = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartSubConditionSeverity );
			string partSubConditionDescription = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartSubConditionDescription );
			string partSubConditionDefinition = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartSubConditionDefinition );

			string partMessage = NotificationUtilities.GetTemplatePartFormDescription( Strings.PartMessage );
			// Each body line is a label, "=", then the placeholder. The label is the first piece
			// of the placeholder text once it is split on braces. For example, a placeholder
			// written as "{X}" gives the line "X={X}". A placeholder made only of braces would
			// leave no pieces, and indexing [0] would throw.
			m_emailBody =
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartObjFullName ) + " <- " +
				NotificationUtilities.GetTemplatePartFormDescription( Strings.PartTag ) + ":" + NotificationUtilities.GetTemplatePartFormDescription( Strings.PartCondition ) + "\r\n" +

				partEnabled.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partEnabled + "\r\n" +
				partActive.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partActive + " (" + NotificationUtilities.GetTemplatePartFormDescription( Strings.PartCondLastActive ) + ")\r\n" +
				partMessage.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partMessage + "\r\n" +

				partSubConditionName.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partSubConditionName + "\r\n" +
				partSubConditionEnabled.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partSubConditionEnabled + "\r\n" +
				partSubConditionSeverity.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partSubConditionSeverity + "\r\n" +
				partSubConditionDescription.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partSubConditionDescription + "\r\n" +
				partSubConditionDefinition.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partSubConditionDefinition + "\r\n" +

				partAcked.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partAcked + " (" + NotificationUtilities.GetTemplatePartFormDescription( Strings.PartLastAckTime ) + ")\r\n" +
				partComment.Split( "{}".ToCharArray(), StringSplitOptions.RemoveEmptyEntries )[ 0 ] + "=" + partComment + " (" + NotificationUtilities.GetTemplatePartFormDescription( Strings.PartLastInactive ) + ")";
			// The sample is the subject template expanded with this object's name and the current
			// time.
			m_emailSample = NotificationUtilities.GenerateNameFromTemplate( m_emailSubject, Name, DateTime.Now );
			m_emailAddresses = new List<string>();
			m_emailSettings = new List<string>();
			m_addMessageToEventLog = true;
		}

		/// <summary>
		/// Reads the ISerializable form written by GetObjectData. Subject, heading and body must be
		/// present. Settings and the event-log flag fall back to an empty list and true when
		/// missing, which matches what a new instance starts with.
		/// </summary>
		protected NotificationEmail( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			Constraints.CheckNotNull( info, "info" );

			m_emailSubject = ( string )info.GetValue( EmailSubjectProperty, typeof( string ) );
			m_emailName = ( string )info.GetValue( EmailNameProperty, typeof( string ) );
			m_emailBody = ( string )info.GetValue( EmailBodyProperty, typeof( string ) );

			m_emailSettings = SerializationUtilities.GetValueOrDefault<List<string>>( info, EmailSettingsProperty, new List<string>() );
			m_addMessageToEventLog = SerializationUtilities.GetValueOrDefault<bool>( info, AddMessageToEventLogProperty, true );
		}

		public NotificationEmail( ICustomDeserializer deserializer )
			: base( deserializer )
		{
			// The version comes first in the stream and must be checked before any other field is
			// read. CheckVersion compares it against Version, which is 3.
			int clparVer = deserializer.ReadInt32();

			Constraints.CheckVersion( clparVer, Version );

			// Version 1 data starts with two strings that are read and discarded. It still holds
			// the sample and addresses, but has no settings or flag.
			Action version1Reader = () =>
				{
					deserializer.ReadString();
					deserializer.ReadString();
					m_emailSubject = deserializer.ReadString();
					m_emailName = deserializer.ReadString();
					m_emailBody = deserializer.ReadString();
					m_emailSample = deserializer.ReadString();
					m_emailAddresses = new List<string>( CustomSerializerHelper.ReadStrings( deserializer ) );
				};

			// Version 2 data also skips two leading strings. After the body it has the settings
			// list and the event-log flag in place of the sample and addresses.
			Action version2Reader = () =>
				{
					deserializer.ReadString();
					deserializer.ReadString();
					m_emailSubject = deserializer.ReadString();
					m_emailName = deserializer.ReadString();
					m_emailBody = deserializer.ReadString();
					m_emailSettings = new List<string>( CustomSerializerHelper.ReadStrings( deserializer ) );
					m_addMessageToEventLog = deserializer.ReadBoolean();
				};

			// Version 3 data has no leading strings and reads fields in exactly the order
			// Serialize writes them.
			Action version3Reader = () =>
				{
					m_emailSubject = deserializer.ReadString();
					m_emailName = deserializer.ReadString();
					m_emailBody = deserializer.ReadString();
					m_emailSettings = new List<string>( CustomSerializerHelper.ReadStrings( deserializer ) );
					m_addMessageToEventLog = deserializer.ReadBoolean();
				};

			switch( clparVer )
			{
				case 1:
					version1Reader();
					break;

				case 2:
					version2Reader();
					break;

				case 3:
					version3Reader();
					break;
			}

			// Version 1 data had no settings or flag, so they get the same defaults as a newly
			// created notification.
			if( clparVer == 1 )
			{
				m_emailSettings = new List<string>();
				m_addMessageToEventLog = true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Base data is added first, then the five keys that the protected serialization
		/// constructor reads back.
		/// </summary>
		[SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			Constraints.CheckNotNull( info, "info" );

			base.GetObjectData( info, context );

			info.AddValue( EmailSubjectProperty, m_emailSubject );
			info.AddValue( EmailNameProperty, m_emailName );
			info.AddValue( EmailBodyProperty, m_emailBody );
			info.AddValue( EmailSettingsProperty, m_emailSettings );
			info.AddValue( AddMessageToEventLogProperty, m_addMessageToEventLog );
		}

		/// <summary>
		/// The setter ignores a value equal to the current one. A change is recorded with the old
		/// value for undo and committed. Only after the commit is the object marked dirty and are
		/// both change notifications raised. EmailName and EmailBody follow the same pattern.
		/// </summary>
		[Browsable( false )]
		public string EmailSubject
		{
			get
			{
				return m_emailSubject;
			}

			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				if( m_emailSubject == value )
					return;

				using( Transaction transaction = PropertyCommand<string>.CreateTransaction(
					UndoPolicy,
					Strings.NotificationEmail_EmailSubject_Changed,
					this,
					EmailSubjectProperty,
					m_emailSubject
				) )
				{
					m_emailSubject = value;
					if( transaction != null )
						transaction.Commit();

					IsDirty = true;
					OnPropertyChanged( EmailSubjectProperty );
					OnEmailSubjectChanged();
				}
			}
		}

		[Browsable( false )]
		public string EmailName
		{
			get
			{
				return m_emailName;
			}

			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				if( m_emailName == value )
					return;

				using( Transaction transaction = PropertyCommand<string>.CreateTransaction(
					UndoPolicy,
					Strings.NotificationEmail_EmailName_Changed,
					this,
					EmailNameProperty,
					m_emailName
				) )
				{
					m_emailName = value;
					if( transaction != null )
						transaction.Commit();

					IsDirty = true;
					OnPropertyChanged( EmailNameProperty );
					OnEmailNameChanged();
				}
			}
		}

		/// <summary>
		/// The body template is expanded with the alarm condition, the changed object, the tag, the
		/// condition and the change mask when a notification is sent.
		/// </summary>
		[Browsable( false )]
		public string EmailBody
		{
			get
			{
				return m_emailBody;
			}

			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				if( m_emailBody == value )
					return;

				using( Transaction transaction = PropertyCommand<string>.CreateTransaction(
					UndoPolicy,
					Strings.NotificationEmail_EmailBody_Changed,
					this,
					EmailBodyProperty,
					m_emailBody
				) )
				{
					m_emailBody = value;
					if( transaction != null )
						transaction.Commit();

					IsDirty = true;
					OnPropertyChanged( EmailBodyProperty );
					OnEmailBodyChanged();
				}
			}
		}

		[Browsable( false ), Obsolete]
		public string EmailSample
		{
			get
			{
				return m_emailSample;
			}

			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				if( m_emailSample == value )
					return;

				// Unlike the subject, heading and body setters, this one raises PropertyChanged
				// before the transaction is committed and raises no event of its own.
				using( Transaction transaction = PropertyCommand<string>.CreateTransaction( UndoPolicy, Strings.NotificationEmail_EmailSample_Changed, this, EmailSampleProperty, m_emailSample ) )
				{
					m_emailSample = value;
					IsDirty = true;
					OnPropertyChanged( EmailSampleProperty );
					if( transaction != null )
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Sender address shown in the e-mail editor; like the addresses, it is not written to the
		/// project (the SMTP settings named in EmailSettings carry the sender).
		/// </summary>
		[Browsable( false )]
		public string EmailFrom
		{
			get
			{
				return m_emailFrom;
			}

			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				if( m_emailFrom == value )
					return;

				// There is no undo transaction here, so a change to the sender cannot be undone;
				// the object is still marked dirty.
				m_emailFrom = value;
				IsDirty = true;
				OnPropertyChanged( "EmailFrom" );
				OnEmailFromChanged();
			}
		}

		/// <summary>
		/// Reply-to address shown in the e-mail editor; not written to the project, as EmailFrom.
		/// </summary>
		[Browsable( false )]
		public string EmailReplyTo
		{
			get
			{
				return m_emailReplyTo;
			}

			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				if( m_emailReplyTo == value )
					return;

				m_emailReplyTo = value;
				IsDirty = true;
				OnPropertyChanged( "EmailReplyTo" );
				OnEmailReplyToChanged();
			}
		}

		/// <summary>
		/// Raised only by the EmailAddresses setter.
		/// </summary>
		public event EventHandler EmailAddressesChanged;

		[Browsable( false ), Obsolete]
		public List<string> EmailAddresses
		{
			get
			{
				return m_emailAddresses;
			}

			// The change event fires before the transaction commits, and this setter does not
			// check for read-only state.
			set
			{
				if( m_emailAddresses == value )
					return;

				using( Transaction transaction = PropertyCommand<List<string>>.CreateTransaction( UndoPolicy, Strings.NotificationEmail_EmailAddresses_Changed, this, EmailAddressesProperty, m_emailAddresses ) )
				{
					m_emailAddresses = value;
					IsDirty = true;
					OnPropertyChanged( EmailAddressesProperty );
					EventHandler handler = EmailAddressesChanged;
					if( handler != null )
						handler( this, EventArgs.Empty );
					if( transaction != null )
						transaction.Commit();
				}
			}
		}

		[Browsable( false )]
		public List<string> EmailSettings
		{
			get
			{
				return m_emailSettings;
			}

			// This setter has no equality check, so assigning the current list again still records
			// a transaction and raises both events. The getter returns the stored list itself, and
			// changes made to it in place bypass undo and change notification.
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				using( Transaction transaction = PropertyCommand<List<string>>.CreateTransaction( UndoPolicy, Strings.NotificationEmail_EmailSettings_Changed, this, EmailSettingsProperty, m_emailSettings ) )
				{
					m_emailSettings = value;
					if( transaction != null )
						transaction.Commit();

					IsDirty = true;
					OnPropertyChanged( EmailSettingsProperty );
					OnEmailSettingsChanged();
				}
			}
		}

		/// <summary>
		/// The flag is passed to the runtime with each message and also decides whether
		/// OnNotificationCallback adds an event.
		/// </summary>
		[Browsable( false )]
		public bool AddMessageToEventLog
		{
			get
			{
				return m_addMessageToEventLog;
			}

			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly );

				if( m_addMessageToEventLog == value )
					return;

				using( Transaction transaction = PropertyCommand<bool>.CreateTransaction( UndoPolicy, Strings.NotificationEmail_AddMessageToEventLog_Changed, this, AddMessageToEventLogProperty, m_addMessageToEventLog ) )
				{
					m_addMessageToEventLog = value;
					if( transaction != null )
						transaction.Commit();

					IsDirty = true;
					OnPropertyChanged( AddMessageToEventLogProperty );
					OnAddMessageToEventLogChanged();
				}
			}
		}

		/// <summary>
		/// The names must not be null; otherwise an exception is thrown. A missing alarm condition,
		/// e-mail service or runtime service makes the call return silently without sending
		/// anything.
		/// </summary>
		public override void OnNotify( IAlarmCondition alarmCondition, string changedObjectFullName, string tag, string condition, ChangeMask changeMask )
		{
			Constraints.CheckNotNull( changedObjectFullName, "changedObjectFullName" );
			Constraints.CheckNotNull( tag, "tag" );
			Constraints.CheckNotNull( condition, "condition" );

			if( alarmCondition == null )
				return;

			var emailService = ( IEmailNotificationService )ProjectItem.GetService( typeof( IEmailNotificationService ) );
			if( emailService == null )
				return;

			var emailRuntime = ( IEmailNotificationRuntime )emailService.GetService( typeof( IEmailNotificationRuntime ) );
			if( emailRuntime == null )
				return;

			DateTime now = DateTime.Now;
			// The subject is expanded in two passes: first date, time and full-name parts, then
			// argument values taken from this notification.
			string name = NotificationUtilities.GenerateBodyFromArgumentsValues( NotificationUtilities.GenerateNameFromTemplate( m_emailSubject, FullName, now ), this );
			// If the heading expands to text, two line breaks separate it from the expanded body.
			// If it expands to empty, the body starts at once.
			string body = NotificationUtilities.GenerateNameFromTemplate( m_emailName, FullName, now );
			if( !String.IsNullOrEmpty( body ) )
				body += Environment.NewLine + Environment.NewLine;
			body += NotificationUtilities.GenerateBodyFromTemplate( m_emailBody, alarmCondition, changedObjectFullName, tag, condition, changeMask );
			body = NotificationUtilities.GenerateBodyFromArgumentsValues( body, this );

			// Priority comes from the alarm condition and is passed unchanged with every queued
			// message.
			int priority = NotificationUtilities.GetNotificationPriority( alarmCondition );

			// Get e-mail notification recipients
			IEmailNotificationRecipient[] recipients =
				m_emailSettings.Select( settingsName => (IEmailNotificationSettings)emailService.Settings[ settingsName ] ).
								Where( settings => settings != null && settings.Recipients.Count != 0 ).
								SelectMany( settings => settings.Recipients ).
								ToArray();

			// If no recipients are found, an error is traced and no message is queued.
			if( recipients.Length == 0 )
			{
				ObjectModelLog.Trace.TraceData( TraceEventType.Error, 0, Strings.NoEmailsForReport );
				return;
			}

			if( m_emailSettings.Count == 0 )
			{
				emailRuntime.AddEmailMessage( string.Empty, m_addMessageToEventLog, name, body, priority, false, Enumerable.Empty<string>(), 1, TimeSpan.FromSeconds( 5 ), OnNotificationCallback );
			}
			else
			{
				// One message is queued per settings name. This includes names whose settings had
				// no recipients, as long as some other name supplied recipients.
				foreach( string settingsName in m_emailSettings )
					emailRuntime.AddEmailMessage( settingsName, m_addMessageToEventLog, name, body, priority, false, Enumerable.Empty<string>(), 1, TimeSpan.FromSeconds( 5 ), OnNotificationCallback );
			}
		}

		/// <summary>
		/// A null exception means the send worked, and a success message is logged; otherwise a
		/// failure message is logged. Either message is formatted with the notification's short
		/// name and raised as an event under its full name, and only when event logging is enabled.
		/// </summary>
		private void OnNotificationCallback( Exception x )
		{
			if( m_addMessageToEventLog )
			{
				var message = String.Format( x == null ? Strings.EmailNotificationSent : Strings.EmailNotificationSentFailed, Name );
				AlarmServiceHelper.SendSimpleEventEx(
					this,
					FullName,
					1,
					500,
					4,
					DateTime.UtcNow,
					message );
			}
		}

		#endregion

		/// <summary>
		/// Factory used by the custom deserializer; it forwards to the versioned reading
		/// constructor.
		/// </summary>
		public static Object Load( ICustomDeserializer deserializer )
		{
			return new NotificationEmail( deserializer );
		}

		/// <summary>
		/// When the visitor is going down to children, an empty list is passed because this
		/// notification has none. Otherwise the owner is passed, so the visit moves up the tree.
		/// </summary>
		public override void AcceptVisitor( Visitor visitor )
		{
			visitor.Visit(
				this,
				visitor.IsGoChild() ?
				new Object[] { }
				: new Object[] { Owner }
			);
		}

		/// <summary>
		/// Adds nothing of its own beyond the base clone; it only casts the result back to
		/// NotificationEmail.
		/// </summary>
		protected internal override Notification CloneWithContext( CloneContext context )
		{
			var clone = ( NotificationEmail )base.CloneWithContext( context );
			return clone;
		}

		/// <summary>
		/// The base data comes first, then version 3 and the fields in the order version3Reader
		/// expects. The sample, addresses, sender and reply-to are not written.
		/// </summary>
		public override void Serialize( ICustomSerializer serializer )
		{
			base.Serialize( serializer );

			serializer.Write( Version );

			serializer.Write( m_emailSubject );
			serializer.Write( m_emailName );
			serializer.Write( m_emailBody );
			CustomSerializerHelper.WriteStrings( serializer, m_emailSettings.ToArray() );
			serializer.Write( m_addMessageToEventLog );
		}
	}
}

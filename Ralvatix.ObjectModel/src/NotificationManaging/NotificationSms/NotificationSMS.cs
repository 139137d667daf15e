/*
 * Holds the settings of an SMS alarm notification and sends the filled-in text when notified. It
 * persists the same five fields in two ways: GetObjectData with the SerializationInfo constructor,
 * and Serialize with the ICustomDeserializer constructor, which Load wraps. Each reader must take
 * the values in the order, and under the keys, that its writer uses. OnNotify fills the template
 * first from the alarm arguments and then from this notification's argument values, and then sends
 * once per settings entry. The four property setters go through SetValue, which checks read-only
 * state, ignores unchanged values and marks the object dirty.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationSms
{
	/// <summary>
	/// Alarm notification that renders its SMS text template on each condition change and sends it
	/// through each linked SMS settings group of the SMS notification service (the SMS twin of
	/// NotificationEmail).
	/// </summary>
	[Serializable]
	[ValidParent(typeof(TaggedObject))]
	public class NotificationSMS : Notification, INotificationSms
	{
		#region Constants

		/// <summary>
		/// Version of binary format of serialization
		/// </summary>
		private const int Version = 1;

		/// <summary>
		/// Keys of the SerializationInfo entries; GetObjectData and the protected constructor must
		/// use the same strings.
		/// </summary>
		private const string SMSTextProperty = "SMSText";
		private const string SMSsettingsProperty = "SMSsettings";
		private const string QuantityProperty = "Quantity";
		private const string AddMessageToEventsProperty = "AddMessageToEvents";
		private const string UseTransliterationProperty = "UseTransliteration";

		#endregion

		#region Data

		private string m_smsText;
		private SettingsInfoCollection m_smsSettings;
		private int m_quantity;
		private bool m_addMessageToEvents;
		private bool m_useTransliteration;

		#endregion

		#region Constructor

		public NotificationSMS(string name, IProjectItemBoundObject owner)
			: base(name, owner)
		{
			// The default text is the object full name, " <- ", the tag, ":" and the condition,
			// each inserted as a template part; transliteration keeps its default of false.
			m_smsText =
				NotificationUtilities.GetTemplatePartFormDescription(Strings.PartObjFullName) + " <- " +
				NotificationUtilities.GetTemplatePartFormDescription(Strings.PartTag) + ":" + NotificationUtilities.GetTemplatePartFormDescription(Strings.PartCondition);
			m_smsSettings = new SettingsInfoCollection();
			m_quantity = 1;
			m_addMessageToEvents = true;
		}

		protected NotificationSMS(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");

			m_smsText = info.GetString(SMSTextProperty);
			// The collection is stored as one object, and its CollectionChanged handlers are not
			// serialized, so a restored list starts with no subscribers.
			m_smsSettings = (SettingsInfoCollection)info.GetValue(SMSsettingsProperty, typeof(SettingsInfoCollection));
			m_quantity = info.GetInt32(QuantityProperty);
			m_addMessageToEvents = info.GetBoolean(AddMessageToEventsProperty);
			m_useTransliteration = info.GetBoolean(UseTransliterationProperty);
		}

		public NotificationSMS(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// The base data come first and the version next, matching the write order in
			// Serialize.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);

			m_smsText = deserializer.ReadString();
			m_smsSettings = new SettingsInfoCollection();
			// Only group names are stored, so each entry is rebuilt from its name.
			foreach (string settingsName in CustomSerializerHelper.ReadStrings(deserializer))
				m_smsSettings.Add(new SettingsInfo(settingsName));
			m_quantity = deserializer.ReadInt32();
			m_addMessageToEvents = deserializer.ReadBoolean();
			m_useTransliteration = deserializer.ReadBoolean();
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public string SMSText
		{
			get { return m_smsText; }
			set { SetValue(ref m_smsText, value, SMSTextProperty); }
		}

		[Browsable(false)]
		public SettingsInfoCollection SMSsettings
		{
			// Returns the live collection and has no setter; callers add and remove entries on it
			// in place.
			get { return m_smsSettings; }
		}

		[Browsable(false)]
		public int Quantity
		{
			get { return m_quantity; }
			set { SetValue(ref m_quantity, value, QuantityProperty); }
		}

		[Browsable(false)]
		public bool AddMessageToEvents
		{
			get { return m_addMessageToEvents; }
			set { SetValue(ref m_addMessageToEvents, value, AddMessageToEventsProperty); }
		}

		[Browsable(false)]
		public bool UseTransliteration
		{
			get { return m_useTransliteration; }
			set { SetValue(ref m_useTransliteration, value, UseTransliterationProperty); }
		}

		#endregion

		#region Methods

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			// Base values are added before this class's five entries.
			base.GetObjectData(info, context);

			info.AddValue(SMSTextProperty, m_smsText);
			info.AddValue(SMSsettingsProperty, m_smsSettings);
			info.AddValue(QuantityProperty, m_quantity);
			info.AddValue(AddMessageToEventsProperty, m_addMessageToEvents);
			info.AddValue(UseTransliterationProperty, m_useTransliteration);
		}

		/// <summary>
		/// Does nothing without a condition or when the SMS service or runtime is missing; one send
		/// is queued per linked settings group.
		/// </summary>
		public override void OnNotify(IAlarmCondition alarmCondition, string changedObjectFullName, string tag, string condition, ChangeMask changeMask)
		{
			Constraints.CheckNotNull(changedObjectFullName, "changedObjectFullName");
			Constraints.CheckNotNull(tag, "tag");
			Constraints.CheckNotNull(condition, "condition");

			if (alarmCondition == null)
				return;

			var smsService = (ISmsNotificationService)ProjectItem.GetService(typeof(ISmsNotificationService));
			if (smsService == null)
				return;

			// The runtime is requested from the SMS service, not from the project item.
			var smsRuntime = (ISmsNotificationRuntime)smsService.GetService(typeof(ISmsNotificationRuntime));
			if (smsRuntime == null)
				return;

			string text = NotificationUtilities.GenerateBodyFromTemplate(m_smsText, alarmCondition, changedObjectFullName, tag, condition, changeMask);
			// Second pass: the text already filled from the alarm is run again through this
			// notification's argument values.
			text = NotificationUtilities.GenerateBodyFromArgumentsValues(text, this);

			// Every entry gets the same text, quantity and flags, and an empty settings list sends
			// nothing.
			foreach (SettingsInfo settings in m_smsSettings)
				smsRuntime.SendMessage(settings.SettingsGroupName, text, m_useTransliteration, m_addMessageToEvents, m_quantity, null);
		}

		public static Object Load(ICustomDeserializer deserializer)
		{
			// Factory for the custom deserializer; it only runs the ICustomDeserializer
			// constructor.
			return new NotificationSMS(deserializer);
		}

		/// <summary>
		/// Visitor receives no children when it walks downward, otherwise the owner.
		/// </summary>
		public override void AcceptVisitor(Visitor visitor)
		{
			visitor.Visit(this, visitor.IsGoChild() ? new Object[] { } : new Object[] { Owner });
		}

		/// <summary>
		/// The clone gets its own settings list, so editing it leaves the original's links alone.
		/// </summary>
		protected internal override Notification CloneWithContext(CloneContext context)
		{
			var clone = (NotificationSMS)base.CloneWithContext(context);
			// Entries are also rebuilt from their names, so the clone shares no SettingsInfo
			// objects with the original.
			clone.m_smsSettings = new SettingsInfoCollection();
			foreach (SettingsInfo settings in m_smsSettings)
				clone.m_smsSettings.Add(new SettingsInfo(settings.SettingsGroupName));
			return clone;
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.Write(Version);

			serializer.Write(m_smsText);
			// Names are written as a string array in list order, which the constructor reads back
			// with ReadStrings.
			CustomSerializerHelper.WriteStrings(serializer, m_smsSettings.Select(settings => settings.SettingsGroupName).ToArray());
			serializer.Write(m_quantity);
			serializer.Write(m_addMessageToEvents);
			serializer.Write(m_useTransliteration);
		}

		private void SetValue<T>(ref T field, T value, string propertyName)
		{
			// The read-only check comes before the equality test, so it runs even when the value
			// is unchanged.
			Constraints.CheckNotIsReadOnly(IsReadOnly);

			// Static Equals compares strings, ints and bools by value: setting Quantity to its
			// current 1 returns without setting the dirty flag or raising PropertyChanged.
			if (Equals(field, value))
				return;

			field = value;
			IsDirty = true;
			OnPropertyChanged(propertyName);
		}

		#endregion
	}
}

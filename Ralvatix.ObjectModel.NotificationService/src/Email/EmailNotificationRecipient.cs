/*
 * Holds one email recipient as a name and an address, tracks edits through IsDirty, and
 * round-trips through .NET custom serialization. The setters ignore assignments of the current
 * value, so only real changes mark the object dirty. Clone yields a shallow copy with the flag
 * reset.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;

namespace Ralvatix.ObjectModel.NotificationService.Email
{
	[Serializable]
	public sealed class EmailNotificationRecipient : ISerializable, IEmailNotificationRecipient
	{
		#region Construction

		/// <summary>
		/// A default recipient starts with the resource default name and a null address.
		/// </summary>
		public EmailNotificationRecipient()
		{
			_name = Strings.RecipientDefaultName;
		}

		public EmailNotificationRecipient(string name)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			_name = name;
		}

		/// <summary>
		/// Reads the same "Name" and "eMail" keys that GetObjectData writes, so the keys must
		/// change together; IsDirty stays false after deserializing.
		/// </summary>
		public EmailNotificationRecipient(SerializationInfo info, StreamingContext context)
		{
			_name = info.GetString("Name");
			_emailAddress = info.GetString("eMail");
		}

		#endregion

		#region Serialization

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", _name);
			info.AddValue("eMail", _emailAddress);
		}

		#endregion

		#region IEmailNotificationRecipient Members

		public string Name
		{
			get { return _name; }
			set
			{
				// Name may never be null or empty, matching the one-argument constructor, while
				// eMail has no such check and accepts null.
				Constraints.ParameterNotNullOrEmpty(value, "Name");
				if (_name == value)
				{
					return;
				}
				_name = value;
				IsDirty = true;
			}
		}

		public string eMail
		{
			get { return _emailAddress; }
			set
			{
				if (_emailAddress == value)
				{
					return;
				}
				_emailAddress = value;
				IsDirty = true;
			}
		}

		#endregion

		#region IEmailRecipientNotification Members

		public string FullName
		{
			get { return Name; }
		}

		public bool IsVisibleName
		{
			get { return false; }
		}

		public bool IsDirty { get; set; }

		#endregion

		#region ICloneable Members

		/// <summary>
		/// The copy shares the string references, which is harmless because strings are immutable;
		/// clearing IsDirty makes the clone start unedited.
		/// </summary>
		public object Clone()
		{
			EmailNotificationRecipient result = (EmailNotificationRecipient)MemberwiseClone();
			result.IsDirty = false;
			return result;
		}

		#endregion

		#region Fields

		private string _name;
		private string _emailAddress;

		#endregion
	}
}

/*
 * Holds an SMS recipient's name, phone number and e-mail, and sets a dirty flag whenever a setter
 * actually changes a value. Phone numbers starting with 8 or 7 are rewritten to a +7 prefix.
 * Custom serialization stores the three fields under fixed keys, and Clone returns a copy with the
 * dirty flag cleared.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
    [Serializable]
    public sealed class SMSNotificationRecipient : ISerializable, ISmsNotificationRecipient, INamed, IDirtyState, ICloneable
    {
        private string _name;
        private string _phoneNumber;
        private string _email;

        public SMSNotificationRecipient()
        {
            _name = Strings.RecipientDefaultName;
        }

        public SMSNotificationRecipient(string name)
        {
            Constraints.ParameterNotNullOrEmpty(name, "name");
            _name = name;
        }

        /// <summary>
        /// Reads the same keys GetObjectData writes, so renaming a key on one side breaks loading.
        /// IsDirty is not stored and starts false.
        /// </summary>
        public SMSNotificationRecipient(SerializationInfo info, StreamingContext context)
        {
            _name = info.GetString("Name");
            _phoneNumber = info.GetString("PhoneNumber");
            _email = info.GetString("eMail");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", _name);
            info.AddValue("PhoneNumber", _phoneNumber);
            info.AddValue("eMail", _email);
        }

        #region ISmsNotificationRecipient Members

        public string Name
        {
            get { return _name; }
            set
            {
                // Null or empty names are rejected before the comparison, so the stored name is
                // never cleared through this setter.
                Constraints.ParameterNotNullOrEmpty(value, "Name");
                if (_name == value)
                {
                    return;
                }
                _name = value;
                IsDirty = true;
            }
        }

        public string FullName
        {
            get { return Name; }
        }

        public bool IsVisibleName
        {
            get { return true; }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                // Compares the raw input with the stored, already normalized number: after
                // "89161234567" is stored as "+79161234567", assigning "89161234567" again still
                // marks the object dirty.
                if (_phoneNumber == value)
                {
                    return;
                }
                _phoneNumber = value;
                if (value != null && value.StartsWith("8"))
                {
                    _phoneNumber = "+7" + value.Substring(1);
                }
                // Tests the input, not the stored result, so "+7…" written by the 8 branch is not
                // rewritten again.
                if (value != null && value.StartsWith("7"))
                {
                    _phoneNumber = "+7" + value.Substring(1);
                }
                IsDirty = true;
            }
        }

        public string eMail
        {
            get { return _email; }
            set
            {
                if (_email == value)
                {
                    return;
                }
                _email = value;
                IsDirty = true;
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy shares the same immutable strings, and only the copy's dirty flag is
            // cleared.
            var recipient = (SMSNotificationRecipient)MemberwiseClone();

            recipient.IsDirty = false;

            return recipient;
        }

        #endregion

        #region IDirtyState Members

        public bool IsDirty
        {
            get; set;
        }

        #endregion
    }
}

/*
 * Holds the connection settings of one GSM modem and sends every property change through SetValue.
 * SetValue skips equal values, records the old value in an undo transaction when one is created,
 * and marks the object dirty. Clone gives a copy that starts clean. The ISerializable pair writes
 * the fields under fixed keys that the private constructor reads back.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	/// <summary>
	/// Settings of one GSM modem: serial port, baud rate, I/O timeout, description and the USSD
	/// command that asks for the balance.
	/// </summary>
	[Serializable]
	public sealed class GSMDeviceInfo : ISerializable, IGsmDevice
	{
		private string _name;
		private string _portName;
		/// <summary>
		/// These defaults, 9600 baud and a 300 ms timeout, apply until a setter or deserialization
		/// replaces them.
		/// </summary>
		private int _baudRate = 9600;
		private int _timeOutMilliseconds = 300;
		private string _description;
		private string _balanceRequestCommand;

		public GSMDeviceInfo()
		{
			_name = Strings.GsmDeviceDefaultName;
		}

		#region INamed Members

		public string Name
		{
			get { return _name; }
			set
			{
				// Only Name rejects null or empty values. The other setters accept anything, and
				// deserialization does not run this check.
				Constraints.ParameterNotNullOrEmpty(value, "Name");
				SetValue(ref _name, value, "Name");
			}
		}

		public string FullName
		{
			get { return _name; }
		}

		public bool IsVisibleName
		{
			get { return false; }
		}

		#endregion

		#region IDirtyState Members

		public bool IsDirty { get; set; }

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			GSMDeviceInfo device = (GSMDeviceInfo)MemberwiseClone();
			// The copy starts clean, so cloning is not itself reported as a change.
			device.IsDirty = false;
			return device;
		}

		#endregion

		#region IGsmDevice Members

		public string PortName
		{
			get { return _portName; }
			set { SetValue(ref _portName, value, "PortName"); }
		}

		public int BaudRate
		{
			get { return _baudRate; }
			set { SetValue(ref _baudRate, value, "BaudRate"); }
		}

		public int TimeOutMilliseconds
		{
			get { return _timeOutMilliseconds; }
			set { SetValue(ref _timeOutMilliseconds, value, "TimeOutMilliseconds"); }
		}

		public string Description
		{
			get { return _description; }
			set { SetValue(ref _description, value, "Description"); }
		}

		public string BalanceRequestCommand
		{
			get { return _balanceRequestCommand; }
			set { SetValue(ref _balanceRequestCommand, value, "BalanceRequestCommand"); }
		}

		#endregion

		public override string ToString()
		{
			return _name;
		}

		private void SetValue<T>(ref T field, T value, string propertyName)
		{
			// Assigning an equal value creates no undo record and leaves IsDirty untouched.
			if (Equals(field, value))
				return;

			// The transaction is created before the assignment, so it captures the old value. For
			// example, it records 9600 when BaudRate changes to 19200.
			using (Transaction transaction = PropertyCommand<T>.CreateTransaction(UndoPolicy.Current,
				string.Format(Strings.UndoCommand_PropertyChanged, propertyName), this, propertyName, field))
			{
				field = value;
				// A null transaction means no undo record is kept, but the value still changes and
				// the object is still marked dirty.
				if (transaction != null)
					transaction.Commit();
				IsDirty = true;
			}
		}

		private GSMDeviceInfo(SerializationInfo info, StreamingContext context)
		{
			_name = info.GetString("Name");
			_portName = info.GetString("PortName");
			_baudRate = info.GetInt32("BaudRate");
			// The timeout is stored under "TimeOut" rather than the property name, so this
			// constructor and GetObjectData must use the same key.
			_timeOutMilliseconds = info.GetInt32("TimeOut");
			_description = info.GetString("Description");
			// A stream without a BalanceRequestCommand entry loads with an empty command instead
			// of failing. IsDirty is not serialized, so a loaded object starts clean.
			_balanceRequestCommand = SerializationUtilities.GetValueOrDefault(info, "BalanceRequestCommand", string.Empty);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", _name);
			info.AddValue("PortName", _portName);
			info.AddValue("BaudRate", _baudRate);
			info.AddValue("TimeOut", _timeOutMilliseconds);
			info.AddValue("Description", _description);
			info.AddValue("BalanceRequestCommand", _balanceRequestCommand);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Diagnostics;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	/// <summary>
	/// Runtime part of the SMS notification service.
	/// Sends SMS messages through GSM devices, using one worker queue per GSM device.
	/// </summary>
	sealed internal class SMSNotificationRuntime : ISmsNotificationRuntime
	{
		#region Methods

		/// <summary>
		/// Creates a new instance of SMsNotificationRuntime.
		/// </summary>
		/// <param name="smsNotificationService">SMS notification service, on which this class shell be created.</param>
		public SMSNotificationRuntime(ISmsNotificationService smsNotificationService)
		{
			// Fails fast on a null service, because every member below reads its collections and
			// settings.
			Constraints.ParameterNotNull(smsNotificationService, "smsNotificationService");
			_smsNotificationService = smsNotificationService;

			// copy GSM devices from design-time collection to runtime collection
			_runtimeGsmDevices = new Dictionary<string, IGsmDeviceRuntime>(_smsNotificationService.GSMDevices.Count);
			// Both dictionaries are keyed by device name. A queue lookup that succeeds is the only
			// gate the public methods use before sending.
			_workerQueues = new Dictionary<string, WorkerThread>(_smsNotificationService.GSMDevices.Count);
			foreach (IGsmDevice gsmDevice in _smsNotificationService.GSMDevices)
			{
				try
				{
					// The runtime device is added before its queue. If the second Add or the
					// WorkerThread constructor throws, the device stays registered without a
					// queue, so no public method can reach it.
					_runtimeGsmDevices.Add(gsmDevice.Name, new GSMDeviceRuntime(gsmDevice));
					_workerQueues.Add(gsmDevice.Name, new WorkerThread(gsmDevice.Name));
				}
				catch (Exception ex)
				{
					// A device that fails to initialise, including one with a duplicate name, is
					// only traced. The remaining devices still start, and the constructor does not
					// throw for it.
					NotificationServiceLog.Trace.TraceData(TraceEventType.Warning, 0, new NotificationException(string.Format(Strings.GSMDeviceInitializationError, gsmDevice.Name), ex));
				}
			}
		}
		
		#endregion

		#region ISendSmsRuntime members

		/// <summary>
		/// Returns true if GSM device exists and is connected.
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <returns>True if GSM device exists and is connected.</returns>
		public bool CheckGsmModem(string modemName)
		{
			if (String.IsNullOrEmpty(modemName))
				throw new NotificationException(Strings.GSMDeviceNotSet);
			IGsmDeviceRuntime gsmDevice;
			if (!_runtimeGsmDevices.TryGetValue(modemName, out gsmDevice))
				return false;
			// A device found under the name but stored as null counts as not connected rather than
			// failing.
			return gsmDevice != null && gsmDevice.IsDeviceConnected;
		}

		/// <summary>
		/// Returns balance for GSM device, if it supports this command.
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <returns>Balance for GSM device, if station of GSM device allows it.</returns>
		public string GetBalance(string modemName)
		{
			if (String.IsNullOrEmpty(modemName))
				throw new NotificationException(Strings.GSMDeviceNotSet);
			WorkerThread worker;
			if (!_workerQueues.TryGetValue(modemName, out worker))
				throw new NotificationException(string.Format(Strings.GSMDeviceNotFoundOrNotReady, modemName));

			// Invoke runs on the device's own worker and blocks the caller. The balance request
			// therefore waits behind any queued sends and never talks to the modem at the same
			// time as a send.
			return (string)worker.Invoke(new Func<string, string>(GetBalanceInternal), new object[] { modemName });
		}

		#region Send message

		/// <summary>
		/// Sends SMS message, which will be sent to defaults recepients with defaults addEvent settings.
		/// </summary>
		/// <param name="message">SMS message.</param>
		public void SendMessage(string message)
		{
			// Overloads without a settings name send with addEvent false and quantity 1 unless
			// given.
			SendMessage(message, false, false, 1);
		}

		/// <summary>
		/// Sends SMS message, which will be sent to defaults recepients with defaults addEvent settings.
		/// </summary>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		public void SendMessage(string message, bool useTransliteration)
		{
			SendMessage(message, useTransliteration, false, 1);
		}

		/// <summary>
		/// Sends SMS message, which will be sent to defaults recepients with defaults addEvent settings.
		/// </summary>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="quantity">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		public void SendMessage(string message, bool useTransliteration, int quantity)
		{
			SendMessage(message, useTransliteration, false, quantity);
		}

		/// <summary>
		/// Sends SMS message, which will be sent to defaults recepients with defaults addEvent settings.
		/// </summary>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="addEvent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		public void SendMessage(string message, bool useTransliteration, bool addEvent)
		{
			SendMessage(message, useTransliteration, addEvent, 1);
		}

		/// <summary>
		/// Sends SMS message, which will be sent to defaults recepients with defaults addEvent settings.
		/// </summary>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="addEvent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		/// <param name="quantity">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		public void SendMessage(string message, bool useTransliteration, bool addEvent, int quantity)
		{
			SendMessage(message, useTransliteration, addEvent, quantity, null);
		}

		/// <summary>
		/// Sends SMS message, which will be sent to defaults recepients with defaults addEvent settings.
		/// </summary>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="addEvent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		/// <param name="quantity">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		/// <param name="callBack">Callback method that will be then message sent or error occurred.</param>
		public void SendMessage(string message, bool useTransliteration, bool addEvent, int quantity, Action<Exception> callBack)
		{
			// The default settings are resolved on every call, so changing the default takes
			// effect for the next message.
			ISmsNotificationSettings defaultSettings = _smsNotificationService.Settings.DefaultSettings;
			if (defaultSettings == null)
				throw new NotificationException(Strings.SMSNotificationSettingsDefaultNotSet);

			SendMessage(defaultSettings.Name, message, useTransliteration, addEvent, quantity, callBack);
		}

		/// <summary>
		/// Sends SMS message to predefined SMS notification recipients with message addEvent settings.
		/// </summary>
		/// <param name="settingsName">Name of SMS notification setting instance.</param>
		/// <param name="message">SMS message.</param>
		public void SendMessage(string settingsName, string message)
		{
			// Like the other overloads that omit it, this overload passes addEvent false.
			SendMessage(settingsName, message, false, false, 1);
		}

		/// <summary>
		/// Sends SMS message to predefined SMS notification recipients with message addEvent settings.
		/// </summary>
		/// <param name="settingsName">Name of SMS notification setting instance.</param>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		public void SendMessage(string settingsName, string message, bool useTransliteration)
		{
			SendMessage(settingsName, message, useTransliteration, false, 1);
		}

		/// <summary>
		/// Sends SMS message to predefined SMS notification recipients with message addEvent settings.
		/// </summary>
		/// <param name="settingsName">Name of SMS notification setting instance.</param>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="quantity">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		public void SendMessage(string settingsName, string message, bool useTransliteration, int quantity)
		{
			SendMessage(settingsName, message, useTransliteration, false, quantity);
		}

		/// <summary>
		/// Sends SMS message to predefined SMS notification recipients with message addEvent settings.
		/// </summary>
		/// <param name="settingsName">Name of SMS notification setting instance.</param>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="addEvent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		public void SendMessage(string settingsName, string message, bool useTransliteration, bool addEvent)
		{
			SendMessage(settingsName, message, useTransliteration, addEvent, 1);
		}

		/// <summary>
		/// Sends SMS message to predefined SMS notification recipients with message addEvent settings.
		/// </summary>
		/// <param name="settingsName">Name of SMS notification setting instance.</param>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="quantity">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		/// <param name="addEvent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		public void SendMessage(string settingsName, string message, bool useTransliteration, bool addEvent, int quantity)
		{
			SendMessage(settingsName, message, useTransliteration, addEvent, quantity, null);
		}

		/// <summary>
		/// Sends SMS message to predefined SMS notification recipients with message addEvent settings.
		/// </summary>
		/// <param name="settingsName">Name of SMS notification setting instance.</param>
		/// <param name="message">SMS message.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="quantity">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		/// <param name="addEvent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		/// <param name="callBack">Callback method that will be then message sent or error occurred.</param>
		public void SendMessage(string settingsName, string message, bool useTransliteration, bool addEvent, int quantity, Action<Exception> callBack)
		{
			if (String.IsNullOrEmpty(settingsName))
				throw new NotificationException(Strings.SMSNotificationSettingsNotSet);
			ISmsNotificationSettings settings = (ISmsNotificationSettings)_smsNotificationService.Settings[settingsName];
			if (settings == null)
				throw new NotificationException(string.Format(Strings.NotificationSMSsettingsNotFound, settingsName));

			if (String.IsNullOrEmpty(settings.GsmDeviceName))
				throw new NotificationException(string.Format(Strings.GSMDeviceNotSetAt, settingsName));
			WorkerThread worker;
			if (!_workerQueues.TryGetValue(settings.GsmDeviceName, out worker))
				throw new NotificationException(string.Format(Strings.GSMDeviceNotFoundOrNotReady, settings.GsmDeviceName));

			// BeginInvoke only queues the work and returns. Validation problems above are thrown
			// to the caller. Send failures on the worker reach the caller only through callBack.
			worker.BeginInvoke(new SendMessageHandler(SendMessageInternal), settings, message, useTransliteration, addEvent, quantity, callBack);
		}

		/// <summary>
		///	Sends SMS directly GSM device without predefined recipient list. 
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <param name="phoneNumber">Recipient phone number as string.</param>
		/// <param name="messageText">Message text.</param>
		public void SendMessage(string modemName, string phoneNumber, string messageText)
		{
			SendMessage(modemName, phoneNumber, messageText, false, false, 1);
		}

		/// <summary>
		///	Sends SMS directly GSM device without predefined recipient list. 
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <param name="phoneNumber">Recipient phone number as string.</param>
		/// <param name="messageText">Message text.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		public void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration)
		{
			SendMessage(modemName, phoneNumber, messageText, useTransliteration, false, 1);
		}

		/// <summary>
		///	Sends SMS directly GSM device without predefined recipient list. 
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <param name="phoneNumber">Recipient phone number as string.</param>
		/// <param name="messageText">Message text.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="copyCount">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		public void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration, int copyCount)
		{
			SendMessage(modemName, phoneNumber, messageText, useTransliteration, false, copyCount);
		}

		/// <summary>
		///	Sends SMS directly GSM device without predefined recipient list. 
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <param name="phoneNumber">Recipient phone number as string.</param>
		/// <param name="messageText">Message text.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="addEventAfterSent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		public void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent)
		{
			SendMessage(modemName, phoneNumber, messageText, useTransliteration, addEventAfterSent, 1);
		}

		/// <summary>
		///	Sends SMS directly GSM device without predefined recipient list. 
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <param name="phoneNumber">Recipient phone number as string.</param>
		/// <param name="messageText">Message text.</param>
		/// <param name="useTransliteration">If true SMS message is automatically transliterated (translation to latin).</param>
		/// <param name="addEventAfterSent">If true event (depends on AlarmsManager) will be added after sending SMS message.</param>
		/// <param name="copyCount">One sms message can consists quantity parts (quantity of messages) because of unicode algorithm.</param>
		public void SendMessage(string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount)
		{
			if (String.IsNullOrEmpty(modemName))
				throw new NotificationException(Strings.GSMDeviceNotSet);
			if (String.IsNullOrEmpty(phoneNumber))
				throw new NotificationException(Strings.PhoneNumberNotSet);
			WorkerThread worker;
			if (!_workerQueues.TryGetValue(modemName, out worker))
				throw new NotificationException(String.Format(Strings.GSMDeviceNotFoundOrNotReady, modemName));

			// Builds throw-away settings named after the modem, with a single recipient, so the
			// direct send reuses the same worker path as recipient lists.
			SMSNotificationSettings settings = new SMSNotificationSettings(modemName) { GsmDeviceName = modemName, NotificationService = _smsNotificationService };
			settings.Recipients.Add(new SMSNotificationRecipient(phoneNumber) { PhoneNumber = phoneNumber });
			// No callback is passed, so a send failure here is reported only through the alarm
			// event when addEventAfterSent is true.
			worker.BeginInvoke(new SendMessageHandler(SendMessageInternal), settings, messageText, useTransliteration, addEventAfterSent, copyCount, null);
		}

		#endregion

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Dispose object.
		/// </summary>
		public void Dispose()
		{
            // Set first so that a SendMessageInternal call already running on a worker stops
            // before its next recipient. The field is volatile so worker threads see the change.
            _isDisposing = true;
            
            foreach (KeyValuePair<string, WorkerThread> item in _workerQueues)
			{
                // Pending queued sends are dropped before the worker is disposed, so they never
                // run against devices being disposed below.
                item.Value.Clear();
				item.Value.Dispose();
			}
			_workerQueues.Clear();

			// Devices are disposed only after all workers are gone, so no queued call can still
			// use them.
			foreach (KeyValuePair<string, IGsmDeviceRuntime> item in _runtimeGsmDevices)
				item.Value.Dispose();
			_runtimeGsmDevices.Clear();
		}
		#endregion
	
		#region Private Fields
		private readonly Dictionary<string, WorkerThread> _workerQueues;
		private readonly Dictionary<string, IGsmDeviceRuntime> _runtimeGsmDevices;
		private readonly ISmsNotificationService _smsNotificationService;
        private volatile bool _isDisposing;
		#endregion

		#region Methods and Delegates for Asynchronious Invokation
		/// <summary>
		/// Send one SMS notification message so all recipients from list.
		/// </summary>
		private void SendMessageInternal(ISmsNotificationSettings settings, string message, bool useTransliteration, bool addEvent, int quantity, Action<Exception> callback)
		{
			Constraints.ParameterNotNull(settings, "settings");
			// An empty recipient list returns without a trace, an event or a callback, so a caller
			// waiting on the callback is never notified.
			if (settings.Recipients.Count == 0)
				return; // list of recipients is empty
			IGsmDeviceRuntime device;
			// The same silent return happens when the device is missing from the runtime
			// dictionary.
			if (!_runtimeGsmDevices.TryGetValue(settings.GsmDeviceName, out device))
				return; // GSM device not found

			Stopwatch timer = new Stopwatch();
			NotificationServiceLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.SMSNotificationStarted, settings.Name));
            timer.Start();
            try
            {
                // The disposing flag is checked before each recipient. A message already being
                // sent to one recipient finishes, and the rest are skipped.
                foreach (ISmsNotificationRecipient recipient in settings.Recipients
                    .TakeWhile(recipient => !_isDisposing))
                {
                    // Recipients are sent to one after another. The first exception abandons the
                    // remaining recipients and goes to the catch below.
                    device.SendMessage(message, recipient.PhoneNumber, useTransliteration, quantity);
                }
                timer.Stop();
                // The event is added even when the loop was cut short by disposing. The trace
                // below is the only place that tells the two cases apart.
                if (addEvent)
                    AlarmServiceHelper.SendSimpleEvent(((ProjectManaging.IProjectItemBoundObject)_smsNotificationService).Owner.ProjectItem, settings.FullName, 0, 0,
                        string.Format(Strings.SMSNotificationSentByGSM, settings.GsmDeviceName));
                NotificationServiceLog.Trace.TraceData(TraceEventType.Information, 0,
                    _isDisposing
                        ? string.Format(Strings.SMSNotificationInterrupted, settings.Name)
                        : string.Format(Strings.SMSNotificationCompleted, settings.Name, timer.Elapsed));
                if (callback != null)
                    callback(null);
            }
            catch(Exception exc)
            {
                // The exception is not rethrown on the worker. It is traced, and also reported by
                // the error event when addEvent is true and by the callback when one is given.
                NotificationServiceLog.Trace.TraceData(TraceEventType.Error, 0, exc);
                if (addEvent)
                    AlarmServiceHelper.SendSimpleEvent(((ProjectManaging.IProjectItemBoundObject)_smsNotificationService).Owner.ProjectItem, settings.FullName, 0, 0,
                        string.Format(Strings.SMSNotificationSentByGSMError, settings.GsmDeviceName));
                if (callback != null)
                    callback(exc);
            }
		}

		/// <summary>
		/// Returns GSM device balance.
		/// </summary>
		/// <param name="modemName">Name of GSM device.</param>
		/// <returns>GSM device balance.</returns>
		private string GetBalanceInternal(string modemName)
		{
			IGsmDeviceRuntime device;
			if (_runtimeGsmDevices.TryGetValue(modemName, out device))
				return device.RequestBalance();
			// Null is returned when no runtime device exists under the name.
			return null;
		}

		/// <summary>
		/// Delegate for encapsulation of method SendMessageInternal.
		/// </summary>
		private delegate void SendMessageHandler(ISmsNotificationSettings settings, string message, bool useTransliteration, bool addEvent, int quantity, Action<Exception> callback);
		#endregion
	}
}

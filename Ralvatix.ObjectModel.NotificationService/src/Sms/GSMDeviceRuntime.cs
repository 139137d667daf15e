/*
 * Wraps one GsmCommMain connection for a configured modem. The constructor opens the port using
 * the device's port name, baud rate and timeout, and Dispose closes it. SendMessage checks the
 * link, can transliterate Cyrillic text to Latin, builds one PDU and sends it as many times as
 * requested. RequestBalance passes the configured command to USSD, which turns library errors and
 * empty answers into NotificationException.
 */
using System;
using System.Diagnostics;
using System.Text;
using GsmComm.GsmCommunication;
using GsmComm.PduConverter;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	/// <summary>
	/// Runtime connection to one GSM modem: the port stays open while the runtime lives; sends SMS
	/// (transliterated on request, in the GSM default alphabet when the text fits it, else UCS2) and
	/// USSD requests.
	/// </summary>
	internal sealed class GSMDeviceRuntime : IGsmDeviceRuntime
	{
		// 16-bit (UCS2) data coding scheme without message class
		private const byte Ucs2DataCodingScheme = 8;

		/// <summary>
		/// The two tables run in parallel: the lowercase letter at position i here maps to
		/// Latin[i], and both hold 33 entries. The hard and soft signs map to empty strings and are
		/// dropped.
		/// </summary>
		private const string Cyrillic = "абвгдеёжзийклмнопрстуфхцчшщъыьэюя";
		private static readonly string[] Latin =
		{
			"a", "b", "v", "g", "d", "e", "yo", "zh", "z", "i", "y", "k", "l", "m", "n", "o", "p", "r", "s", "t", "u", "f",
			"kh", "ts", "ch", "sh", "shch", "", "y", "", "e", "yu", "ya"
		};

		private readonly IGsmDevice _device;
		private readonly GsmCommMain _comm;

		public GSMDeviceRuntime(IGsmDevice device)
		{
			Constraints.ParameterNotNull(device, "device");
			_device = device;
			_comm = new GsmCommMain(device.PortName, device.BaudRate, device.TimeOutMilliseconds);
			_comm.Open();
			NotificationServiceLog.Trace.TraceData(TraceEventType.Information, 0, Strings.GSMDeviceInitialized + ": " + device.Name);
		}

		public bool IsDeviceConnected
		{
			// Both conditions must hold: the port is open and the library reports a connected
			// device.
			get { return _comm.IsOpen() && _comm.IsConnected(); }
		}

		public string RequestBalance()
		{
			if (String.IsNullOrEmpty(_device.BalanceRequestCommand))
				throw new NotificationException(Strings.GSMDeviceBalanceRequestCommandNotSet);
			NotificationServiceLog.Trace.TraceData(TraceEventType.Information, 0, Strings.GSMDeviceSendingRequest);
			return USSD(_device.BalanceRequestCommand);
		}

		public void SendMessage(string message, string phoneNumber)
		{
			SendMessage(message, phoneNumber, false, 1);
		}

		public void SendMessage(string message, string phoneNumber, bool useTransliteration, int quantity)
		{
			if (!IsDeviceConnected)
				throw new NotificationException(Strings.GSMDeviceIsNotConnected);

			string text = useTransliteration ? Transliterate(message) : message;
			SmsSubmitPdu pdu;
			try
			{
				// Any exception from the default constructor makes the code retry with the UCS2
				// coding scheme. A failure in that retry goes to the caller.
				pdu = new SmsSubmitPdu(text, phoneNumber);
			}
			catch (Exception)
			{
				pdu = new SmsSubmitPdu(text, phoneNumber, Ucs2DataCodingScheme);
			}

			// The same PDU is sent on every pass. A quantity of zero or less sends nothing, and
			// the log numbers each copy, for example 2 of 3.
			for (int i = 1; i <= quantity; i++)
			{
				_comm.SendMessage(pdu);
				NotificationServiceLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Strings.GSMDeviceMessageSent, phoneNumber, i, quantity, text));
			}
		}

		public string USSD(string request)
		{
			string answer;
			try
			{
				answer = _comm.RequestUssd(request);
			}
			catch (Exception ex)
			{
				// The library's exception is kept as the inner exception.
				throw new NotificationException(string.Format(Strings.GSMDeviceUSSDError, ex.Message), ex);
			}
			if (String.IsNullOrEmpty(answer))
				throw new NotificationException(Strings.GSMDeviceUSSDNoAnswer);
			return answer;
		}

		public void Dispose()
		{
			// Checking IsOpen lets Dispose run more than once without closing the port twice.
			if (_comm.IsOpen())
				_comm.Close();
		}

		private static string Transliterate(string text)
		{
			var result = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				// The lookup uses the lowercase form, so both cases share one table. Characters
				// not in it, such as digits or Latin letters, pass through unchanged.
				int index = Cyrillic.IndexOf(char.ToLowerInvariant(c));
				if (index < 0)
				{
					result.Append(c);
					continue;
				}
				string latin = Latin[index];
				// For uppercase input only the first letter of the replacement is capitalized, so
				// "Щука" becomes "Shchuka". An uppercase sign maps to an empty string and is
				// dropped.
				result.Append(char.IsUpper(c) && latin.Length != 0 ? char.ToUpperInvariant(latin[0]) + latin.Substring(1) : latin);
			}
			return result.ToString();
		}
	}
}

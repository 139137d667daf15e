/*
 * Wraps GsmComm for SMS tasks: measuring how much of one message a text fills, probing and
 * describing a GSM device on a serial port, asking a device for its balance, and checking a phone
 * number's length. The device helpers release their connection before returning and report failure
 * through a false result rather than an exception.
 */
namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	#region Using Directives

	using System;
	using System.Text;
	using GsmComm.GsmCommunication;
	using GsmComm.PduConverter;
	using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
	using GSMStrings = Resources.Strings;

	#endregion Using Directives

	internal static class SMSNotificationUtilities
	{
		#region Private Fields

		// 16-bit (UCS2) data coding scheme without message class
		private const byte Ucs2DataCodingScheme = 8;

		#endregion Private Fields





		#region Internal Methods

		/// <summary>
		/// The text is first tried in the default coding with limit 160; if that constructor
		/// throws, it is retried as UCS2 with limit 140.
		/// </summary>
		internal static void GetActualSmsLength(string text, out int actualLength, out int maxLength)
		{
			SmsSubmitPdu pdu;

			try
			{
				pdu = new SmsSubmitPdu(text, string.Empty);
				maxLength = 160;
			}
			catch (Exception)
			{
				maxLength = 140;

				try
				{
					pdu = new SmsSubmitPdu(text, string.Empty, Ucs2DataCodingScheme);
				}
				catch (Exception)
				{
					// something's wrong
					actualLength = int.MaxValue;
					// Text that fails both codings gets int.MaxValue, so it exceeds either limit.
					return;
				}
			}

			actualLength = pdu.ActualLength;
		}

		internal static bool IsGsmDeviceConnected(string portName, int baudRate, int timeout)
		{
			var comm = new GsmCommMain(portName, baudRate, timeout);
			try
			{
				comm.Open();
				return comm.IsConnected();
			}
			catch
			{
				return false;
			}
			finally
			{
				// Open may throw before the port opens, so Close runs only on an open port.
				if (comm.IsOpen())
					comm.Close();
			}
		}

		internal static bool GetDeviceDescription(string portName, int baudRate, int timeout, out string description)
		{
			var comm = new GsmCommMain(portName, baudRate, timeout);
			try
			{
				comm.Open();
				IdentificationInfo info = comm.IdentifyDevice();
				var description_ = new StringBuilder();
				description_.AppendLine(string.Format(GSMStrings.GSMDeviceManufacturer, info.Manufacturer));
				description_.AppendLine(string.Format(GSMStrings.GSMDeviceModel, info.Model));
				description_.AppendLine(string.Format(GSMStrings.GSMDeviceRevision, info.Revision));
				description_.AppendLine(string.Format(GSMStrings.GSMDeviceSerialNumber, info.SerialNumber));
				description = description_.ToString();
				// The description is built before IsConnected is checked, so a false result can
				// still carry text.
				return comm.IsConnected();
			}
			catch
			{
				description = null;
				return false;
			}
			finally
			{
				if (comm.IsOpen())
				{
					comm.Close();
				}
			}
		}

		internal static bool GetBalance(IGsmDevice device, out string balance)
		{
			try
			{
				using (GSMDeviceRuntime comm = new GSMDeviceRuntime(device))
				{
					balance = comm.RequestBalance();
					return true;
				}
			}
			catch (Exception e)
			{
				balance = e.Message;
				return false;
			}
		}

		internal static bool IsPhoneNumberCorrect(string phoneNumber)
		{
			if (string.IsNullOrEmpty(phoneNumber))
				return false;

			// Trim strips spaces and plus signs only at the ends, so "+12345678901" passes with 11
			// characters, while an inner space counts toward the length.
			return phoneNumber.Trim(' ', '+').Length == 11;
		}

		#endregion Internal Methods
	}
}

// Stand-in for GsmComm's GsmCommMain and IdentificationInfo (GSM modem access; the library is not
// served by a registry): opens the modem's serial port and talks plain AT commands to it (AT, the
// identification queries, text-mode SMS sending and USSD requests).
using System;
using System.Text;
using GsmComm.PduConverter;

namespace GsmComm.GsmCommunication
{
	public class IdentificationInfo
	{
		public string Manufacturer { get; set; }
		public string Model { get; set; }
		public string Revision { get; set; }
		public string SerialNumber { get; set; }
	}

	public class GsmCommMain
	{
		private readonly SerialLine _port;

		public GsmCommMain(string portName, int baudRate, int timeout)
		{
			_port = new SerialLine(portName, baudRate, timeout);
		}

		public void Open()
		{
			_port.Open();
		}

		public void Close()
		{
			_port.Close();
		}

		public bool IsOpen()
		{
			return _port.IsOpen;
		}

		public bool IsConnected()
		{
			try
			{
				ExecuteCommand("AT");
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public IdentificationInfo IdentifyDevice()
		{
			return new IdentificationInfo
			{
				Manufacturer = ExecuteCommand("AT+CGMI"),
				Model = ExecuteCommand("AT+CGMM"),
				Revision = ExecuteCommand("AT+CGMR"),
				SerialNumber = ExecuteCommand("AT+CGSN")
			};
		}

		public void SendMessage(SmsSubmitPdu pdu)
		{
			ExecuteCommand("AT+CMGF=1");
			ExecuteCommand(pdu.DataCodingScheme == SmsSubmitPdu.Ucs2DataCodingScheme ? "AT+CSCS=\"UCS2\"" : "AT+CSCS=\"GSM\"");
			_port.Write("AT+CMGS=\"" + pdu.DestinationAddress + "\"\r");
			while (_port.ReadChar() != '>')
			{
			}
			string text = pdu.DataCodingScheme == SmsSubmitPdu.Ucs2DataCodingScheme ? ToHex(pdu.UserDataText) : pdu.UserDataText;
			_port.Write(text + "\x1A");
			ReadResponse();
		}

		/// <summary>
		/// Sends a USSD request and returns the text of the network's +CUSD answer.
		/// </summary>
		public string RequestUssd(string request)
		{
			string response = ExecuteCommand("AT+CUSD=1,\"" + request + "\",15");
			int start = response.IndexOf('"');
			int end = response.LastIndexOf('"');
			if (start < 0 || end <= start)
				throw new InvalidOperationException("No USSD answer: " + response);
			return response.Substring(start + 1, end - start - 1);
		}

		private string ExecuteCommand(string command)
		{
			_port.DiscardInBuffer();
			_port.Write(command + "\r");
			return ReadResponse();
		}

		// Collects the answer lines up to the final OK; an ERROR line fails the command.
		private string ReadResponse()
		{
			var answer = new StringBuilder();
			while (true)
			{
				string line = _port.ReadLine().Trim();
				if (line == "OK")
					return answer.ToString().Trim();
				if (line == "ERROR" || line.StartsWith("+CMS ERROR") || line.StartsWith("+CME ERROR"))
					throw new InvalidOperationException("The modem answered " + line);
				if (line.Length != 0 && !line.StartsWith("AT"))
					answer.AppendLine(line);
			}
		}

		private static string ToHex(string text)
		{
			var hex = new StringBuilder();
			foreach (char c in text)
				hex.Append(((int)c).ToString("X4"));
			return hex.ToString();
		}
	}
}

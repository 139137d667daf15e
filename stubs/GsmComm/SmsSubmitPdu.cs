// Stand-in for GsmComm's SmsSubmitPdu (an outgoing SMS; the library is not served by a registry):
// checks the text against the chosen alphabet and reports its encoded length (septets for the GSM
// default alphabet, octets for UCS2).
using System;

namespace GsmComm.PduConverter
{
	public class SmsSubmitPdu
	{
		internal const byte DefaultDataCodingScheme = 0;
		internal const byte Ucs2DataCodingScheme = 8;

		// GSM 03.38 default alphabet; the second set takes an escape septet each.
		private const string DefaultAlphabet = "@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";
		private const string ExtensionAlphabet = "\f^{}\\[~]|€";

		public SmsSubmitPdu(string userDataText, string destinationAddress)
			: this(userDataText, destinationAddress, DefaultDataCodingScheme)
		{
		}

		public SmsSubmitPdu(string userDataText, string destinationAddress, byte dataCodingScheme)
		{
			if (dataCodingScheme == Ucs2DataCodingScheme)
			{
				ActualLength = userDataText.Length * 2;
			}
			else
			{
				foreach (char c in userDataText)
				{
					if (DefaultAlphabet.IndexOf(c) >= 0)
						ActualLength += 1;
					else if (ExtensionAlphabet.IndexOf(c) >= 0)
						ActualLength += 2;
					else
						throw new ArgumentException("The character '" + c + "' is not in the GSM default alphabet.");
				}
			}
			UserDataText = userDataText;
			DestinationAddress = destinationAddress;
			DataCodingScheme = dataCodingScheme;
		}

		public int ActualLength { get; private set; }

		public string UserDataText { get; private set; }

		public string DestinationAddress { get; private set; }

		public byte DataCodingScheme { get; private set; }
	}
}

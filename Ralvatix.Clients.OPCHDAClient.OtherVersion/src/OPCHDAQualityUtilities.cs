/*
 * Builds a display name for an HDA quality value, delegating the lower OPC quality bits to
 * OPCQualityUtilities.
 */
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient.Resources;


namespace Ralvatix.Clients.OPCHDAClient
{
	public static class OPCHDAQualityUtilities
	{
		public static string GetHDAQualityVisibleName(int qualityAsNumber)
		{
			// Keeps only the upper 16 bits, e.g. 0x000400C0 gives 0x00040000.
			OPCHDAQualityDetailed detailed = (OPCHDAQualityDetailed)(qualityAsNumber & 0xffff0000);

			if (detailed != 0)
			{
				string result = OPCQualityUtilities.GetQualityVisibleName(qualityAsNumber, Strings.OPCQuality0, Strings.OPCQuality1, Strings.OPCQuality2);

				// The enum's text and a closing parenthesis are appended to the name built from
				// the three resource strings.
				return result + detailed + ")";
			}
			
			return OPCQualityUtilities.GetQualityVisibleName(qualityAsNumber);
		}
	}
}

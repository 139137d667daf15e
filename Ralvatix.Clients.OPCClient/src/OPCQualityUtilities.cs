/*
 * Classifies and formats OPC quality words. Each method masks the low 16 bits with OPCQualityMasks
 * fields and reads the parts as OPCQualityDetailed and OPCQualityLimit values. The three Is*
 * checks compare only the masked quality field against one member each. GetQualityVisibleName
 * splits the word into quality, status and limit parts and picks one of three format strings.
 */
using System;
using System.Globalization;

namespace Ralvatix.Clients.OPCClient
{
	/// <summary>
	/// Utilities for OPC Quality.
	/// </summary>
	public static class OPCQualityUtilities
	{
		/// <summary>
		/// Check for good quality.
		/// </summary>
		public static bool IsGoodQuality(int quality)
		{
			// The Int16 cast drops any bits above the low 16, so only those bits affect the
			// result.
			return (((Int16)quality) & ((Int16)OPCQualityMasks.Quality)) == ((Int16)OPCQualityDetailed.Good);
		}

		/// <summary>
		/// Check for uncertain quality.
		/// </summary>
		public static bool IsUncertainQuality(int quality)
		{
			return (((Int16)quality) & ((Int16)OPCQualityMasks.Quality)) == ((Int16)OPCQualityDetailed.Uncertain);
		}

		/// <summary>
		/// Check for bad quality.
		/// </summary>
		public static bool IsBadQuality(int quality)
		{
			return (((Int16)quality) & ((Int16)OPCQualityMasks.Quality)) == ((Int16)OPCQualityDetailed.Bad);
		}

		public static string GetQualityVisibleName(int qualityAsNumber)
		{
			return GetQualityVisibleName(qualityAsNumber, "{0}",
				Ralvatix.Clients.OPCClient.Resources.Strings.OPCQuality1,
				Ralvatix.Clients.OPCClient.Resources.Strings.OPCQuality2);
		}

		public static string GetQualityVisibleName(int qualityAsNumber,
			string formatReduced, string formatStringLimitOK, string formatStringLimitNotOK)
		{
			Int16 asNumbr = (Int16)qualityAsNumber;
			OPCQualityDetailed qualityDetailed = (OPCQualityDetailed)((Int16)(asNumbr & Convert.ToInt16(OPCQualityMasks.Quality)));
			OPCQualityDetailed qualityVarbar = (OPCQualityDetailed)((Int16)(asNumbr & Convert.ToInt16(OPCQualityMasks.Status)));
			OPCQualityLimit qualityLimits = (OPCQualityLimit)((Int16)(asNumbr & Convert.ToInt16(OPCQualityMasks.Limit)));

			// A limit of Ok is left out of the reduced form. When status equals quality, only the
			// upper-cased quality name is formatted; otherwise it goes with status and limit into
			// formatStringLimitOK. Any other limit passes all three parts without upper-casing.
			if ((Int16)qualityLimits == (Int16)OPCQualityLimit.Ok)
			{
				if (qualityDetailed != qualityVarbar)
				{
					return string.Format(formatStringLimitOK, qualityDetailed.ToString().ToUpper(CultureInfo.CurrentUICulture), qualityVarbar, qualityLimits);
				}
				else
				{
					return string.Format(formatReduced, qualityDetailed.ToString().ToUpper(CultureInfo.CurrentUICulture));
				}
			}
			else
			{
				return string.Format(formatStringLimitNotOK, qualityDetailed, qualityVarbar, qualityLimits);
			}
		}
	}
}

using System;
using Ralvatix.Tools.Resources;
using System.Globalization;
using System.ComponentModel.Design;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Представляет методы расширения для <see cref="Quality"/>.
	/// </summary>
	public static class QualityUtilities
	{
		/// <summary>
		/// Возвращает значение, показывающее, что переданное качество элемента <paramref name="quality"/> имеет "заведомо хорошее" значение.
		/// </summary>
		/// <param name="quality">Качество в виде 16-разрядого целого.</param>
		/// <returns><b>True</b>, если качество <paramref name="quality"/> в виде целого имеет значение "заведомо хорошее", 
		/// т.е. (quality &amp; 11000000b) = 11000000b; иначе - <b>False</b>.</returns>
		public static Boolean IsGoodQuality(Int32 quality)
		{
			// Only bits 7-6 decide the class. For example, 0xC0 is good, 0x40 is uncertain and
			// 0x1C is bad. 0x80 matches none of the three methods.
			short quality_x = (short)quality;
			return (quality_x & 0xC0) == 0xC0;
		}

		/// <summary>
		/// Возвращает значение, показывающее, что переданное качество элемента <paramref name="quality"/> имеет "неопределенное" значение.
		/// </summary>
		/// <param name="quality">Качество в виде 16-разрядого целого.</param>
		/// <returns><b>True</b>, если качество <paramref name="quality"/> в виде целого имеет значение "неопределенное", 
		/// т.е. (quality &amp; 11000000b) = 01000000b; иначе - <b>False</b>.</returns>
		public static Boolean IsUncertainQuality(Int32 quality)
		{
			short quality_x = (short)quality;
			return (quality_x & 0xC0) == 0x40;
		}

		/// <summary>
		/// Возвращает значение, показывающее, что переданное качество элемента <paramref name="quality"/> имеет "явно плохое" значение.
		/// </summary>
		/// <param name="quality">Качество в виде 16-разрядого целого.</param>
		/// <returns><b>True</b>, если качество <paramref name="quality"/> в виде целого имеет значение "явно плохое", 
		/// т.е. (quality &amp; 11000000b) = 00000000b; иначе - <b>False</b>.</returns>
		public static Boolean IsBadQuality(Int32 quality)
		{
			short quality_x = (short)quality;
			return (quality_x & 0xC0) == 0;
		}

		/// <summary>
		/// Возвращает строку представляюшую значения Качества из системы <b>OPC DA</b> в понятной пользователю форме.
		/// </summary>
		/// <param name="qualityAsNumber">Качество в виде 16-разрядого целого.</param>
		/// <returns>Строка со значением качества, понятная пользователю.</returns>
		public static String GetQualityVisibleName(Int32 qualityAsNumber)
		{
			// The default reduced format prints only the upper-cased master name.
			return GetQualityVisibleName(qualityAsNumber, "{0}", Strings.OPCQuality1, Strings.OPCQuality2);
		}

		/// <summary>
		/// Возвращает строку представляюшую значения Качества из системы <b>OPC DA</b> в понятной пользователю форме.
		/// </summary>
		/// <param name="qualityAsNumber">Качество в виде 16-разрядого целого.</param>
		/// <param name="formatReduced">Строка форматирования, принимающая один параметр, символьное имя основного качества.</param>
		/// <param name="formatStringLimitOK">Строка форматирования, принимающая три параметра: символьное имя основного качества, 
		/// числовое значение детализированного качества, символьное имя детализированного качества.</param>
		/// <param name="formatStringLimitNotOK">Строка форматирования, принимающая три параметра: символьное имя основного качества, 
		/// символьное имя детализированного качества, символьное имя лимита.</param>
		/// <returns>Строка со значением качества, понятная пользователю.</returns>
		public static String GetQualityVisibleName(Int32 qualityAsNumber,
			String formatReduced,
			String formatStringLimitOK,
			String formatStringLimitNotOK)
		{
			// Bits 7-6 are the master status, bits 7-2 are master plus substatus, and bits 1-0 are
			// the limit. For example, 0xD6 gives master 0xC0, detailed 0xD4 and limit 2.
			short quality = (short)qualityAsNumber;
			// A code with no matching enum member formats as its number.
			QualityDetailed qualityMaster = (QualityDetailed)(short)(quality & 0xC0);
			QualityDetailed qualityDetailed = (QualityDetailed)(short)(quality & 0xFC);
			OPCQualityLimit qualityLimit = (OPCQualityLimit)(short)(quality & 0x03);
			// With limit 0 and no substatus (detailed equals master), only formatReduced is used.
			// For example, 0xC0 prints just the master name.
			if ((short)qualityLimit == 0)
			{
				if (qualityMaster != qualityDetailed)
				{
					return String.Format(formatStringLimitOK,
						qualityMaster.ToString().ToUpper(
						CultureInfo.CurrentUICulture),
						(short)(quality & 0xFC),
						qualityDetailed);
				}
				else
				{
					return String.Format(formatReduced,
									qualityMaster.ToString().ToUpper(
									CultureInfo.CurrentUICulture));
				}
			}
			else
			{
				// Unlike the limit-zero branches, the master name here is not upper-cased.
				return String.Format(formatStringLimitNotOK,
						qualityMaster,
						qualityDetailed,
						qualityLimit);
			}
		}
	}
}

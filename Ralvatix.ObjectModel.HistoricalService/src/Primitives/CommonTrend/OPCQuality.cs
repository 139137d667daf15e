/*
 * Quality levels stored as int in trend values; the old-format formatters stamp Good on every
 * point they read.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
	/// <summary>Качество данных OPC.</summary>
	/// <remarks>Значения отражают атрибуты OPC.</remarks>
	[Serializable]
	public enum OPCQuality
	{
		[LDisplayName("Bad")]
		Bad = 0,

		/// <summary>
		/// The Object formatters return this quality together with a null value.
		/// </summary>
		[LDisplayName("Uncertain")]
		Uncertain = 64,

		[LDisplayName("Good")]
		Good = 192
	}
}

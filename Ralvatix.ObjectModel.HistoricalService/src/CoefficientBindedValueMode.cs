/*
 * Byte-backed serializable enum with three modes, each labelled through a localized display-name
 * resource key.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService
{
	[Serializable]
	public enum CoefficientBindedValueMode : byte
	{
		[LDisplayName("UseUnitMode_None")]
		None,

		[LDisplayName("UseUnitMode_Constant")]
		Constant,

		[LDisplayName("UseUnitMode_Binding")]
		Binding
	}
}

using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Errors
{
	/// <summary>
	/// Quality of a WideTrack value (the constants the service defines).
	/// </summary>
	public enum WebSvcQuality
	{
		[LDisplayName("QualityBad")]
		Bad = 0,

		[LDisplayName("QualityBad")]
		BadConfigError = 24,

		[LDisplayName("QualityUncertain")]
		Uncertain = 64,

		[LDisplayName("Undetected")]
		Unspecified = 128,

		[LDisplayName("QualityGood")]
		Good = 192,

		[LDisplayName("QualityGood")]
		GoodLocalOverride = 216
	}
}

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Browse contract of the WideTrack service.
	/// </summary>
	public interface IWTWebServiceBrowseContract : IWTWebServiceBrowseContractConfig
	{
	}
}

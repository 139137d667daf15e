namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Runtime contract of the WideTrack service: current data, history and connection check.
	/// </summary>
	public interface IWTWebServiceRuntimeContract :
		IWTWebServiceRuntimeContractOperative, IWTWebServiceRuntimeContractHistorical, IWTWebServiceRuntimeContractConfig
	{
	}
}

using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceWideTrack
{
	/// <summary>
	/// Marks a web service of the WideTrack kind.
	/// </summary>
	public interface IWtWebSvcService : IWebSvcService
	{
	}
}

/*
 * Creates web service names from a base name and checks whether a name exists.
 */
namespace Ralvatix.ObjectModel.ProjectManaging.WebServices
{
	internal interface IWebServicesManager
	{
		string CreateServiceName( string baseName );
		bool ContainsServiceName( string name );
	}
}

/*
 * Declares lookups keyed by a presentation: its data-source descriptors and its parameter
 * descriptors. It also declares how a DataSource is created from a descriptor with a runtime
 * provider.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Server
{
	public interface IDataSourcesAndParametersService
	{
		DataSourceDescriptor[] GetDataSourcesDescriptors(IPresentation presentation);
		IParameterDescriptor[] GetParameters(IPresentation presentation);

		DataSource GetDataSource(DataSourceDescriptor dataSourceDescriptor,
		                         IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider, IPresentation presentation);
	}
}

/*
 * Declares two integer-backed values with no explicit numbers, so Named is 0 and Positioned is 1.
 */
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.ObjectModel;
using Ralvatix.Tools.Security;
using Ralvatix.Tools;

namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
	public enum ProviderParametersType : int
	{
		Named,
		Positioned,
	}
}

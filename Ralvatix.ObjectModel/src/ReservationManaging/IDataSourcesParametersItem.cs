/*
 * Declares a read-only view of one data-source parameter entry: its runtime value, the time it
 * last changed, and the presentation name and tree node id it belongs to.
 */
using System;

using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ReservationManaging;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IDataSourcesParametersItem
	{
		ParameterValue RuntimeParameterValue { get; }
		DateTime LastChangingTime { get; }
		
		string PresentationName { get; }
		string TreeNodeId { get; }
	}
}

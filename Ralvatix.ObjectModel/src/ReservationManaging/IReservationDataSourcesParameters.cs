/*
 * Declares how data-source parameter entries are fetched from the master for a project item. A
 * timestamp query comes first, and a retrieval call then takes that timestamp and fills an out
 * list.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReservationDataSourcesParameters
	{
		DateTime GetLastDataSourcesParametersChangesTimeFromMaster(Guid projItemId);

		void GetLastDataSourcesParametersFromMaster(Guid projItemId, DateTime lastMasterChangeTime, out List<DataSourcesParametersItem> dataSourcesParametersValues);
	}
}

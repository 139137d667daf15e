/*
 * Lists three data flow directions with fixed integer values 0, 1 and 2, and tags each one with an
 * LDisplayName attribute holding its own key.
 */
using System.Windows.Forms;
using System.Xml.Schema;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel;
using Ralvatix.InterfaceProvider;
using Ralvatix.Connectors.SQLConnector.Resources;
using Ralvatix.Connectors.SQLConnector.Wizards;
using Ralvatix.Connectors.SQLConnector.DataAccess;

namespace Ralvatix.Connectors.SQLConnector
{
	public enum DataFlowDirection : int
	{
		[LDisplayName("DataFlowRead")]
		OnlyRead = 0,
		[LDisplayName("DataFlowWrite")]
		OnlyWrite = 1,
		/// <summary>
		/// ReadAndWrite is a value of its own rather than OnlyRead combined with OnlyWrite, so the
		/// members are not bit flags.
		/// </summary>
		[LDisplayName("DataFlowReadAndWrite")]
		ReadAndWrite = 2,
	}
}

/*
 * Keeps one process-wide map from designer command to its handler. Register adds an entry and
 * rejects null arguments. Invoke runs the handler for a command and does nothing when none was
 * registered.
 */
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Designer
{
	public static class DesignerCommandHandlersRegistrator
	{
		private static readonly Dictionary<DesignerCommand, SimpleAction> m_commandHandlersMap
			= new Dictionary<DesignerCommand, SimpleAction>();

		public static void Register(DesignerCommand command, SimpleAction commandHandler)
		{
			Constraints.CheckNotNull(command, "command");
			Constraints.CheckNotNull(commandHandler, "commandHandler");
			// Dictionary.Add throws if the same command is registered a second time.
			m_commandHandlersMap.Add(command, commandHandler);
		}

		internal static void Invoke(DesignerCommand command)
		{
			SimpleAction commandHandler;
			if (m_commandHandlersMap.TryGetValue(command, out commandHandler))
			{
				commandHandler.Invoke();
			}
		}
	}
}

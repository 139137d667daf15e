// Missing from the first commit: the registry of the primitives the plug-ins offer in the mimic
// editor's toolbox, and the owner of the user-script editors, written from their callers in 015,
// 016, 020, 025 and 047.
using System;
using System.Collections.Generic;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Primitives a plug-in offers in the mimic editor: each descriptor becomes a command of the shell
	/// (on its command bar); the editor creates the descriptor's type when the command is pushed.
	/// </summary>
	public static class ManagerRegistrator
	{
		private static readonly Dictionary<Guid, PrimitiveDescriptor> s_descriptors = new Dictionary<Guid, PrimitiveDescriptor>();

		/// <summary>Registers the primitive and creates its command (and command bar) with the shell.</summary>
		public static void RegisterPrimitive(PrimitiveDescriptor descriptor)
		{
			s_descriptors[descriptor.id] = descriptor;
			if (descriptor.commandBar.IsEmpty)
			{
				return;
			}
			GroupCommand group = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
			{
				GUID = descriptor.commandBar.id,
				Name = descriptor.commandBar.name,
				Description = descriptor.commandBar.description,
				RadioCheck = descriptor.commandBar.isRadio
			});
			Shell.Instance.CreateCommand(group, new CommandInfo
			{
				GUID = descriptor.id,
				Icon = descriptor.icon,
				Text = descriptor.text,
				ToolTipText = descriptor.tooltip,
				Description = descriptor.description,
				IsMenuItem = descriptor.isMenuItem,
				Style = descriptor.buttonStyle
			});
		}

		/// <summary>The descriptor registered under <paramref name="id"/>, or <see cref="PrimitiveDescriptor.Empty"/>.</summary>
		public static PrimitiveDescriptor GetPrimitiveDescriptor(Guid id)
		{
			PrimitiveDescriptor descriptor;
			return s_descriptors.TryGetValue(id, out descriptor) ? descriptor : PrimitiveDescriptor.Empty;
		}

		/// <summary>True when the command is the toolbox command of a registered primitive.</summary>
		public static bool IsCommandRegister(Command command)
		{
			return command != null && s_descriptors.ContainsKey(command.GUID);
		}
	}
}

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// Opens the editors of user-script algorithms and keeps them until their windows close.
	/// </summary>
	public class AlgorithmControllersManager
	{
		private static readonly AlgorithmControllersManager s_instance = new AlgorithmControllersManager();
		private readonly List<AlgorithmUserScriptViewController> m_controllers = new List<AlgorithmUserScriptViewController>();

		public static AlgorithmControllersManager Instance
		{
			get { return s_instance; }
		}

		/// <summary>Opens the algorithm's code in a document window of the shell.</summary>
		public void CreateController(AlgorithmUserScript algorithm)
		{
			AlgorithmUserScriptViewController controller = new AlgorithmUserScriptViewController(algorithm);
			if (controller.Window == null)
			{
				return;
			}
			m_controllers.Add(controller);
			controller.Remove += delegate { m_controllers.Remove(controller); };
		}
	}
}

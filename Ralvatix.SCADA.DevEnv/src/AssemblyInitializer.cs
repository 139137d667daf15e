/*
 * On host start-up, Initialize registers the view controllers for projects and diagram
 * presentations. It registers the UI commands, adds the folders item to the global configuration
 * and hands the I/O errors form a way to reach the main frame.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Devenv.Settings;
using Ralvatix.SCADA.Devenv.ViewControllers;
using Ralvatix.Tools.Logging;
using Ralvatix.SCADA.Core.Mnemoschemes;

namespace Ralvatix.SCADA.Devenv
{
	[Initializer]
	public class AssemblyInitializer : IInitializable
	{
		#region IInitializable Members
		public void Initialize()
		{
			RegisterViewControllers();
			RegisterCommand();
			RegisterSettingsGroup();
			// The delegate reads Shell.Instance.MainFrame each time it is called, not when it is
			// passed.
			IOErrorsForm.Initialize(new GetMainFormAction(delegate
			{
				return Shell.Instance.MainFrame;
			}));
		}

		#endregion
		
		private static void RegisterCommand()
		{
			// Register runs first because the command is then fetched by its id.
			UICommandsRegistrator.Register();
			Command command = Shell.Instance.GetCommand(UICommandsRegistrator.FileCreateElementCommandId);
			command.VerbCommandType = VerbCommandType.None;
		}

		private static void RegisterSettingsGroup()
		{
			GlobalConfiguration.RegisterItem(typeof(FoldersGlobalConfigurationItem),
				FoldersGlobalConfigurationItem.Create);
		}

		private static void RegisterViewControllers()
		{
			// Prototypes are keyed by type, one for projects and one for diagram presentations.
			ViewController.RegisterPrototype(typeof(Project), new ProjectViewController2());
			ViewController.RegisterPrototype(typeof(MnemoSchemePresentation), new MnemoSchemePresentationViewControler());
		}
	}
}

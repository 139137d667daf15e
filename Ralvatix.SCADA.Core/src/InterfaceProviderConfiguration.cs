/*
 * Loads the module's toolbar customization into the shell from a per-user settings file. If that
 * file is missing, it is first seeded from the global settings file of the same name. All file
 * work runs inside a FileSync lock, so other holders of the same lock don't touch these config
 * files at the same time. The order matters: create the directory, then copy, then load.
 */
namespace Ralvatix.SCADA.Core
{
	using System.Windows.Forms;
	using System.IO;

	using Tools;
	using Tools.HostFramework;
	using Tools.Synchronization;

	using InterfaceProvider;
	using InterfaceProvider.Interfaces;

	public static class InterfaceProviderConfiguration
	{
		/// <summary>
		/// Loads the toolbar customization settings
		/// </summary>
		public static void Load()
		{
			//Lock access to config files

			using (FileSync fs = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				string settingsFilePath = HostConfiguration.Instance.GetLocalSettingsFileName(
					Path.GetFileName(HostConfiguration.GetModuleName()) + ".Toolbars.config",
					true);
				string directory = Path.GetDirectoryName(settingsFilePath);

				// The local directory must exist before File.Copy can write the seeded file into
				// it.
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}

				// An existing local file is never overwritten; the global file is only consulted
				// when no local copy exists yet.
				if (!File.Exists(settingsFilePath))
				{
					string globalSettingsFilePath = HostConfiguration.Instance.GetGlobalSettingsFileName(
						Path.GetFileName(HostConfiguration.GetModuleName()) + ".Toolbars.config",
						true);

					if (File.Exists(globalSettingsFilePath))
					{
						File.Copy(globalSettingsFilePath, settingsFilePath);
					}
				}

				// Called while the lock is still held, so the load is covered by the same lock as
				// the copy.
				Shell.Instance.LoadCustomizeSettings(settingsFilePath);
			}
		}
	}
}

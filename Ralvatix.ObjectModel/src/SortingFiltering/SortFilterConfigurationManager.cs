/*
 * Holds the sort and filter configurations in one shared instance, reached through the
 * lock-guarded Instance property. GetConfigures and SettingsCollection load the stored list
 * through LoadSaveConfigureHelper on first use, and again whenever Project.Instance reports a
 * different Id, then refill the owned collection from it. Edits go through the collection.
 * SaveConfigurations writes the collection's current contents back, and both RemoveConfigurations
 * and an OK result from the configure dialog call it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	public class SortFilterConfigurationManager
	{
		/// <summary>
		/// This lock guards only the lazy creation in Instance; no other member takes it.
		/// </summary>
		private static readonly object _sync = new object();

		private static SortFilterConfigurationManager _s_instance;

		private List<SortFilterSettings> _settings;

		private readonly SortFilterSettingsCollection _settingsCollection;

		/// <summary>
		/// Id of the project the loaded settings belong to; it is compared with Project.Instance.Id
		/// to detect a project switch.
		/// </summary>
		private System.Guid _projectId;

		public SortFilterConfigurationManager()
		{
			_settingsCollection = new SortFilterSettingsCollection(this, new List<SortFilterSettings>());
		}

		public static SortFilterConfigurationManager Instance
		{
			get
			{
				lock (_sync)
				{
					// The first call creates the instance, and every later call returns that same
					// object.
					return _s_instance ?? (_s_instance = new SortFilterConfigurationManager());
				}
			}
		}

		public void SaveCurrentConfiguration(SortFilterSettings setting)
		{
			// The settings are written only when the dialog closes with OK; any other result saves
			// nothing.
			using (var configureForm = new SortFilterConfigureForm(setting))
			{
				if (configureForm.ShowDialog() == DialogResult.OK)
				{
					SaveConfigurations();
				}
			}
		}

		public List<SortFilterSettings> GetConfigures()
		{
			var project = Project.Instance;
			// GetConfigures reloads on a project change and records the new project's Id.
			if (_settings == null || (project != null && _projectId != project.Id))
			{
				if (project != null)
					_projectId = project.Id;

				_settings = LoadSaveConfigureHelper.LoadConfigures();
				_settingsCollection.LoadItems(_settings);
			}

			// The caller gets a new list and can change it without touching the collection, but
			// the settings objects in it are the same ones.
			return new List<SortFilterSettings>(_settingsCollection);
		}

		public void SaveConfigurations()
		{
			if (_settings == null)
				_settings = new List<SortFilterSettings>();

			// The collection's contents are saved, not _settings, which still holds the list from
			// the last load.
			LoadSaveConfigureHelper.SaveConfigure(new List<SortFilterSettings>(_settingsCollection));
		}

		public void RemoveConfigurations(List<SortFilterSettings> configures)
		{
			// Each removal raises CollectionChanged, and the save runs once after all removals.
			foreach (var setting in configures)
			{
				_settingsCollection.Remove(setting);
			}

			SaveConfigurations();
		}

		public SortFilterSettingsCollection SettingsCollection
		{
			get
			{
				var project = Project.Instance;
				// This uses the same reload rule as GetConfigures, so a null project keeps the
				// cached settings after the first load.
				if (_settings == null || (project != null && _projectId != project.Id))
				{
					if (project != null)
						_projectId = project.Id;

					_settings = LoadSaveConfigureHelper.LoadConfigures();
					_settingsCollection.LoadItems(_settings);
				}

				return _settingsCollection;
			}
		}
	}
}

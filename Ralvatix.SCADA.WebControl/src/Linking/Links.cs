/*
 * Keeps an in-memory map from data-source names to URIs, plus a default port number. Load fills
 * the map from a LinksSection, replacing every entry. Save clears the section's collection and
 * adds back one element per entry. Between the two calls, Add, Remove and Update edit the map. The
 * getters return copies, so callers cannot change the stored entries through them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Ralvatix.SCADA.WebControl.Linking {
	public class Links {
		int _defaulPortNumber;

		readonly Dictionary<string, string> _dataSourcesNameToUri = new Dictionary<string, string>();

		public Links() { }

		public Links(LinksSection linksSection) {
			this.Load(linksSection);
		}

		public IEnumerable<string> GetSourcesNamesList() {
			return new List<string>(this._dataSourcesNameToUri.Keys);
		}

		public IEnumerable<KeyValuePair<string, string>> GetSourcesDictionary() {
			return new Dictionary<string, string>(this._dataSourcesNameToUri);
		}

		public void Load(LinksSection linksSection) {
			if (linksSection == null) {
				throw new ArgumentNullException("linksSection");
			}
			// A zero port in the section counts as unset, so the current value is kept. Save still
			// writes zero if no port was ever set.
			if (linksSection.DefaultPortNumber != 0) {
				this._defaulPortNumber = linksSection.DefaultPortNumber;
			}
			this._dataSourcesNameToUri.Clear();
			// Each element is cast to LinkConfigElement. A repeated name makes Dictionary.Add
			// throw, and only the entries read before it stay loaded.
			foreach (ConfigurationElement configurationElement in linksSection.Links) {
				LinkConfigElement linkConfigElement = (LinkConfigElement)configurationElement;
				this._dataSourcesNameToUri.Add(linkConfigElement.Name, linkConfigElement.Uri);
			}
		}

		public void Save(LinksSection linksSection) {
			if (linksSection == null) {
				throw new ArgumentNullException("linksSection");
			}
			linksSection.DefaultPortNumber = _defaulPortNumber;
			linksSection.Links.Clear();
			foreach (var item in this._dataSourcesNameToUri) {
				linksSection.Links.Add(new LinkConfigElement(item.Key, item.Value));
			}
		}

		public void Add(string name, string uri) {
			// Empty strings are rejected like null, though ArgumentNullException is thrown for
			// both.
			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentNullException("name");
			}
			if (string.IsNullOrEmpty(uri)) {
				throw new ArgumentNullException("uri");
			}
			if (this._dataSourcesNameToUri.ContainsKey(name)) {
				throw new ArgumentException("Name already exist.", name);
			}
			this._dataSourcesNameToUri.Add(name, uri);
		}

		public void Remove(string name) {
			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentNullException("name");
			}
			if (!this._dataSourcesNameToUri.ContainsKey(name)) {
				throw new ArgumentException("Cannot find the name.", name);
			}
			this._dataSourcesNameToUri.Remove(name);
		}

		/// <summary>
		/// Remove runs first, so an unknown oldName throws before anything changes. If the new name
		/// is already taken, Add throws after oldName is gone, and the entry is lost.
		/// </summary>
		public void Update(string oldName, string name, string uri) {
			this.Remove(oldName);
			this.Add(name, uri);
		}

		public void Clear() {
			this._dataSourcesNameToUri.Clear();
		}

		public bool ContainsDataSourceName(string name) {
			return this._dataSourcesNameToUri.ContainsKey(name);
		}

		/// <summary>
		/// An unknown name throws ArgumentException, which carries the looked-up name as its
		/// parameter name. A null name fails inside ContainsKey instead.
		/// </summary>
		public string GetDataSourceUrl(string name) {
			if (!this._dataSourcesNameToUri.ContainsKey(name)) {
				throw new ArgumentException("Data Source name is not exist.", name);
			}
			return this._dataSourcesNameToUri[name];
		}

		public int DefaultPortNumber {
			get { return _defaulPortNumber; }

			set { this._defaulPortNumber = value; }
		}
	}
}

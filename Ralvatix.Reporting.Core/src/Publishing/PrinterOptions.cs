/*
 * Holds a name together with page and printer settings for printing reports. A null setting passed
 * to the constructor is replaced by a default object, so neither getter returns null. The getters
 * hand out the stored objects themselves.
 */
using System;
using System.Drawing.Printing;
using Ralvatix.Tools;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Named printer settings for printing reports. Immutable: changing a setting means replacing
	/// the whole instance in the collection.
	/// </summary>
	[Serializable]
	public sealed class PrinterOptions : INamed
	{
		private readonly string m_name;
		private readonly PageSettings m_pageSettings;
		private readonly PrinterSettings m_printerSettings;

		public PrinterOptions(string name, PageSettings pageSettings, PrinterSettings printerSettings)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");

			m_name = name;
			// A null argument is replaced by the page settings that PrintHelper creates.
			m_pageSettings = pageSettings ?? PrintHelper.CreatePageSettings();
			m_printerSettings = printerSettings ?? new PrinterSettings();
		}

		public string Name
		{
			get { return m_name; }
			// Setting Name throws, so renaming means creating a new instance.
			set { throw new NotSupportedException(); }
		}

		public PageSettings PageSettings
		{
			get { return m_pageSettings; }
		}

		public PrinterSettings PrinterSettings
		{
			get { return m_printerSettings; }
		}

		public string FullName
		{
			get { return Name; }
		}

		public bool IsVisibleName
		{
			get { return true; }
		}
	}
}

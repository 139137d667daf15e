/*
 * Immutable recipient record: an address that must be non-empty, the attachment's export type and
 * page settings, all fixed at construction and exposed read-only; ToString shows just the address.
 */
using System;
using System.Drawing.Printing;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// A recipient of reports: the address, the format of the attachment and its page settings.
	/// </summary>
	[Serializable]
	public sealed class EmailAddress
	{
		private readonly string m_address;
		private readonly ExportType m_exportType;
		private readonly PageSettings m_pageSettings;

		public EmailAddress(string address, ExportType exportType, PageSettings pageSettings)
		{
			Constraints.CheckNotNullOrEmpty(address, "address");

			m_address = address;
			m_exportType = exportType;
			// Missing page settings are replaced by PrintHelper.CreatePageSettings, so
			// PageSettings is never null.
			m_pageSettings = pageSettings ?? PrintHelper.CreatePageSettings();
		}

		public EmailAddress(string address, ExportType exportType)
			: this(address, exportType, null)
		{
		}

		public string Address
		{
			get { return m_address; }
		}

		public ExportType ExportType
		{
			get { return m_exportType; }
		}

		public PageSettings PageSettings
		{
			get { return m_pageSettings; }
		}

		public override string ToString()
		{
			return m_address;
		}
	}
}

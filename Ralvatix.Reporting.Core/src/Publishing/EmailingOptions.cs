using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// A named list of report recipients. Immutable: changing it means replacing the whole
	/// instance in the collection.
	/// </summary>
	[Serializable]
	public sealed class EmailingOptions : INamed
	{
		private readonly string m_name;
		private readonly EmailAddress[] m_emails;

		public EmailingOptions(string name, EmailAddress[] emails)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");

			m_name = name;
			m_emails = emails ?? new EmailAddress[0];
		}

		public string Name
		{
			get { return m_name; }
			// The name is fixed at construction; renaming through INamed is refused.
			set { throw new NotSupportedException(); }
		}

		public EmailAddress[] Emails
		{
			get { return (EmailAddress[])m_emails.Clone(); }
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

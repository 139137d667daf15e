using System;
using Ralvatix.Tools.Collections;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Represents collection of emailing options, with the sender, reply address, subject,
	/// attachment name and body that every report message shares.
	/// </summary>
	[Serializable]
	public sealed class EmailingOptionsCollection : NamedImmutableItemsCollection<EmailingOptions>
	{
		public string FromAddress { get; set; }

		public string ReplyToAddress { get; set; }

		/// <summary>
		/// Subject template (ReportingUtilities.GenerateNameFromTemplate).
		/// </summary>
		public string Subject { get; set; }

		/// <summary>
		/// Attachment name template (ReportingUtilities.GenerateNameFromTemplate).
		/// </summary>
		public string AttacmentName { get; set; }

		public string Body { get; set; }

		protected override string DefaultItemChangedString
		{
			get { return Strings.DefaultEmailingOptionsChanged; }
		}

		protected override string ItemAddedString
		{
			get { return Strings.EmailingOptionsAdded; }
		}

		protected override string ItemChangedString
		{
			get { return Strings.EmailingOptionsChanged; }
		}

		protected override string ItemRemovedString
		{
			get { return Strings.EmailingOptionsRemoved; }
		}

		protected override string ItemsClearedString
		{
			get { return Strings.EmailingOptionsCleared; }
		}
	}
}

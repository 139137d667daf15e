/*
 * Stores named PrinterOptions using NamedImmutableItemsCollection behaviour and supplies the
 * localized texts used when an item is added, changed, removed or cleared, or the default changes.
 */
using System;
using Ralvatix.Tools.Collections;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Represents collection of printer options
	/// </summary>
	[Serializable]
	public sealed class PrinterOptionsCollection : NamedImmutableItemsCollection<PrinterOptions>
	{
		/// <summary>
		/// Each override only returns a resource string; the base class decides when that string is
		/// used.
		/// </summary>
		protected override string DefaultItemChangedString
		{
			get { return Strings.DefaultPrinterOptionsChanged; }
		}

		protected override string ItemAddedString
		{
			get { return Strings.PrinterOptionsAdded; }
		}

		protected override string ItemChangedString
		{
			get { return Strings.PrinterOptionsChanged; }
		}

		protected override string ItemRemovedString
		{
			get { return Strings.PrinterOptionsRemoved; }
		}

		protected override string ItemsClearedString
		{
			get { return Strings.PrinterOptionsCleared; }
		}
	}
}
